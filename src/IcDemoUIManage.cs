using UnityEngine;

/// <summary>
/// Drives the dialog window of the scripted scenes (drama talk lines).
/// </summary>
public class IcDemoUIManage
{
    public const string DEMO_PANEL = "demopanel";

    private static IcDemoUIManage mInstance = null;
    public static IcDemoUIManage Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new IcDemoUIManage();
            }
            return mInstance;
        }
    }

    /// <summary>
    /// Closes the dialog window after the last talk line.
    /// </summary>
    public void Close()
    {
        if (IcCommonUIManager.Instance != null)
        {
            IcCommonUIManager.Instance.DeleteWindow(DEMO_PANEL);
        }
    }
}
