/*
 * Clones a slot under this object, binds it to the role with input off, sets the slider to the
 * health percentage clamped to 0..1 (45 gives 0.45), and shows the dead marker below 1 percent.
 */
using UnityEngine;

public class IcActivityYuanZhengRole : MonoBehaviour
{
	[SerializeField]
	private UISprite m_isDead;
	[SerializeField]
	private UISlider m_slider;
	
	
	private float Slider
	{		
		set
		{
			m_slider.sliderValue = value;	
		}
	}

	public void UpdateInfo(GameObject templateSlot,IcRole role )
	{
		GameObject obj = CUtil.AddChild(this.gameObject,templateSlot);	
		if( null != obj )
		{
			IcSlot slot = obj.GetComponent<IcSlot>();
			slot.ServedObj = role;
			slot.IsEnable = false;
		}

		if( m_slider != null)
		{
			Slider = Mathf.Clamp01(role.m_iYzHpPercentage/100.0f);
		}

		m_isDead.enabled = (role.m_iYzHpPercentage < 1);
	}
}
