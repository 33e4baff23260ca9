/// <summary>
/// Achievement kinds: Host uses Level with values 1 and 2, and GamesRemaind with 3.
/// </summary>
public enum AchievementType
{
    Level,
    GamesRemaind
}
