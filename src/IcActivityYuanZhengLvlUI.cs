/*
 * Renders one level node. SetInfo compares the node's zero-based index with the highest reachable
 * index, then sets the collider, the lock and unlock objects, the background sprite, the level
 * text and the effect to match. Nodes past maxIndex are locked and cannot be clicked, and only the
 * node equal to maxIndex shows the effect.
 */
using UnityEngine;

public class IcActivityYuanZhengLvlUI : MonoBehaviour
{
	private const string UNLOCK_LVL_NAME = "bg_008";
	private const string UNLOCK_LVL_BOSS_NAME = "bg_009";
	private const string LOCK_LVL_NAME = "bg_010";
	
	private BoxCollider m_collider;
	
	[SerializeField]
	private UISprite m_icon;
	[SerializeField]
	private UILabel m_lvlText;
	[SerializeField]
	private UILabel m_lvlNum;
	[SerializeField]
	private GameObject m_lock;
	[SerializeField]
	private GameObject m_unLock;
	[SerializeField]
	private UISprite m_effect;
	
	
	void Awake()
	{
		m_collider = this.GetComponent<BoxCollider>();
	} 

	private bool ColliderEnable
	{		
		set
		{
			if( m_collider != null )
			{
				m_collider.enabled = value;
			}
		}
	}

	private string Icon
	{		
		set
		{				
			if( m_icon != null )
			{	
				m_icon.spriteName = value;
			}					
		}
	}

	private string LvlText
	{
		set
		{
			if( m_lvlText != null )
			{
				m_lvlText.text = value;
			}
		}
	}

	private string LvlNum
	{
		set
		{
			if( m_lvlNum != null )
			{
				m_lvlNum.text = value;
			}
		}
	}

	private bool LockEnable
	{
		set
		{
			if( m_lock != null )
			{
				m_lock.SetActive(value);
			}
		}
	}

	private bool UnLockEnable
	{
		set
		{
			if( m_unLock != null )
			{
				m_unLock.SetActive(value);
			}
		}
	}

	private bool EffectEnable
	{
		set
		{
			if( m_effect != null )
			{
				m_effect.enabled = value;
			}
		}
	}

   
	public void SetInfo(int currentIndex,int maxIndex)
	{

		if( currentIndex > maxIndex )
		{
			ColliderEnable = false;
			UnLockEnable = false;
			LockEnable = true;
			Icon = LOCK_LVL_NAME;
			// Locked nodes show the one-based number, so currentIndex 7 displays 8.
			LvlNum = (currentIndex + 1).ToString();
		}
		else
		{
			ColliderEnable = true;
			UnLockEnable = true;
			LockEnable = false;
			// Every fifth level by one-based number gets the boss sprite: currentIndex 4 gives 5 %
			// 5 == 0 and uses it, while currentIndex 5 gives 6 and uses the normal sprite.
			if( (currentIndex + 1) % 5 == 0)
			{
				Icon = UNLOCK_LVL_BOSS_NAME;
			}
			else
			{
				Icon = UNLOCK_LVL_NAME;
			}
			LvlText = string.Format( Language.Get("TextLvlText"), currentIndex + 1);
		}

		if( currentIndex == maxIndex )
		{
			ColliderEnable = true;
			UnLockEnable = true;
			LockEnable = false;
		} 

		EffectEnable = (currentIndex == maxIndex);
	}
	
}
