using UnityEngine;

/// <summary>
/// Military rank (jun xian) window with its rank skills.
/// </summary>
public class IcJunXianPanel : MonoBehaviour
{
    /// <summary>
    /// The rank skill at that index was upgraded.
    /// </summary>
    public void UpdateReturn(int iIndex)
    {
        throw new System.NotImplementedException();
    }
}
