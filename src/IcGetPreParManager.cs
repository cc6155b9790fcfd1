using UnityEngine;

/// <summary>
/// The hero decompose screen: its list follows the main role's heroes.
/// </summary>
public class IcGetPreParManager : MonoBehaviour
{
    /// <summary>
    /// Rebuilds the hero list after heroes were decomposed or returned.
    /// </summary>
    public void UpdateAllServant()
    {
        throw new System.NotImplementedException();
    }
}
