using UnityEngine;

/// <summary>
/// Extension methods used across the game.
/// </summary>
public static class Extensions
{
    public static bool IsBeingDeserialized(this MonoBehaviour behaviour)
    {
        return LevelSerializer.IsDeserializing;
    }

    public static Vector3 SetY(this Vector3 v, float y)
    {
        return new Vector3(v.x, y, v.z);
    }

    public static Vector3 Vec3XY(this Vector2 v, float z = 0f)
    {
        return new Vector3(v.x, v.y, z);
    }

    public static Vector2 Vec2XY(this Vector3 v)
    {
        return new Vector2(v.x, v.y);
    }

    public static Vector2 NegateX(this Vector2 v)
    {
        return new Vector2(-v.x, v.y);
    }

    public static Vector2 NegateY(this Vector2 v)
    {
        return new Vector2(v.x, -v.y);
    }

    /// <summary>
    /// Measures y from the other edge of the screen (GUI coordinates to screen coordinates and back).
    /// </summary>
    public static Vector2 FlipY(this Vector2 v)
    {
        return new Vector2(v.x, Screen.height - v.y);
    }
}
