/*
 * Acts as a slot button for one helper position. UpdateInfo resets it to the empty look and
 * records the position index; given a role, it switches to the filled look with the role's icon
 * and, if one exists, its horizontal icon. A click, when clicks are allowed, raises the shared
 * OnServantSelected event with the stored index and role, then lets the new-guide UI advance.
 */
using UnityEngine;

public class IcZhenChange : MonoBehaviour 
{
	[SerializeField]
	private GameObject m_have;
	[SerializeField]
	private GameObject m_nohave;
	[SerializeField]
	private UISprite   m_icon;
	[SerializeField]
	private UISprite   m_iconHor;

	
	private IcRole m_pNowRole = null;
	private int m_iIndex = -1;

	public void UpdateInfo (IcRole pRole ,int iIndex = -1)
	{
		Clear ();

		m_iIndex = iIndex;

		if (null == pRole)
		{
			return ;
		}

		m_pNowRole = pRole;
		m_have.SetActive (true);
		m_nohave.SetActive (false);
		m_icon.spriteName = pRole.IconSprite;
		
		string iconHor = m_pNowRole.IconHorSprite; 
		if (null != m_iconHor && !string.IsNullOrEmpty(iconHor))
		{
			m_iconHor.spriteName = iconHor;
			m_iconHor.MakePixelPerfect();
			m_iconHor.enabled = true;
		}
	}
	
	private void Clear ()
	{
		m_pNowRole = null;
		m_nohave.SetActive (true);
		m_have.SetActive (false);
		m_iconHor.enabled = false;
	}

	void OnClick()
	{
		if (false == CGameWorld.CanClick)
		{
			return;
		}

		if (null != IcCommonUIManager.Instance.OnServantSelected)
		{
			IcCommonUIManager.Instance.OnServantSelected (m_iIndex, m_pNowRole);
		}

		if (null != IcNewGuideManagerUI.Instance)
		{
			IcNewGuideManagerUI.Instance.HandleGuild ();
		}
	}
}
