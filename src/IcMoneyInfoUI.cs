using UnityEngine;

/// <summary>
/// Money bar of a screen: the main role's silver and diamonds.
/// </summary>
public class IcMoneyInfoUI : MonoBehaviour
{
    [SerializeField] private UILabel m_money;
    [SerializeField] private UILabel m_diamond;

    public void UpdateMoney()
    {
        IcPlayer pPlayer = CGameWorld.MainRole();
        if (pPlayer == null)
        {
            return;
        }
        if (m_money != null)
        {
            m_money.text = pPlayer.GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_Tongban).ToString();
        }
        if (m_diamond != null)
        {
            m_diamond.text = pPlayer.GetVipMoney().ToString();
        }
    }
}
