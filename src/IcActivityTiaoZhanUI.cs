using UnityEngine;

/// <summary>
/// Challenge screen of the activity panel: the plunder list and the rune pieces.
/// </summary>
public class IcActivityTiaoZhanUI : MonoBehaviour
{
    public void UpdateLueDuoList()
    {
        throw new System.NotImplementedException();
    }

    public void UpdateFuWenInfo()
    {
        throw new System.NotImplementedException();
    }
}
