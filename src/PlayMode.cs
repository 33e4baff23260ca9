/// <summary>
/// Play modes; Host sets LevelManager.currentPlayMode to Campaign.
/// </summary>
public enum PlayMode
{
    SINGLE_PLAYER,
    Campaign,
    Survival
}
