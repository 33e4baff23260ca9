/*
 * Counts picked-up items by name in a static dictionary. OnPickUpItem starts as AddItem, which
 * adds one per call, and Count gives 0 for a name never seen.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Counts the items picked up, by name.
/// </summary>
public static class InventoryController
{
    public static Action<string> OnPickUpItem = AddItem;

    private static Dictionary<string, int> m_items = new Dictionary<string, int>();

    public static int Count(string itemName)
    {
        int count;
        return m_items.TryGetValue(itemName, out count) ? count : 0;
    }

    private static void AddItem(string itemName)
    {
        m_items[itemName] = Count(itemName) + 1;
    }
}
