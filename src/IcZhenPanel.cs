/*
 * Shows a formation panel with up to three helper models, two change buttons and the main role's
 * total combat power. Start wires the close button, fills everything, then registers the panel
 * with IcCommonUIManager and subscribes OnSelectServant to OnServantSelected; OnDestroy undoes
 * both. Button i covers helper position i + 1 and model view i covers position i, so position 0
 * has a view but no button. A button click opens m_selectServant for its position, and
 * UpdateServant refreshes one position and hides the selector once a role is present.
 */
using System;
using UnityEngine;


public class IcZhenPanel : MonoBehaviour 
{
	private const int MAX_BUTTON_NUM = 2;

	[SerializeField]
	private UILabel              m_zhanli = null;

	[SerializeField]
	private GameObject	         m_close = null;

	[SerializeField]
	private IcServantSelect      m_selectServant;

	[SerializeField]
	private GameObject			 m_fuJiangJiaCheng;

	[SerializeField]
	private IcZhenServant[]      m_servants = new IcZhenServant[3];
	[SerializeField]
	private IcZhenChange[]       m_buttons = new IcZhenChange[MAX_BUTTON_NUM];



	void Start()
	{
		UIEventListener.Get(m_close).onClick = OnClose;

		UpdateInfo();
		
		IcCommonUIManager.Instance.ZhenPanelManage = this;
		IcCommonUIManager.Instance.OnServantSelected += OnSelectServant;

		// With the assistant option on, the bonus button is wired and shown unless a world map
		// window exists; otherwise it is hidden.
		if(IcSystemConfig.showAssistant)
	       {
	       	 if (null != m_fuJiangJiaCheng)
	       	 {
	           	UIEventListener.Get(m_fuJiangJiaCheng).onClick = TriggerFuJiangJiaCheng;
	       	 }
	       	
	         if (null != m_fuJiangJiaCheng)
	         {
	             if (CGameWorld.GetUIManager().IsHasWindow("worldmapui"))
	             {
	                 m_fuJiangJiaCheng.SetActive(false);
	             }
	             else
	             {
	                 m_fuJiangJiaCheng.SetActive(true);
	             }
	         }
	       }
		   else
		   {
		   	if (null != m_fuJiangJiaCheng)
		   	{
		   		NGUITools.SetActive (m_fuJiangJiaCheng, false);
		   	}
		   }
	}

	
	/// <summary>
	/// Clearing the reference and unsubscribing keeps the manager from calling into a destroyed
	/// panel.
	/// </summary>
	void OnDestroy()
	{
		IcCommonUIManager.Instance.ZhenPanelManage = null;
		IcCommonUIManager.Instance.OnServantSelected -= OnSelectServant;
	}
	
	/// <summary>
	/// Reopens the world map with refreshed info if one is registered, otherwise the window for the
	/// current map type, then lets the guide advance.
	/// </summary>
	void OnClose(GameObject go)
	{
		IcCommonUIManager.Instance.DeleteWindow("zhenpanel");

		if(null != IcCommonUIManager.Instance.WorldMapUIManage)
		{
			IcCommonUIManager.Instance.WorldMapUIManage.UpdateMapInfoUI();
			IcCommonUIManager.Instance.SetWindow("worldmapui", true);
		}
		else
		{
			IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
		}
		
		if(null != IcNewGuideManagerUI.Instance)
		{
			IcNewGuideManagerUI.Instance.HandleGuild();
		}
	}
	
	/// <summary>
	/// Clear leaves every button index at -1, so the second loop sets indexes 1 and 2 again even
	/// when a position has no role, keeping the empty buttons clickable for their position.
	/// </summary>
	void UpdateInfo()
	{
		Clear();
		
		IcRole pRole = null;
		IcPlayer pMainPlayer = CGameWorld.MainRole();
		
		for (int i=0; i < 3; ++i)
		{
			pRole = pMainPlayer.GetZhenServant(i);
			if (null != m_servants[i] && null != pRole)
			{
				m_servants[i].gameObject.SetActive (true);
				m_servants[i].UpdateInfo(pRole, false);
			}
		}
		
		for (int i=0; i < MAX_BUTTON_NUM; ++i)
		{
			pRole = pMainPlayer.GetZhenServant(i + 1);
			if (null != m_buttons[i])
			{
				m_buttons[i].UpdateInfo(pRole, i + 1);
			}
		}
		
		UpdateZhanLi();
	}
	
	/// <summary>
	/// Accepts only positions 1 and 2, the ones that have buttons; for example, iIndex 2 updates
	/// m_servants[2] and m_buttons[1].
	/// </summary>
	public void UpdateServant(int iIndex)
	{
		if (iIndex < 1 || iIndex >= 3)
		{
			return ;
		}
		
		IcRole pRole = CGameWorld.MainRole().GetZhenServant(iIndex);
		if (null == pRole)
		{
			m_servants[iIndex].gameObject.SetActive (false);
			m_buttons[iIndex - 1].UpdateInfo(null, iIndex);
		}
		else
		{
			// A role is now present, so the selector opened by OnSelectServant is hidden.
			m_selectServant.gameObject.SetActive (false);

			m_servants[iIndex].gameObject.SetActive (true);
			m_servants[iIndex].UpdateInfo(pRole, false);
			
			m_buttons[iIndex - 1].UpdateInfo(pRole, iIndex);


			// The role's dialog audio plays unless its id is the string "0".
			string tempID = pRole.GetDialogAudio ();
			if (tempID != "0")
			{
				IcCommonUIManager.Instance.PlaySound (tempID);
			}
		}
		
		UpdateZhanLi();
	}
	
	void UpdateZhanLi()
	{
		m_zhanli.text = CGameWorld.MainRole().GetAllZhanLi ().ToString ();			
	}
	
	void Clear()
	{
		m_zhanli.text = string.Empty;
		
		for (int i=0; i < 3; ++i)
		{
			if (null != m_servants[i])
			{					
				m_servants[i].gameObject.SetActive (false);
			}
		}
		
		for (int i=0; i < MAX_BUTTON_NUM; ++i)
		{
			if (null != m_buttons[i])
			{
				m_buttons[i].UpdateInfo(null);
			}
		}

		m_selectServant.gameObject.SetActive (false);
	}
	
	/// <summary>
	/// Puts the selector in Type_Zhen mode for the clicked position and shows it.
	/// </summary>
	void OnSelectServant(int iIndex, IcRole pRole)
	{
		m_selectServant.SelectType = EServantSelectType.Type_Zhen;
		m_selectServant.Index = iIndex;

		m_selectServant.gameObject.SetActive (true);
	}

    private void TriggerFuJiangJiaCheng(GameObject go)
    {
        IcCommonUIManager.Instance.ShowWindow("assistantUpPanel", EWindowOpenType.EWT_None);
    }
}
