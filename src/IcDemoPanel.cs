using UnityEngine;

/// <summary>
/// The dialog window of the scripted scenes; registered with IcCommonUIManager while open.
/// typeFinish is false while a talk line is still being typed out, so a click then does not
/// skip to the next line.
/// </summary>
public class IcDemoPanel : MonoBehaviour
{
    public bool typeFinish = true;

    void Awake()
    {
        IcCommonUIManager.Instance.DemoPanel = this;
    }

    void OnDestroy()
    {
        if (IcCommonUIManager.Instance != null && IcCommonUIManager.Instance.DemoPanel == this)
        {
            IcCommonUIManager.Instance.DemoPanel = null;
        }
    }
}
