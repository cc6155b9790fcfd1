/*
 * Controls the tower panel. Its five buttons report their array index, which is cast to EBtnType,
 * so the serialized order must match Back, Help, Shop, Award, Challenge. UpdateInfo copies the
 * nearest opponent and the floor from IcArenaTower, shows the fight role in a slot and slides
 * three panels in with iTween. Back slides them out and closes after the same duration, and
 * Challenge checks the floor and stamina, stores the target, moves up the stairs and then calls
 * IcArenaTowerPanel.
 */
using System.Collections;
using UnityEngine;
/// <summary>
/// 竞技台界面控制 arenaTowerPanel
/// </summary>
public class IcArenaTowerMain : MonoBehaviour
{
    private const int MAX_BUTTON_NUM = 5;

    [SerializeField] 
    private GameObject[] m_buttons = new GameObject[MAX_BUTTON_NUM];

    private enum EBtnType
    {
        Back,
        Help,
        Shop,
        Award,
        Challenge,
        Max
    }

    [SerializeField]
    private GameObject m_animatorTopLeftObj;

	[SerializeField]
	private GameObject m_animatorTopRightObj;

	[SerializeField]
	private GameObject m_animatorBottomRightObj;

    private IcRole m_pNowRole;
    private int m_iNowCeng;
    [SerializeField]
    private GameObject m_slot, m_templateSlot;
    /// <summary>
    /// Shared by the slide tweens and the delay in AnimatorEnd, so the panel closes just as the
    /// slide-out finishes.
    /// </summary>
    private float m_iMoveTime = 1.0f;
    [SerializeField] UILabel m_label;

    void Awake()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; i++)
        {
            UIEventListener.Get(m_buttons[i],i).onClickIndex += OnTraggleBtn;
        }
    }

    void Start()
    {
        UpdateInfo();
    }

	void OnTraggleBtn(GameObject go,int iIndex)
	{
        switch ((EBtnType)iIndex)
        {
            case EBtnType.Back:
				ShowAnimator(false);
				StartCoroutine(AnimatorEnd());
                break;
            case EBtnType.Help:
                IcArenaTowerPanel.Instance.ShowLookUI();
                break;
            case EBtnType.Shop:
                {
                    // Leaving for the shop resets the challenge target before the panel is closed
                    // through OnCloseByShop.
                    CGameWorld.GetUIDataManager().HeiShiType = EHeiShiType.EHS_HeiShi_Courage;
                    IcCommonUIManager.Instance.ShowWindow("shoppanel");
                    IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_CourageSea;
                    IcCommonUIManager.Instance.DeleteWindow("arenaTowerPanel");
                    IcArenaTower.Instance.ClearNowChallengeRole();
                    IcCommonUIManager.Instance.ArenaTower.OnCloseByShop();
                }
                break;
            case EBtnType.Award:
                IcArenaTowerPanel.Instance.ShowAwardUI();
                break;
            case EBtnType.Challenge:
                // The role holding floor 1, the top, has no floor above to challenge.
                if (m_iNowCeng < 1)
                {
                    IcMessageQueue.PushMessage(Language.Get("TextFightGold"));
                    return;
                }
                // Requires stamina of at least NEED_NAILI_BY_CHALLENGE_ARENA_TOWER, which is 2.
                if (CGameWorld.MainRole().GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_Naili) < IcArenaTower.NEED_NAILI_BY_CHALLENGE_ARENA_TOWER)
                {
                    Language.ShowToClientMsg(EToClientMsg.Msg_Err_NaiLi);
                    return;
                }
                // The target is stored before the stairs move so that IcArenaTower treats a
                // challenge as in progress. OpenZhenUI runs as the move's callback.
                IcArenaTower.Instance.ClearNowChallengeRole(m_pNowRole);
                CStairsCen.Instance.MoveToFight(OpenZhenUI);
                break;
 		}
	}

    void OpenZhenUI()
    {
        IcArenaTowerPanel.Instance.ShowZhenUI(m_pNowRole);
    }
 
    /// <summary>
    /// Caches the opponent and floor at call time, so later changes in IcArenaTower are not seen
    /// until this runs again. Start calls it once.
    /// </summary>
    public void UpdateInfo()
    {
        m_pNowRole = IcArenaTower.Instance.GetNowChallengeRole();
        m_iNowCeng = IcArenaTower.Instance.m_iNowCeng;
        CUtil.DeleteAllChildren(m_slot);
        IcRole fightRole = CGameWorld.FightRole();
        if (null != fightRole)
        {
            IcSlot slot = CUtil.AddChild(m_slot, m_templateSlot).GetComponent<IcSlot>();
            if (null != slot)
            {
                slot.ServedObj = fightRole;
                slot.IsEnable = false;
            }
        }
        // m_iNowCeng is the floor above the one held (the next to challenge), so the label shows
        // the floor held: 5 held shows 5.
        m_label.text = string.Format(Language.Get("FormatArenaTowerCeng"), m_iNowCeng + 1);

		ShowAnimator(true);
    }

	/// <summary>
	/// Waits out the slide-out, then clears the target and closes the panel.
	/// </summary>
	IEnumerator AnimatorEnd()
	{
		yield return new WaitForSeconds(m_iMoveTime);

		IcArenaTower.Instance.ClearNowChallengeRole();
        IcCommonUIManager.Instance.ArenaTower.OnClose();

		yield return null;
	}

	/// <summary>
	/// Snaps each panel to its start offset before tweening, so a call made mid-slide restarts
	/// cleanly. Top left moves between x -150 and 0, top right between y 500 and 0, and bottom
	/// right between x 120 and 0; missing objects are skipped.
	/// </summary>
	void ShowAnimator(bool bOpen)
	{
		if (null != m_animatorTopLeftObj)
		{
			if (bOpen)
			{
				m_animatorTopLeftObj.transform.localPosition = new Vector3((float)-150, (float)0, (float)0);
				iTween.MoveTo(m_animatorTopLeftObj, iTween.Hash("x", 0, "time", m_iMoveTime, "islocal", true, "easetype", iTween.EaseType.easeOutCubic));
			}
			else
			{
                m_animatorTopLeftObj.transform.localPosition = new Vector3((float)0, (float)0, (float)0);
                iTween.MoveTo(m_animatorTopLeftObj, iTween.Hash("x", -150, "time", m_iMoveTime, "islocal", true, "easetype", iTween.EaseType.easeInCubic));
			}
		}

		if (null != m_animatorTopRightObj)
		{
			if (bOpen)
			{
				m_animatorTopRightObj.transform.localPosition = new Vector3((float)0, (float)500, (float)0);
				iTween.MoveTo(m_animatorTopRightObj, iTween.Hash("y", 0, "time", m_iMoveTime, "islocal", true, "easetype", iTween.EaseType.easeOutCubic));
			}
			else
			{
                m_animatorTopRightObj.transform.localPosition = new Vector3((float)0, (float)0, (float)0);
				iTween.MoveTo(m_animatorTopRightObj, iTween.Hash("y", 500, "time", m_iMoveTime, "islocal", true, "easetype", iTween.EaseType.easeInCubic));
			}
		}
		
		if (null != m_animatorBottomRightObj)
		{
			if (bOpen)
			{
				m_animatorBottomRightObj.transform.localPosition = new Vector3((float)120, (float)0, (float)0);
				iTween.MoveTo(m_animatorBottomRightObj, iTween.Hash("x", 0, "time", m_iMoveTime, "islocal", true, "easetype", iTween.EaseType.easeOutCubic));
			}
			else
			{
                m_animatorBottomRightObj.transform.localPosition = new Vector3((float)0, (float)0, (float)0);
				iTween.MoveTo(m_animatorBottomRightObj, iTween.Hash("x", 120, "time", m_iMoveTime, "islocal", true, "easetype", iTween.EaseType.easeInCubic));
			}
		}
	}
}
