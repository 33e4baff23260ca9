/// <summary>
/// The daily bonus streak: Index is the streak day, 0 before the first reward.
/// </summary>
public class AcceptedDailyBonus
{
    public int m_moneyPerDay = 100;

    public int Index;

    /// <summary>
    /// Moves to the next day and pays it: day 3 pays three times m_moneyPerDay.
    /// </summary>
    public void AddMoney()
    {
        Index++;
        PlayerMoney.OnAddToMoney(Index * m_moneyPerDay);
    }
}
