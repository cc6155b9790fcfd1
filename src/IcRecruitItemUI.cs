/*
 * Shows one selectable role entry in a recruit list. InitData first clears the entry, then fills
 * the name, icon, flag sprite, horizontal icon and star row from an IcRoleInfo. It also records
 * whether the role can be recruited. That flag turns on the effect sprite and spins it each frame.
 * It also decides what a click does: send a recruit request, or hand the role to
 * IcCommonUIManager.OnCreatureSelected.
 */
using UnityEngine;

public class IcRecruitItemUI : MonoBehaviour {
	
	private const int MAX_STAR_NUM = 5;
	
	private const string ZHAN_STRING = "icon_005";
	private const string GONG_STRING = "icon_006";
	private const string FA_STRING = "icon_007";
	
	[SerializeField]
	private UILabel m_name;
	
	[SerializeField]
	private UISprite m_sprite;
	
	[SerializeField]
	private UISprite m_roleHorT;
	
	[SerializeField]
	private UISprite m_flag;
	
	[SerializeField]
	private UILabel m_xinSuo;
		
	[SerializeField]
	private UILabel m_fullXianSuo;
	
	[SerializeField]
	private UISlider m_slider;
	
	[SerializeField]
	private UISprite m_effect;
	
	[SerializeField]
	private UISprite[] m_stars = new UISprite[MAX_STAR_NUM];
	/// <summary>
	/// Horizontal distance between star centres, used by SetRoleStar.
	/// </summary>
	private int star_space = 14;
	
	private IcRoleInfo m_creature;
	[SerializeField]
	private UIAtlas m_normalAtlas;
	private UIAtlas m_grayAtlas;
	
	[SerializeField]
	private GameObject m_grayObj;
	
	private bool m_isCanRecruit = false;	
			
	public float m_speed = 5;
	
	/// <summary>
	/// Registers both sprites' atlases with the UI data manager. It does nothing unless both
	/// sprites are set.
	/// </summary>
	private void CacheAtlas()
	{
		if( m_sprite != null && m_flag != null )
		{
			CGameWorld.GetUIDataManager().SetAtlas( m_sprite.atlas );
			CGameWorld.GetUIDataManager().SetAtlas( m_flag.atlas );
		}
	}
	
	/// <summary>
	/// These setters ignore missing widgets, so a template without a given label or sprite still
	/// works.
	/// </summary>
	public string RoleName
	{
		set{
			if(null != m_name)
				m_name.text = value;
		}
	}
	public string RoleIcon
	{
		set{
			if(null != m_sprite)
				m_sprite.spriteName = value;
		}
	}
	
	private string RoleFlag
	{
		set{
			if(m_flag != null)
				m_flag.spriteName = value;
		}
	}

	private string RoleXinSUo
	{
		set{
			if(m_xinSuo != null)
				m_xinSuo.text = value;
		}
	}	
	private string RoleFullXianSuo
	{
		set{
			if(m_fullXianSuo != null)
				m_fullXianSuo.text = value;
		}
	}
	
	private float RoleSlider
	{
		set
		{
			if(m_slider != null)
				m_slider.sliderValue = value;
		}
	}
	
	private bool Effect
	{
		set
		{
			if(m_effect != null)
				m_effect.enabled = value;
		}
	}
	
	/// <summary>
	/// Inits the data.要设置灰化的图集的来源
	/// </summary>
	/// <param name='creature'>
	/// Creature.
	/// </param>
	public void InitData(IcRoleInfo creature,UIAtlas atlas)
	{
		CacheAtlas();
		
		// Clears the labels and the effect before this role's values are applied.
		InitOriginalData();
		
		m_grayAtlas = atlas;
		
		m_creature = creature;
		m_isCanRecruit = CGameWorld.GetRoleManager().IsCanRecruit(creature);
		Effect = m_isCanRecruit;
		
		RoleName = creature.GetName();
		
		RoleIcon = creature.IconSprite;
		
		// FLAG values 1, 2 and 3 map to the three icon sprites. Any other value gives an empty
		// sprite name.
		RoleFlag = GetFlagToString(creature.GetAttr((int)IPD.FLAG));

		string iconHorSprite = creature.IconHorSprite;
		if(m_roleHorT != null)
		{
			if(!string.IsNullOrEmpty(iconHorSprite))
			{
				m_roleHorT.spriteName = iconHorSprite;
				m_roleHorT.MakePixelPerfect();
				m_roleHorT.enabled = true;
			}else
			{
				m_roleHorT.enabled = false;
			}			
		}		
		
		SetRoleStar();
		
		UpdateUI();
		
	}
	
	/// <summary>
	/// Gets the type of the flag to string.
	/// </summary>
	/// <returns>
	/// The flag to string.
	/// </returns>
	/// <param name='index'>
	/// Index.
	/// </param>
	private string GetFlagToString(int index)
	{
		string spritename = string.Empty;
		switch(index)
		{
		case 1:
			spritename = ZHAN_STRING;
			break;
		case 2:
			spritename = GONG_STRING;
			break;
		case 3:
			spritename = FA_STRING;
			break;
		default:
			break;
		}
		return spritename;
	}
	
	private void SetRoleStar()
	{
		// Shows POWER + 1 stars centred on x = 0. With an odd count the middle star sits at 0;
		// with an even count the stars straddle 0 by half a step. For example, 3 stars sit at -14,
		// 0 and 14, and 2 stars at -7 and 7. Stars past the count are hidden, at most five can
		// show, and a null slot ends the loop.
		int starNum = m_creature.GetAttr((int)IPD.POWER) + 1;//得到具体这个艺人有几颗星
		
		for(int i = 0; i < MAX_STAR_NUM; i++)
		{
			if(m_stars[i] == null)
			{
				break;
			}
			if(i >= starNum)
			{
				m_stars[i].enabled = false;
			}
			else
			{
				m_stars[i].enabled = true;
				if(starNum % 2 != 0) 
				{
					int mid = starNum / 2;
					m_stars[i].cachedTransform.localPosition = new Vector3((i - mid) * star_space, 0, 0);
				}
				else
				{
					
					int mid = starNum / 2;
					m_stars[i].cachedTransform.localPosition = new Vector3((i - mid + 0.5f) * star_space, 0, 0);
				}			
			}
		}
		
	}
	
	private void InitOriginalData()
	{
		CGameWorld.GetUIDataManager().SetSpritesAtlas(	m_grayObj,false);
		RoleXinSUo = string.Empty;
		RoleFullXianSuo = string.Empty;
		Effect = false;
	}
	
	private void UpdateUI()
	{
		
	}
	
	/// <summary>
	/// Points every active UISprite under go at atlas. It does nothing if either argument is null.
	/// </summary>
	private void SetSpritesAtlas( GameObject go ,UIAtlas atlas)
	{
		
		if( go != null && atlas != null )
		{
			UISprite[] uissprites = go.GetComponentsInChildren<UISprite>();
			if( uissprites != null && uissprites.Length > 0)
			{
				for (int i = 0, imax = uissprites.Length; i < imax; ++i)
				{
					UISprite uisprite = uissprites[i];
					uisprite.atlas = atlas;
				}
			}			
		}		
	}
	
	/// <summary>
	/// NGUI's click message. A recruitable role sends the recruit request only while the game is
	/// online; offline, the click does nothing. Any other role goes to OnCreatureSelected if a
	/// handler is set.
	/// </summary>
	private void OnClick()
	{
		if( m_isCanRecruit && m_creature != null)
		{
			if( CGameWorld.IsGameOnline() )
			{
				CGameWorld.GetRoleManager().SendAddServant( ( short )m_creature.GetTypeId() );
			}

		}else if( IcCommonUIManager.Instance.OnCreatureSelected != null ){
			IcCommonUIManager.Instance.OnCreatureSelected(this.gameObject, m_creature );
		}
	}
	
	/// <summary>
	/// Selects the role without the recruit branch, whatever m_isCanRecruit holds.
	/// </summary>
	public void OnFirstClick()
	{
		if( IcCommonUIManager.Instance.OnCreatureSelected != null ){
			IcCommonUIManager.Instance.OnCreatureSelected(this.gameObject, m_creature );
		}
	}
	
	void Update()
	{	
		// Rotates the effect about its local back axis by m_speed degrees each frame, so its speed
		// follows the frame rate.
		if(m_isCanRecruit && m_effect != null)
		{ 
		   m_effect.cachedTransform.Rotate( Vector3.back * m_speed, Space.Self );
		}
	}
}
