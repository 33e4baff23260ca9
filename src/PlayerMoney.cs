using System;

/// <summary>
/// The player's balance, kept in SaveSystem.
/// </summary>
public static class PlayerMoney
{
    public static Action<int> OnAddToMoney = AddToMoney;

    public static int Money
    {
        get { return SaveSystem.Get("money", 0); }
    }

    private static void AddToMoney(int amount)
    {
        SaveSystem.Set("money", Money + amount);
    }
}
