using UnityEngine;

/// <summary>
/// Guide mark added to a button for a function guide step (m_type, with m_keyId telling which
/// button of that step).
/// </summary>
public class IcFunctionGuideUI : MonoBehaviour
{
    public EFunctionGuideType m_type = EFunctionGuideType.EFT_None;
    public int m_keyId = 0;

    public void Init()
    {
        throw new System.NotImplementedException();
    }
}
