using UnityEngine;

/// <summary>
/// The scene's one T. Instance finds it, or makes a GameObject named after T with a T added.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T m_instance;

    public static T Instance
    {
        get
        {
            // A destroyed instance compares equal to null, so it is looked up again.
            if (m_instance == null)
            {
                m_instance = FindObjectOfType<T>();

                if (m_instance == null)
                {
                    m_instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
            }

            return m_instance;
        }
    }
}
