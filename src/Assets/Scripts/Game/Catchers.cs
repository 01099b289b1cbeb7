using UnityEngine;

/// <summary>
/// Marks a catcher enemy.
/// </summary>
public class CatcherAI : MonoBehaviour
{
}

/// <summary>
/// Marks a catcher enemy driven by tasks.
/// </summary>
public class TaskableCatcher : MonoBehaviour
{
}

namespace Assets.Scripts.Utils
{
    /// <summary>
    /// Marks an object carried by a conveyor belt.
    /// </summary>
    public class MovedByBelt : MonoBehaviour
    {
    }
}
