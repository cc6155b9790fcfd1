using UnityEngine;

/// <summary>
/// Courage-sea stage: choosing the heroes and the hired mercenary that fight it.
/// </summary>
public class IcCourageSelectUI : MonoBehaviour
{
    public void UpdateInfo(stCourageInfo pInfo)
    {
        throw new System.NotImplementedException();
    }

    public void ChangeMecenaryToFightList(stGuildMecenary pMecenary)
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Puts a hero on the fight list; false when it could not be added.
    /// </summary>
    public bool ChangeServantToFightList(IcRole pRole, bool bMecenary)
    {
        throw new System.NotImplementedException();
    }

    public void RemoveServantFromFightList(int iDataId, bool bMecenary)
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// The server confirmed the hired mercenary.
    /// </summary>
    public void GetCourateSeaMecenaryOk(IcRole pRole)
    {
        throw new System.NotImplementedException();
    }
}
