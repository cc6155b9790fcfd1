/*
 * Hosts the panel that lists the main role's servants able to take an experience item.
 * UpdateServantData fetches the servant list, drops the servant matching the main role's own
 * servant type, and builds one IcSpecialItemChildUseUI row per remaining servant. The item being
 * spent lives in NowObject, which rows read while counting and clear when the stack is used up.
 * Rows call back into SendUseExpForServant to perform the use, and the close button destroys the
 * panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class IcSpecialItemUseUI : MonoBehaviour
{
    private List<IcRole> m_servantList;

    [SerializeField] GameObject m_servantParent;
    [SerializeField] GameObject m_servantPrefab;
    [SerializeField] GameObject m_closeButton;

    void Start()
    {
        InitButton();
    }

    void InitData(CIsObject cobj)
    {
        m_servantList = CGameWorld.MainRole().GetServantList(true, false);
        GetServantsExceptOwn(m_servantList);

        if (m_servantList.Count < 1)
        {
            IcLog.LogError("m_servantList Count is 0!");
        }

        InitList(cobj);
    }

    /// <summary>
    /// Removes at most one entry, the first whose type id equals the main role's servant type id;
    /// breaking out also avoids stepping past an element shifted by RemoveAt.
    /// </summary>
    void GetServantsExceptOwn(List<IcRole> list)
    {
        if (null == list)
            return;

        for (int i = 0; i < list.Count; i++)
        {
            if (((CBaseCreature)CGameWorld.MainRole()).GetServantTypeId() == list[i].GetTypeId())
            {
                list.RemoveAt(i);
                break;
            }
        }
    }

    public void UpdateServantData(CIsObject cObj)
    {
        InitData(cObj);
    }

    public CIsObject NowObject { set; get; }

    void InitList(CIsObject cObj)
    {
        if (null == m_servantList)
            return;

        if (null == m_servantParent || null == m_servantPrefab)
            return;

        // NowObject changes only after the early returns pass, so a missing list or prefab keeps
        // the previous item.
        NowObject = cObj;

        CUtil.DeleteAllChildren(m_servantParent);

        for (int i = 0; i < m_servantList.Count; i++)
        {
            GameObject child = CUtil.AddChild(m_servantParent, m_servantPrefab);
            child.name = m_servantList[i].GetName();

            IcSpecialItemChildUseUI pTaozhuangItemUI = child.GetComponent<IcSpecialItemChildUseUI>();
            if (null != pTaozhuangItemUI)
            {
                pTaozhuangItemUI.InitData(this, m_servantList[i], cObj.QualityName);
            }
        }

        UIGrid grid = m_servantParent.GetComponent<UIGrid>();
        if (null != grid)
        {
            grid.Reposition();
        }
    }

    /// <summary>
    /// 选中伙伴使用道具
    /// </summary>
    public void SendUseExpForServant(int iDataId, int iUseCount)
    {

        // Ignores invalid ids, empty counts and a cleared item; while offline nothing is sent.
        if (iDataId < 1 || iUseCount < 1 || null == NowObject)
            return;

        if (CGameWorld.IsGameOnline())
        {
            int num = NowObject.QueryData().GetAttr((int)RoleDefine_Attr.AMOUNT);
            // Rechecks the stack amount, so a count larger than what remains is dropped whole
            // rather than used in part.
            if (num >= iUseCount)
            {
                CGameWorld.GetItemManager().UseItem(NowObject, iUseCount, iDataId);
            }
        }
    }

    void InitButton()
    {
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = TriggerCloseButton;
        }
    }

    void TriggerCloseButton(GameObject go)
    {
        // The panel is destroyed first, then the hero equipment view, when it exists, is told to
        // RefreshUseExpItem.
        CUtil.Destroy(gameObject);

        if (IcCommonUIManager.Instance.HeroEquipManage != null)
        {
            IcCommonUIManager.Instance.HeroEquipManage.RefreshUseExpItem();
        }
    }
}
