using UnityEngine;

/// <summary>
/// The guild list window (join or create a guild).
/// </summary>
public class IcGuildPanel : MonoBehaviour
{
    public const string WINDOW_NAME = "guildpanel";

    /// <summary>
    /// Closes the window and shows the map's window again.
    /// </summary>
    public void Close()
    {
        IcCommonUIManager.Instance.DeleteWindow(WINDOW_NAME);
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
    }
}
