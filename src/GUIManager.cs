using System;

/// <summary>
/// Hooks of the game's GUI, which raises and handles them outside this code.
/// </summary>
public static class GUIManager
{
    public static Action OnSelectLevel = () => { };

    public static Action OnDisableGUILayer = () => { };

    public static Action OnEnableGUILayer = () => { };

    public static Action OnEnterGame = () => { };

    public static Action OnExitGame = () => { };
}
