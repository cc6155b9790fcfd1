/*
 * Drives a settings window whose tabbed sub-panels sit under m_panels, with one shown at a time
 * through ShowCurrentPanel. On Start it copies the current audio levels from IcAudioSystem into
 * the sliders and checkboxes and opens the update tab. OnEnable, which Unity runs before Start,
 * sets the performance popup to the stored quality level. The slider and checkbox handlers push
 * each change to IcAudioSystem and record it in private properties, which ClosePanel then writes
 * to PlayerPrefs. Two more handlers hand control back to the game handler to log in again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class IcSystemPanelManage : IcUIPanelInfoManager
{
    public Transform m_panels;
    public Transform m_updatePanel;
    public Transform m_performancePanel;
    public Transform m_landPanel;
    public Transform m_forumPanel;
    public Transform m_gmPanel;
    
    /// <summary>
    /// Position of the chosen item in the performance popup; it starts from IcSystemConfig.Quality
    /// and is updated by OnSelectionChange.
    /// </summary>
    private int index;


    void Start()
    {
        InitSoundData();
        SetUpdateSelection();
        index = IcSystemConfig.Quality;
    }

    /// <summary>
    /// Closes the window through the base manager by its name, then saves the recorded sound
    /// settings; a failed save is only logged.
    /// </summary>
    private void ClosePanel()
    {
        ClosePanel("systempanel");
        SavePlayerPref();
    }

    /// <summary>
    /// Logs the selected string; OnEnable subscribes it to the popup's selection change.
    /// </summary>
    private void SS(string s)
    {
        IcLog.Log(s, null);
    }

    private void SetUpdateSelection()
    {
        SetUpdateSelection(null);
    }

    /// <summary>
    /// Shows the update panel when it is assigned.
    /// </summary>
    private void SetUpdateSelection(GameObject go)
    {
        if (m_updatePanel != null)
        {
            ShowCurrentPanel(m_updatePanel);
        }
        if (go != null)
        {
        }
    }

    private void SetPerformanceSelection(GameObject go)
    {


        if (m_performancePanel != null)
        {
            ShowCurrentPanel(m_performancePanel);
        }
    }

    private void SetLandSelection(GameObject go)
    {
        if (m_landPanel != null)
        {
            ShowCurrentPanel(m_landPanel);
        }
    }
    private void SetForumSelection(GameObject go) {
        if (m_forumPanel != null)
        {
            ShowCurrentPanel(m_forumPanel);
        }
    }
    private void SetGMSelection(GameObject go)
    {
        if (m_gmPanel != null)
        {
            ShowCurrentPanel(m_gmPanel);
        }

    }

    /// <summary>
    /// Deactivates every direct child of m_panels and does nothing when m_panels is unassigned.
    /// </summary>
    private void SetAllPanelClose()
    {
        if (m_panels == null)
        {
            return;
        }
        foreach (Transform t in m_panels)
        {
            t.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Siblings are hidden and the target shown only when the target is inactive, so clicking the
    /// current tab again changes nothing. The target is activated even if it is not a child of
    /// m_panels.
    /// </summary>
    private void ShowCurrentPanel(Transform t)
    {
        if (!t.gameObject.activeSelf)
        {
            SetAllPanelClose();
            t.gameObject.SetActive(true);
        }
    }

    private void SetCurrentShadow(GameObject go)
    {
    }

    void OnEnable()
    {
        SetOptionSelection();

        // m_performancePanel must be assigned by this point, because it is dereferenced before the
        // popup is null-checked.
        UIPopupList pupLst = m_performancePanel.GetComponentInChildren<UIPopupList>();

        if(pupLst == null)
        {
            return;
        }

        pupLst.onSelectionChange += SS;
    }

    void SetOptionSelection()
    {

        UIPopupList pupLst = m_performancePanel.GetComponentInChildren<UIPopupList>();

        if(pupLst == null)
        {
            return;
        }

        List<string> pupLstStrs = GetPopupList();

        if(pupLstStrs == null)
        {
            return;
        }

       int optionValue = IcSystemConfig.Quality;

        // Selects the item whose position equals IcSystemConfig.Quality. With items Low, Mid and
        // High and quality 2, the selection becomes High. A quality outside the list leaves the
        // selection unchanged.
        for(int iIndex = 0,count=pupLstStrs.Count; iIndex < count; iIndex++)
        {

            if(iIndex == optionValue)
            {
                pupLst.selection = pupLstStrs[iIndex];
            }
        }
    }

    /// <summary>
    /// Returns the popup's items list, or null when the performance panel has no popup.
    /// </summary>
    List<string> GetPopupList()
    {
        UIPopupList pupLst = m_performancePanel.GetComponentInChildren<UIPopupList>();

        if(pupLst == null)
        {
            return null;
        }

        List<string> result = new List<string>();
        result = pupLst.items;

        return result;
    }

    private void OnSelectionChange(string s)
    {
        List<string> pupLstStrs = GetPopupList();
        
        if (pupLstStrs == null)
        {
            return;
        }
  
        // Maps the selected text back to its position. If the text appears twice, the later
        // position wins; text not in the list leaves index unchanged.
        for (int iIndex = 0, count = pupLstStrs.Count; iIndex < count; iIndex++)
        {
            if (s == pupLstStrs[iIndex])
            {
                index = iIndex;
            }
        }
        
    }

    private void UpdatePerformanceOption()
    {
    }


    #region system sound setting code

    private float m_musicVolume
    {
        get;
        set;
    }

    private float m_effectVolume
    {
        get;
        set;
    }

    private int m_musicMute
    {
        get;
        set;
    }
    private int m_effectMute
    {
        get;
        set;
    }

    private void OnSliderChangeMusic(float val)
    {
        // Music output is a fifth of the slider value: slider 1.0 sets volume 0.2 and slider 0.5
        // sets 0.1. InitSoundData applies the inverse factor of 5.
        IcAudioSystem.Instance.SetVolume(eAudioType.Music, val * 0.2f);
        m_musicVolume = val;
    }
    private void OnSliderChangeEffect(float val)
    {
        // One slider drives both the effect and the UI sound channels with the same value.
        IcAudioSystem.Instance.SetVolume(eAudioType.SoundEffect, val);
        IcAudioSystem.Instance.SetVolume(eAudioType.SoundUI, val);
        m_effectVolume = val;

    }
    private void OnActivateMusic(bool mChecked)
    {
        IcAudioSystem.Instance.SetMute(eAudioType.Music, mChecked);
        // Mute flags are kept as 1 or 0 so they can be stored with PlayerPrefs.SetInt.
        m_musicMute = mChecked ? 1 : 0;
    }
    private void OnActivateEffect(bool mChecked)
    {
        IcAudioSystem.Instance.SetMute(eAudioType.SoundEffect, mChecked);
        IcAudioSystem.Instance.SetMute(eAudioType.SoundUI, mChecked);
        m_effectMute = mChecked ? 1 : 0;
    }

    public UISlider m_musicVolumeSlider;
    public UISlider m_effectVolumeSlider;
    public UICheckbox m_musicMuteChecked;
    public UICheckbox m_effectMuteChecked;

    /// <summary>
    /// Fills the widgets only when all four are assigned. A music volume of 0.2 reads back as
    /// slider 1.0. The effect slider and checkbox mirror the SoundUI channel, which the effect
    /// handlers keep equal to SoundEffect.
    /// </summary>
    private void InitSoundData()
    {
        if(m_musicVolumeSlider == null || m_effectVolumeSlider == null || m_musicMuteChecked == null || m_effectMuteChecked == null)
        {
            return;
        }

		m_musicVolumeSlider.sliderValue = IcAudioSystem.Instance.GetVolume(eAudioType.Music) * 5;
        m_effectVolumeSlider.sliderValue = IcAudioSystem.Instance.GetVolume(eAudioType.SoundUI);
        m_musicMuteChecked.isChecked = IcAudioSystem.Instance.GetMute(eAudioType.Music);
        m_effectMuteChecked.isChecked = IcAudioSystem.Instance.GetMute(eAudioType.SoundUI);
    }


    /// <summary>
    /// Writes the values last recorded by the handlers under four keys. If PlayerPrefs throws, it
    /// logs the error and returns false.
    /// </summary>
    private bool SavePlayerPref()
    {
        try
        {
            PlayerPrefs.SetFloat("musicVolume", m_musicVolume);
            PlayerPrefs.SetFloat("effectVolume", m_effectVolume);
            PlayerPrefs.SetInt("musicMute", m_musicMute);
            PlayerPrefs.SetInt("effectMute", m_effectMute);
        }
        catch (Exception)
        {
            IcLog.LogError("Failed to save player preference data.", null);
            return false;
        }
        return true;
    }

    #endregion

    #region Switch Login

    void ReturnToAccount()
    {
        // Returns to account selection only while the game is online; otherwise the call does
        // nothing.
        if (CGameWorld.IsGameOnline() == true)
        {
            CGameWorld.GetGameHandler().LoginSelectAgain();
        }
    }

    /// <summary>
    /// Unlike ReturnToAccount, this always asks the game handler to log in again, with no online
    /// check.
    /// </summary>
    void ReturnToLogin()
    {
        CGameWorld.GetGameHandler().LoginAgain();
    }
    #endregion

}
