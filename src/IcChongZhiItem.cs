/*
 * Fills one recharge list entry from a stVipChargeData record and turns a click on its charge
 * button into a purchase request. UpdateInfo sets the icon, gift text and base-diamond text,
 * stores the record in m_pCharge, then picks a layout: type 9 gets the month-package layout, type
 * 5 the growth-plan layout, and any other type shows m_format1. SetChargeRMB draws the price with
 * one sprite per character. OnClickCharge reads m_pCharge, so UpdateInfo must run before a click
 * is handled.
 */
using UnityEngine;

public class IcChongZhiItem : MonoBehaviour {
	
	[SerializeField] private UISprite 				m_title;
	[SerializeField] private UISprite[]				m_chargeRMB0;
	[SerializeField] private UISprite[]				m_chargeRMB1;
	[SerializeField] private UILabel				m_getDiamond;
	[SerializeField] private UILabel				m_awardDiamond;
	[SerializeField] private UILabel				m_tip;
	[SerializeField] private UISprite				m_icon;
	[SerializeField] private UISprite				m_give;
	[SerializeField] private GameObject				m_format0;
	[SerializeField] private GameObject				m_format1;
	[SerializeField] private UISprite				m_rmb0;
	[SerializeField] private UISprite				m_rmb1;
	[SerializeField] private UISprite				m_diamondR;
	
	[SerializeField] private GameObject				m_chargeButtonGo;
	[SerializeField] private UIButton				m_chargeButton;
	
	private stVipChargeData m_pCharge;
	
	private stVipChargeData m_VipChargeData;

	[SerializeField] private GameObject				m_GrowPlanButton;
	
	private void	Awake()
	{
		if( m_chargeButtonGo != null )
			UIEventListener.Get(m_chargeButtonGo).onClick = this.OnClickCharge;
	}

	/// <summary>
	/// Sets the growth plan as the goto target before resetting the window for the current map type
	/// and showing the opActivity window.
	/// </summary>
	void OpenGrowPlan(GameObject go)
	{
		IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_GrowPlan;

		IcCommonUIManager.Instance.SetWindow (IcCommonUIManager.Instance.GetMapType (),false);

		IcCommonUIManager.Instance.ShowWindow ("opActivity", EWindowOpenType.EWT_None, false);
	}
	
	void	OnClickCharge( GameObject go )
	{
		// A 15.99 price with player variable 8 at one or more only shows a message and does not
		// pay.
		int grownthPlan = CGameWorld.MainRole().GetPlayerVar( 8 );
		if(m_pCharge.m_iPrice == 15.99f &&  grownthPlan >=1)
		{
			//提示消息
			IcMessageQueue.PushMessage(Language.Get("HaveBoughtGrowthPlans"));
		}
		else if (m_pCharge.m_iPrice == 9.99f && CGameWorld.MainRole ().IsVIPMonth ()) {
			// With a 9.99 price and an active VIP month, SurplusMonthDays is called instead of
			// paying.
			CGameWorld.MainRole().SurplusMonthDays();
		}
		else{
			// Any other case pays through the SDK with the price and server id, then logs a
			// checkout event carrying the price as text.
			CGameWorld.GetSDKManager().doPay( m_pCharge.m_iPrice,CGameWorld.GetApp().ServerId);
			CGameWorld.GetSDKManager().FBEventInfo("Initiated_Checkout",m_pCharge.m_iPrice.ToString());
		}
	}
	
	/// <summary>
	/// Each character of the price goes to one sprite in order, and sprites past the string length
	/// are hidden; 4.99 becomes num_4, num_dian, num_9, num_9, and characters beyond the array
	/// length are dropped.
	/// </summary>
	void SetChargeRMB( float rmb,bool format0 = false )
	{
		UISprite[] chargeRMB = format0 ? m_chargeRMB0 : m_chargeRMB1;
		UISprite rmbSpr = format0 ? m_rmb0 : m_rmb1;
		
		if( chargeRMB == null )
			return;
		
		// Invariant culture keeps the decimal separator a dot, so the dot check below matches.
		string str = rmb.ToString(System.Globalization.CultureInfo.InvariantCulture);
		
		int len = str.Length;
		for( int i = 0; i < len && i < chargeRMB.Length ; i++ )
		{
			string chr = str[i].ToString();
			
			//Dot
			if( chr.Equals( "." ) )
			{
				chr = "dian";
				chargeRMB[i].transform.localPosition = new Vector3(
					chargeRMB[i].transform.localPosition.x,-6);
				chargeRMB[i].transform.localScale = new Vector3(8,8,1);
			}
			
			chargeRMB[i].spriteName = string.Format("num_{0}",chr);
			// Every call shifts each used sprite 12 units right of where it already is, so calling
			// again moves them further.
			chargeRMB[i].transform.localPosition = new Vector3(
				chargeRMB[i].transform.localPosition.x + 12,	chargeRMB[i].transform.localPosition.y
				,0);
		}
		
		for( int i = len; i < chargeRMB.Length; i++ )
		{
			chargeRMB[i].enabled = false;
		}
		
		// The currency sprite sits 25 units left of the first character.
		if( rmbSpr != null && chargeRMB != null && chargeRMB[0] != null )
		{
			Vector3 tmp = chargeRMB[0].cachedTransform.localPosition;
			tmp.x +=  -25;
			rmbSpr.cachedTransform.localPosition = tmp;
		}
	}
	
	void UpdateMonthPackage(stVipChargeData  pInfo)
	{
		if( m_diamondR != null )
			m_diamondR.enabled =false;
		if( m_getDiamond != null )
			m_getDiamond.enabled = false;
		
		if( m_format0 != null )
			m_format0.SetActive(true);
		
		if( m_format1 != null )
			m_format1.SetActive(false);
		
		
		if( m_title != null )
		{
			m_title.spriteName = "monthPackage";
		}

		SetChargeRMB( pInfo.m_iPrice,true );
		if( m_tip != null )
			m_tip.text = Language.Get("MonthPackageTip");
	}
	void UpdateGrownthPlan(stVipChargeData  pInfo)
	{
		if( m_format0 != null )
			m_format0.SetActive(true);
		
		if( m_format1 != null )
			m_format1.SetActive(false);	
		
		SetChargeRMB( pInfo.m_iPrice,true );
		if(m_GrowPlanButton != null)
		{
			// Makes the growth plan object clickable and routes its clicks to OpenGrowPlan.
			m_GrowPlanButton.AddComponent<UIButton>();
			UIEventListener.Get(m_GrowPlanButton).onClick = this.OpenGrowPlan;
		}
		if( m_tip != null )
			m_tip.text = Language.Get("GrowthPlanTip");
	}

	public void UpdateInfo( stVipChargeData  pInfo )
	{
		if( pInfo == null )
			return;
		
		if( m_icon != null )
		{
			// Icon sprite index is the product id minus one: id 3 gives diamond_2.
			m_icon.spriteName = System.String.Format("diamond_{0}",pInfo.m_iPId-1);
		}
		
		bool bFirstCharge = CGameWorld.MainRole().IsFirstCharge(pInfo.m_iPId);
		if(m_give != null)
		{
			// On a first charge the gift is m_iFirst minus m_iBase, otherwise m_iDiamond minus
			// m_iBase; first 120 and base 100 show 20 with the award sprite.
			int giftDiamond = bFirstCharge ? pInfo.m_iFirst - pInfo.m_iBase : 
				pInfo.m_iDiamond - pInfo.m_iBase;
			
			if( giftDiamond > 0 )
			{
				m_give.spriteName = bFirstCharge ? "award":"song";
				m_give.MakePixelPerfect();
				
				if( m_awardDiamond != null )
				{
					m_awardDiamond.text = System.String.Format(Language.Get("FormatDiamond"),giftDiamond);
				}
			}
			else
			{
				m_give.enabled = false;
				if( m_awardDiamond != null )
					m_awardDiamond.enabled = false;
			}
			// This overrides the visibility set above: types 9 and 5 always hide the gift, other
			// types show it only on a first charge.
			if (pInfo.m_iType == 9  || pInfo.m_iType == 5)
			{
				m_give.enabled = false;
				if( m_awardDiamond != null )
					m_awardDiamond.enabled = false;
			}
			else
			{
				m_give.enabled = bFirstCharge;
				if( m_awardDiamond != null )
					m_awardDiamond.enabled = bFirstCharge;
			}
		}
		
		if( m_getDiamond != null )
		{
			m_getDiamond.text = string.Format(Language.Get("FormatGet"), 
			                                  pInfo.m_iBase);
		}
		
		// Stored before the layout branches return, so OnClickCharge sees the record for every
		// type.
		m_pCharge = pInfo;
		
		if(pInfo.m_iType == 9)
		{
			UpdateMonthPackage(pInfo);
			return;
		}
		
		if (pInfo.m_iType == 5)
		{
			UpdateGrownthPlan(pInfo);
			return;
		}
			
		
		if( m_format0 != null )
			m_format0.SetActive(false);
		
		if( m_format1 != null )
			m_format1.SetActive(true);
		
		
		SetChargeRMB( pInfo.m_iPrice,false );
		
		// A 0.99 price deactivates the gift objects entirely.
		if(pInfo.m_iPrice == 0.99f)
		{
			NGUITools.SetActive(m_awardDiamond.gameObject,false);
			NGUITools.SetActive(m_give.gameObject,false);
		}
	}
}
