using UnityEngine;

/// <summary>
/// Hero decomposition screen: the heroes picked for decomposition.
/// </summary>
public class IcFenJieUI : MonoBehaviour
{
    /// <summary>
    /// False when the decomposition slots are full.
    /// </summary>
    public bool CanAddServant()
    {
        throw new System.NotImplementedException();
    }
}
