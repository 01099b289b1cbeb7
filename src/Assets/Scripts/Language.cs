/*
 * Maps text keys to English strings. Lookups fall back to the key itself, so a caller such as
 * DialogueLine can hold either a key or plain text.
 */
using System.Collections.Generic;

/// <summary>
/// The game's texts by key, in English.
/// </summary>
public static class Language
{
    /// <summary>
    /// Keys are grouped by prefix: MAINMENU_ for the menus and SCORE_ for the level-end score.
    /// Texts containing {0} are format strings with one slot.
    /// </summary>
    private static readonly Dictionary<string, string> English = new Dictionary<string, string>
    {
        { "MAINMENU_NEWGAME", "NEW GAME" },
        { "MAINMENU_CONTINUE", "CONTINUE" },
        { "MAINMENU_REPLAY", "REPLAY" },
        { "MAINMENU_EXTRAS", "EXTRAS" },
        { "MAINMENU_OPTIONS", "OPTIONS" },
        { "MAINMENU_HEADER_EXTRAS", "EXTRAS" },
        { "MAINMENU_UNLOCKLEVELS", "Unlock levels" },
        { "MAINMENU_REDEEMCODE", "Redeem code" },
        { "MAINMENU_SHOWCREDITS", "Show credits" },
        { "MAINMENU_REDEEM_WAIT", "Checking the code..." },
        { "MAINMENU_REDEEM_ERROR", "The code could not be redeemed:" },
        { "MAINMENU_REDEEM_FAIL", "This code is not valid." },
        { "MAINMENU_REDEEM_LEVELS", "All levels unlocked." },
        { "MAINMENU_REDEEM_LEVELS_ADS", "All levels unlocked and ads removed." },
        { "MAINMENU_REDEEM_GFX", "Graphics options unlocked." },
        { "MAINMENU_SPECULAR", "Specular shaders" },
        { "MAINMENU_POSTPROCESS", "Post-process effects" },
        { "MAINMENU_ON", "ON" },
        { "MAINMENU_OFF", "OFF" },
        { "MAINMENU_L01", "Level 1" },
        { "MAINMENU_L02", "Level 2" },
        { "MAINMENU_L03", "Level 3" },
        { "MAINMENU_L04", "Level 4" },
        { "MAINMENU_L05", "Level 5" },
        { "MAINMENU_L06", "Level 6" },
        { "MAINMENU_L07", "Level 7" },
        { "MAINMENU_L08", "Level 8" },
        { "MAINMENU_TUTORIAL", "Tutorial" },
        { "MAINMENU_CONTROLSTATION", "Control Station" },
        { "MAINMENU_WAREHOUSE", "Warehouse" },
        { "SCORE_LEVEL_FINISHED", "Level finished" },
        { "SCORE_NO_ALARM", "No alarm" },
        { "SCORE_NOT_DETECTED", "Not detected" },
        { "SCORE_BONUS", "Bonuses collected: {0}" },
        { "SCORE_ALL_BONUSES", "All bonuses" },
        { "SCORE_ENEMY", "Enemies destroyed: {0}" },
        { "SCORE_MINIGAME", "Minigames finished: {0}" },
        { "SCORE_PAR_TIME", "Par time" }
    };

    /// <summary>
    /// The text of a key; an unknown key is returned as it is.
    /// </summary>
    public static string Get(string key)
    {
        // TryGetValue throws ArgumentNullException on a null key, so Get needs a non-null key.
        // Keys compare case-sensitively: Get("MAINMENU_NEWGAME") gives "NEW GAME", while
        // Get("mainmenu_newgame") or Get("Hello") comes back unchanged.
        string text;
        return English.TryGetValue(key, out text) ? text : key;
    }
}
