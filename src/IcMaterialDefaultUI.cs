using UnityEngine;

/// <summary>
/// Shows where a missing material can be got; going there returns to the panel named.
/// </summary>
public class IcMaterialDefaultUI : MonoBehaviour
{
    public void SetMaterialDeafault(int iItemId, string strPanel)
    {
        throw new System.NotImplementedException();
    }
}
