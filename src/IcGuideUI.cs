/*
 * Marks a UI element as the target of one guide step. At Start it caches the common UI manager's
 * transform, then registers itself with IcNewGuideManagerUI only when its step equals the guide
 * manager's current step. The guide UI can then read its position relative to that transform and
 * its collider's size and center.
 */
using UnityEngine;

public class IcGuideUI : MonoBehaviour {

	[SerializeField] private BoxCollider m_guideCollider;	//引导区域
	private Transform m_centerTransform;
	private Vector3 m_centerV3;

	[SerializeField]
	private EGuideStep m_guideStep = EGuideStep.EGS_NONE;

	void Start() {
		// GetWorldPos depends on this cached transform, so it returns nothing usable before Start
		// has run.
		m_centerTransform = IcCommonUIManager.Instance.transform;
		m_centerV3 = m_centerTransform.position;
		SetGuild ();
	}

	void SetGuild(){
		// EGS_NONE means no step is assigned, so the element never registers.
		if (m_guideStep == EGuideStep.EGS_NONE) {
			return;
		}
		EGuideStep EGS_CurGuideStep = CGameWorld.GetGuideManager ().GuideStep;
		if (EGS_CurGuideStep == m_guideStep) {
			if (IcNewGuideManagerUI.Instance != null) {
				IcNewGuideManagerUI.Instance.ShowGuide(this);
			}
		} 
	}

	/// <summary>
	/// 获取相对中心节点的局部坐标
	/// </summary>
	/// <returns></returns>
	public Vector3 GetWorldPos(){
		// Gives this object's position in the center transform's local space, not in world space.
		return m_centerTransform.InverseTransformPoint (transform.position);
	}

	/// <summary>
	/// 引导步骤
	/// </summary>
	public int GetGuideSetp{
		get{ return (int)m_guideStep; }
	}

	public Vector3 GetGuildCollider{
		get{
			// Without a collider, both size and center fall back to zero.
			if (m_guideCollider != null) {
				return m_guideCollider.size;
			}
			return Vector3.zero;
		}
	}

	public Vector3 GetGuildCenter{
		get{
			if (m_guideCollider != null) {
				return m_guideCollider.center;
			}
			return Vector3.zero;
		}
	}
}
