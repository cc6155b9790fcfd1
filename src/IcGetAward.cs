using UnityEngine;
using System.Collections;

/// <summary>
/// Popup showing the rewards just received. Each award is a slot: a type of EAwardType with an
/// amount, or an item given as its negated id with a count. PlayAnimation shows it for the
/// given times and then closes it.
/// </summary>
public class IcGetAward : MonoBehaviour
{
    public const string VIEW_NAME = "getaward";

    [SerializeField] protected GameObject m_awardParent;
    [SerializeField] protected GameObject m_awardSlot;

    public static IcGetAward CreateInstance()
    {
        return Create<IcGetAward>(VIEW_NAME);
    }

    /// <summary>
    /// Loads a popup view under the common UI layer.
    /// </summary>
    protected static T Create<T>(string strView) where T : Component
    {
        if (IcCommonUIManager.Instance == null)
        {
            return null;
        }
        GameObject prefab = Resources.Load(IcCommonUIManager.UI_PATH + strView) as GameObject;
        if (prefab == null)
        {
            return null;
        }
        GameObject go = CUtil.AddChild(IcCommonUIManager.Instance.gameObject, prefab);
        return go != null ? go.GetComponent<T>() : null;
    }

    /// <summary>
    /// Fills award slot iIndex: iType below zero is an item id (negated), else an award type.
    /// </summary>
    public void SetAward(int iIndex, int iType, int iNum)
    {
        if (m_awardParent == null || m_awardSlot == null)
        {
            return;
        }
        if (iType < 0)
        {
            CIsItem item = CGameWorld.GetItemManager().Search(-iType);
            if (item == null)
            {
                return;
            }
            IcSlot slot = CUtil.AddChild(m_awardParent, m_awardSlot).GetComponent<IcSlot>();
            slot.ServedObj = item;
            slot.Num = iNum;
            slot.Name = item.QualityName;
        }
        else
        {
            IcSlot slot = CUtil.AddChild(m_awardParent, m_awardSlot).GetComponent<IcSlot>();
            slot.SetAwardSlot((EAwardType)iType, iNum, true);
        }
        UIGrid grid = m_awardParent.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
        }
    }

    /// <summary>
    /// Shows the popup for the four phases (in, show, move, out) and then closes it; with
    /// bAutoClose false it stays until clicked.
    /// </summary>
    public void PlayAnimation(float fIn = 0.3f, float fShow = 0.7f, float fMove = 1.2f, float fOut = 0.3f, bool bAutoClose = true)
    {
        UIEventListener.Get(gameObject).onClick = OnClickClose;
        if (bAutoClose)
        {
            StartCoroutine(CloseAfter(fIn + fShow + fMove + fOut));
        }
    }

    private IEnumerator CloseAfter(float fTime)
    {
        yield return new WaitForSeconds(fTime);
        Destroy(gameObject);
    }

    private void OnClickClose(GameObject go)
    {
        Destroy(gameObject);
    }
}
