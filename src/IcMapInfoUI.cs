using UnityEngine;

/// <summary>
/// Stage info popup of the world map: the stage's name, stars, cost and rewards.
/// </summary>
public class IcMapInfoUI : MonoBehaviour
{
    public void SetData(int iMapId)
    {
        throw new System.NotImplementedException();
    }
}
