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
    /// Takes up the guide step kept by the guide manager and shows the pointer while a guide runs.
    /// </summary>
    public void SetGuildId()
    {
        ShowPointer(IsInNewGuild);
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
        CGameWorld.GetGuideManager().GuideStep = next;
        ShowPointer(IsInNewGuild);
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
        if (bEnd)
        {
            CGameWorld.GetGuideManager().GuideStep = EGuideStep.EGS_NONE;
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
    }
}
