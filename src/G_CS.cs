/*
 * Holds shared string constants for purchase flags, video timers and a particle resource path,
 * along with start-menu panel indices. In Awake it copies the resources asset assigned in the
 * inspector into a static field, so other code can reach that asset without a reference to this
 * component.
 */
using UnityEngine;
using UnityEngine.UI;

public class G_CS : MonoBehaviour
{
    public static readonly string BLOCK_ADS = "blockAds";

    public static readonly string MAGNET_BOUGHT = "MagnetBought";
    public static readonly string GRIFFIN_BOUGHT = "GriffonBought";
    public static readonly string DOUBLE_BOUGHT = "DoubleBought";
    public static readonly string SHIELD_BOUGHT = "ShieldBought";

    public static readonly string BUNDLE01_BOUGHT = "Bundle01Bought";
    public static readonly string BUNDLE02_BOUGHT = "Bundle02Bought";
    public static readonly string BUNDLE03_BOUGHT = "Bundle03Bought";
    public static readonly string BUNDLE04_BOUGHT = "Bundle04Bought";

    public static readonly string EXTRA_MANA_BOUGHT = "ExtraManaBought";

    public static readonly string GRIFFIN_TIME = "VideoGriffinTime";
    public static readonly string MAGNET_TIME = "VideoMagnetTime";
    public static readonly string SHIELD_TIME = "VideoShieldTime";

    /// <summary>
    /// Start menu panels: swipes move between -2 and 2 with the map in the middle (endless is 1);
    /// the drop-down panels (chests, daily rewards, Facebook requests) share one index outside.
    /// </summary>
    public const int HOME_PANEL = -2;
    public const int BOSSRUSH_PANEL = -1;
    public const int MAP_PANEL = 0;
    public const int STORE_PANEL = 2;
    public const int CHEST_PANEL = 3;
    /// <summary>
    /// This aliases CHEST_PANEL, so a comparison against either constant matches both panels.
    /// </summary>
    public const int FB_REQUESTS_PANEL = CHEST_PANEL;

    public static readonly string PARTICLES_MONEY = "ShopParticles/Money_Particles";

    public Resources_ScriptableObject resourcesData;

    /// <summary>
    /// This stays null until some G_CS instance runs Awake, and with several instances the last one
    /// to wake decides its value.
    /// </summary>
    public static Resources_ScriptableObject ResoucesData;

    private void Awake()
    {
        ResoucesData = resourcesData;
    }
}
