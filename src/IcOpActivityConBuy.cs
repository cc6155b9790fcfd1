using UnityEngine;

/// <summary>
/// Continuous-buy page of the operations activity.
/// </summary>
public class IcOpActivityConBuy : MonoBehaviour
{
    public void UpdateInfo()
    {
        throw new System.NotImplementedException();
    }
}
