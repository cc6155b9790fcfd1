/*
 * Loads the player's settings from PlayerPrefs under fixed keys and applies them, and writes them
 * back on save. Initialize reads each key with a default and routes surround and quality through
 * their setters, so the engine and the live surround processor change at once. SavePlayerPref
 * reads the current values back out and flushes them to storage. Audio mutes are skipped, on both
 * load and save, whenever no IcAudioSystem instance exists.
 */
using UnityEngine;

/// <summary>
/// The player's settings (quality, roles shown around, automatic fight, tips) kept in PlayerPrefs,
/// and the feature switches the update list sends (show*).
/// </summary>
public static class IcSystemConfig
{
    /// <summary>Whether roles get the simple blob shadow.</summary>
    public class ShadowSystem
    {
        public bool easyShadowEnabled = true;
    }

    const string KeyQuality = "quality";
    const string KeySurround = "surround";
    const string KeyAutoFight = "autoFight";
    const string KeyScrollInfo = "shutDownScrollInfo";
    const string KeyInvitation = "omitInvitation";
    const string KeyMusicMute = "musicMute";
    const string KeyEffectMute = "effectMute";

    static readonly ShadowSystem s_shadowSystem = new ShadowSystem();
    /// <summary>
    /// Stays Normal until Initialize runs; the surround getter returns this field, not the
    /// processor's current count.
    /// </summary>
    static eSurroundCount s_surround = eSurroundCount.Normal;

    // switches from the update list ([setup] of update.txt)
    public static bool showNewGuide = true;
    public static bool showExcharge = true;
    public static bool showPromotion = true;
    public static bool showKuaGuo = true;
    public static bool showKuaFu = true;
    public static bool showAssistant = true;

    public static bool autoFight;
    public static bool shutDownScrollInfo;
    public static bool omitInvitation;

    public static IcAudioSystem audioSystem
    {
        get { return IcAudioSystem.Instance; }
    }

    public static ShadowSystem shadowSystem
    {
        get { return s_shadowSystem; }
    }

    /// <summary>The engine's quality level (NGUIUtility.GameQualityLev).</summary>
    public static int Quality
    {
        get { return QualitySettings.GetQualityLevel(); }
        // No copy is stored here, so a save records whatever level the engine reports at that
        // moment.
        set { QualitySettings.SetQualityLevel(value); }
    }

    /// <summary>How many other players are shown around: Low 5, Normal 10, High 20.</summary>
    public static eSurroundCount surround
    {
        get { return s_surround; }
        set
        {
            s_surround = value;
            if (IcSurroundProcessor.instance != null)
            {
                IcSurroundProcessor.instance.playerCount = SurroundPlayerCount(value);
            }
        }
    }

    /// <summary>Reads the saved settings and applies them.</summary>
    public static void Initialize()
    {
        // Quality is changed only when the key exists, which leaves the engine's own level on
        // first run; every other key falls back to a default instead.
        if (PlayerPrefs.HasKey(KeyQuality))
        {
            Quality = PlayerPrefs.GetInt(KeyQuality);
        }
        // Any saved int casts to the enum; SurroundPlayerCount sends every value that is not Low
        // or High to 10 players.
        surround = (eSurroundCount)PlayerPrefs.GetInt(KeySurround, (int)eSurroundCount.Normal);
        autoFight = PlayerPrefs.GetInt(KeyAutoFight, 0) != 0;
        shutDownScrollInfo = PlayerPrefs.GetInt(KeyScrollInfo, 0) != 0;
        omitInvitation = PlayerPrefs.GetInt(KeyInvitation, 0) != 0;

        IcAudioSystem audio = audioSystem;
        if (audio != null)
        {
            audio.SetMute(eAudioType.Music, PlayerPrefs.GetInt(KeyMusicMute, 0) != 0);
            // One saved flag drives both the sound-effect mute and the UI-sound mute.
            bool effectMute = PlayerPrefs.GetInt(KeyEffectMute, 0) != 0;
            audio.SetMute(eAudioType.SoundEffect, effectMute);
            audio.SetMute(eAudioType.SoundUI, effectMute);
        }
    }

    public static void SavePlayerPref()
    {
        PlayerPrefs.SetInt(KeyQuality, Quality);
        PlayerPrefs.SetInt(KeySurround, (int)s_surround);
        PlayerPrefs.SetInt(KeyAutoFight, autoFight ? 1 : 0);
        PlayerPrefs.SetInt(KeyScrollInfo, shutDownScrollInfo ? 1 : 0);
        PlayerPrefs.SetInt(KeyInvitation, omitInvitation ? 1 : 0);

        IcAudioSystem audio = audioSystem;
        if (audio != null)
        {
            PlayerPrefs.SetInt(KeyMusicMute, audio.GetMute(eAudioType.Music) ? 1 : 0);
            // Only the SoundEffect mute is written, so on the next Initialize the UI-sound mute
            // takes that same value.
            PlayerPrefs.SetInt(KeyEffectMute, audio.GetMute(eAudioType.SoundEffect) ? 1 : 0);
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Low gives 5, High gives 20, and every other value, Normal included, gives 10.
    /// </summary>
    static uint SurroundPlayerCount(eSurroundCount count)
    {
        switch (count)
        {
            case eSurroundCount.Low:
                return 5;
            case eSurroundCount.High:
                return 20;
            default:
                return 10;
        }
    }
}
