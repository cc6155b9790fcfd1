/*
 * Shows the log panel when the flag is false and hides it when true, and passes another flag
 * straight to the UI manager's ShowUI when that manager exists.
 */
using UnityEngine;

public class IcRegisterLogManage : MonoBehaviour
{
	public UnityEngine.GameObject m_logPanel;

	private void OnActivate(bool mCheck)
	{
		if (m_logPanel == null)
		{
			return;
		}

		if(!mCheck)
		{
			NGUITools.SetActive(m_logPanel, true);
		}
		else
		{
			NGUITools.SetActive(m_logPanel, false);
		}

	}

	private void OnActivateUI(bool mCheck)
	{
		if(CGameWorld.GetUIManager() != null)
		{
			CGameWorld.GetUIManager().ShowUI(mCheck);
		}
	}
}
