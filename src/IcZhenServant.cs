/*
 * Shows one helper's name and level, a star row and a freshly rebuilt model. UpdateInfo first
 * blanks the name and disables all five stars, so a null role leaves the entry empty.
 */
using UnityEngine;

public class IcZhenServant : MonoBehaviour 
{
	[SerializeField]
	private UILabel       m_name;
	[SerializeField]
	private IcModelView   m_modeView;
	[SerializeField]
	private GameObject    m_starObj;
	[SerializeField]
	private UISprite[]    m_stars = new UISprite[5] ;


	public void UpdateInfo (IcRole pRole,bool bFightRole = false)
	{
		Clear ();
		if (null == pRole)
		{
			return ;
		}
		
		m_name.text = string.Format ("{0}\nLv.{1}",pRole.GetName (),pRole.GetAttr ((int)IPD.LEVEL));	
		
		m_starObj.SetActive (true);
		// Stars 0 through iStar are enabled, so the lit count is iStar + 1, capped at 5. The row
		// shifts left 15.5 per step; for example, a POWER of 2 lights three stars at x = -31.
		int iStar = pRole.GetAttr ((int)IPD.POWER);
		for (int i = 0 ; i < 5; i++)
		{
			if (i <= iStar)
			{
				m_stars[i].enabled = true;
			}
		}
		m_starObj.transform.localPosition = new Vector3 (-1 * iStar * 15.5f, -100f, 0);
		SetRoleModeView(pRole,bFightRole);
	}
	
	private void SetRoleModeView(IcRole pRole,bool bFightRole)
	{
		if (null != m_modeView && null != pRole)
		{				
			// Rebuilds the display model in fight mode when asked, or when the role is the current
			// fight role.
			pRole.DestroyShow();
			pRole.CreateShow(bFightRole || pRole == CGameWorld.FightRole());				
			m_modeView.role = pRole;
			m_modeView.RefreshView ();
		}
	}
	
	public void HileStar()
	{
		m_starObj.SetActive (false);
	}
	
	private void Clear ()
	{
		m_name.text = string.Empty;
		for (int i = 0 ; i < 5; i++)
		{
			m_stars[i].enabled = false;
		}
	}
}
