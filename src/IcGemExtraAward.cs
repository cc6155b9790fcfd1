using UnityEngine;
using System.Text;

/// <summary>
/// One gem set bonus: the gem level it needs and what it adds, green once reached.
/// </summary>
public class IcGemExtraAward : MonoBehaviour
{
    [SerializeField]
    private UILabel m_info = null;

    public void showInfo(stGemExtraAttr info, bool bReached)
    {
        gameObject.SetActive(true);
        if (m_info == null || info == null)
        {
            return;
        }
        StringBuilder sb = new StringBuilder();
        sb.AppendFormat("Lv.{0}", info.neeedlvl);
        foreach (var kv in info.addAttr)
        {
            if (kv.Value > 0)
            {
                sb.AppendFormat(" {0}+{1}", CRoleDefine.GetRoleAttrString(kv.Key), kv.Value);
            }
        }
        m_info.text = IcColorDB.GetColorFormatStr(bReached ? Color.green : Color.gray, sb.ToString());
    }
}
