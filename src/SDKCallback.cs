using UnityEngine;

/// <summary>
/// Receives the platform SDK's answers (login, logout, share). The stand-in has no platform SDK,
/// so no answer ever comes: the account ids stay empty and no purchase is ever confirmed.
/// </summary>
public class SDKCallback : MonoBehaviour
{
    /// <summary>Channel code and account id the SDK logged in with.</summary>
    public static string ChannelCode = string.Empty;
    public static string ChannelID = string.Empty;

    /// <summary>"0" once the share reward is taken (the share button's red dot hides).</summary>
    public static string IsActive = "1";

    /// <summary>Forgets the SDK account (on logout).</summary>
    public static void ResetId()
    {
        ChannelCode = string.Empty;
        ChannelID = string.Empty;
    }
}
