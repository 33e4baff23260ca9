using UnityEngine;

/// <summary>
/// Marks an object handed out by a Pull.
/// </summary>
public class PulledObject : MonoBehaviour
{
    /// <summary>
    /// The pool this object belongs to.
    /// </summary>
    public Pull MyPull { get; set; }
}
