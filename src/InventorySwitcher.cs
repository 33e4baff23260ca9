/*
 * Two static mode-switch hooks that do nothing until something assigns them.
 */
using System;

public static class InventorySwitcher
{
    public static Action OnCampaignMode = () => { };

    public static Action OnSurvivalMode = () => { };
}
