using UnityEngine;

/// <summary>
/// The role creation screen of an account without a role: the name typed and the create button.
/// IcGameHandler.CreateRole refuses a name of the wrong length or with forbidden words or signs.
/// </summary>
public class IcCreateRolePanel : MonoBehaviour
{
    [SerializeField] UIInput m_name;
    [SerializeField] GameObject m_createButton;
    /// <summary>Hero type index sent with the request (0..9).</summary>
    public sbyte m_typeIndex = 0;

    void Start()
    {
        if (m_createButton != null)
        {
            UIEventListener.Get(m_createButton).onClick = OnClickCreate;
        }
    }

    private void OnClickCreate(GameObject go)
    {
        string strName = m_name != null ? m_name.text : string.Empty;
        if (CGameWorld.GetGameHandler().CreateRole(strName, m_typeIndex, 0))
        {
            CGameWorld.GetGameHandler().m_roleName = strName;
        }
    }
}
