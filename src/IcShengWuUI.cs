using UnityEngine;

/// <summary>
/// Holy item (sheng wu) page of the make panel.
/// </summary>
public class IcShengWuUI : MonoBehaviour
{
    public void SetInfo(IcRole pRole, CIsObject pObject)
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// The item was strengthened by iAddLvl levels.
    /// </summary>
    public void SetStrengthSuccess(CIsObject pObject, int iAddLvl)
    {
        throw new System.NotImplementedException();
    }
}
