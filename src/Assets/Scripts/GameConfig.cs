using UnityEngine;

public enum eGameMode
{
    Normal,
    SpeedRun
}

/// <summary>
/// Settings of the game, set in the scene.
/// </summary>
public class GameConfig : Singleton<GameConfig>
{
    public float TileSize = 1f;
    public bool VideoPlaybackEnabled = true;
}

public static class CustomTime
{
    /// <summary>
    /// Frame time of the GUI, which runs while the game is paused.
    /// </summary>
    public static float guiDeltaTime
    {
        get { return Time.unscaledDeltaTime; }
    }
}

public static class Layers
{
    public const int Gui = 8;
    public const int GuiNonNeb = 9;

    public static int MaskLayers(params int[] layers)
    {
        int mask = 0;
        foreach (var layer in layers)
        {
            mask |= 1 << layer;
        }
        return mask;
    }
}
