using System;
using UnityEngine;

/// <summary>
/// The new-player guide overlay: points at the control of the current guide step and moves to the
/// next step each time the guided action is done.
/// </summary>
public class IcNewGuideManagerUI : MonoBehaviour
{
    private static IcNewGuideManagerUI mInstance;

    public static IcNewGuideManagerUI Instance
    {
        get
        {
            return mInstance;
        }
    }

    /// <summary>
    /// The pointer shown over the guided control.
    /// </summary>
    [SerializeField]
    private GameObject m_guidePointer = null;

    /// <summary>
    /// The mask over the guided control, sized to its guide collider.
    /// </summary>
    [SerializeField]
    private GameObject m_guideMask = null;

    void Awake()
    {
        mInstance = this;
    }

    void OnDestroy()
    {
        if (mInstance == this)
        {
            mInstance = null;
        }
    }

    public bool IsInNewGuild
    {
        get
        {
            return CGameWorld.GetGuideManager() != null && CGameWorld.GetGuideManager().GuideStep != EGuideStep.EGS_NONE;
        }
    }

    /// <summary>
    /// Takes up the guide step the role has saved (sent with the login data) and points at its
    /// control while a guide runs.
    /// </summary>
    public void SetGuildId()
    {
        int iSaved = CGameWorld.MainRole().GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_NewGuide);
        CGameWorld.GetGuideManager().GuideStep = Enum.IsDefined(typeof(EGuideStep), iSaved) ? (EGuideStep)iSaved : EGuideStep.EGS_NONE;
        FindGuide();
    }

    /// <summary>
    /// The guided action was done: the guide goes on to the next step, and ends after the last one.
    /// </summary>
    public void HandleGuild()
    {
        if (!IsInNewGuild)
        {
            return;
        }

        EGuideStep now = CGameWorld.GetGuideManager().GuideStep;
        EGuideStep next = EGuideStep.EGS_NONE;
        foreach (EGuideStep step in Enum.GetValues(typeof(EGuideStep)))
        {
            if (step > now && (next == EGuideStep.EGS_NONE || step < next))
            {
                next = step;
            }
        }
        SaveStep(next);
        FindGuide();
    }

    /// <summary>
    /// Keeps the step and saves it on the server with the role.
    /// </summary>
    private void SaveStep(EGuideStep step)
    {
        CGameWorld.GetGuideManager().GuideStep = step;
        CGameWorld.MainRole().SetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_NewGuide, (int)step);
        CGameWorld.MainRole().SendYinDaoData((int)step);
    }

    /// <summary>
    /// Points at the control of the current step among those shown now, if there is one.
    /// </summary>
    private void FindGuide()
    {
        ShowPointer(false);
        if (!IsInNewGuild)
        {
            return;
        }
        foreach (IcGuideUI ui in FindObjectsOfType<IcGuideUI>())
        {
            if (ui.GetGuideSetp == (int)CGameWorld.GetGuideManager().GuideStep)
            {
                ShowGuide(ui);
            }
        }
    }

    /// <summary>
    /// Puts the pointer on the guided control of the current step, and the mask over its guide
    /// collider.
    /// </summary>
    public void ShowGuide(IcGuideUI ui)
    {
        ShowPointer(true);
        if (m_guidePointer != null)
        {
            m_guidePointer.transform.position = ui.transform.position;
        }
        if (m_guideMask != null)
        {
            m_guideMask.transform.position = ui.transform.TransformPoint(ui.GetGuildCenter);
            m_guideMask.transform.localScale = ui.GetGuildCollider;
        }
    }

    /// <summary>
    /// Hides the guide pointer and drops the guide of a newly opened function of type eType; with
    /// bEnd the new-player guide is over as well.
    /// </summary>
    public void DeleteFunctionGuide(bool bEnd, EFunctionGuideType eType = EFunctionGuideType.EFT_None)
    {
        ShowPointer(false);
        if (eType != EFunctionGuideType.EFT_None && CGameWorld.GetUIDataManager().FunctionGuideType == eType)
        {
            CGameWorld.GetUIDataManager().FunctionGuideType = EFunctionGuideType.EFT_None;
        }
        if (bEnd && IsInNewGuild)
        {
            SaveStep(EGuideStep.EGS_NONE);
        }
    }

    /// <summary>
    /// The player skips the guide: it ends at once.
    /// </summary>
    public void OnTriggerSkipButton(GameObject go)
    {
        DeleteFunctionGuide(true);
    }

    /// <summary>
    /// Ends the guide without a click, as when the player logs in again.
    /// </summary>
    public void SkipNewGuide()
    {
        DeleteFunctionGuide(true);
    }

    private void ShowPointer(bool bShow)
    {
        if (m_guidePointer != null)
        {
            m_guidePointer.SetActive(bShow);
        }
        if (m_guideMask != null)
        {
            m_guideMask.SetActive(bShow);
        }
    }
}
