using UnityEngine;

public static class Utils
{
    /// <summary>
    /// Sets the flag on the object and on all below it.
    /// </summary>
    public static void SetStatic(GameObject gameObject, bool isStatic)
    {
        gameObject.isStatic = isStatic;

        foreach (Transform child in gameObject.transform)
        {
            SetStatic(child.gameObject, isStatic);
        }
    }

    /// <summary>
    /// The first child of that name; below the direct children only when recursive, inactive ones
    /// only when includeInactive. Null when there is none.
    /// </summary>
    public static GameObject GetChildByName(GameObject gameObject, string name, bool recursive, bool includeInactive)
    {
        foreach (Transform child in gameObject.transform)
        {
            if (!includeInactive && !child.gameObject.activeSelf)
            {
                continue;
            }

            if (child.name == name)
            {
                return child.gameObject;
            }

            if (recursive)
            {
                var found = GetChildByName(child.gameObject, name, true, includeInactive);

                if (found != null)
                {
                    return found;
                }
            }
        }

        return null;
    }
}
