using UnityEngine;

/// <summary>
/// Popup of the city screen for buying stamina and endurance.
/// </summary>
public class IcAddTiLiUI : MonoBehaviour
{
    public void UpdateInfo()
    {
        throw new System.NotImplementedException();
    }
}
