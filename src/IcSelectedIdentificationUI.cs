using UnityEngine;

/// <summary>
/// Highlight frame put over an activity button, sized to the button.
/// </summary>
public class IcSelectedIdentificationUI : MonoBehaviour
{
    public void SetEffect(int iWidth, int iHeight, int iType)
    {
        throw new System.NotImplementedException();
    }
}
