using UnityEngine;

/// <summary>
/// Base of the panels opened over the map window: closing one deletes its window and shows the
/// current map's window again.
/// </summary>
public class IcUIPanelInfoManager : MonoBehaviour
{
    protected void ClosePanel(string strName)
    {
        IcCommonUIManager.Instance.DeleteWindow(strName);
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
    }
}
