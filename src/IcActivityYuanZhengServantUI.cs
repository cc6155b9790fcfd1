/*
 * Displays one hero entry, either in the candidate list or in a lineup slot, and reports its
 * clicks to the selection panel. UpdateInfo first resets the widget through Clear, then fills the
 * name, ZhanLi, level, icon and health bar from the role. With m_bIsUp true, a click passes the
 * role to IcCommonUIManager.Instance.OnObj to be added to the lineup. With it false, a click hides
 * the hero data and asks m_yuanZhengSelectUI to empty slot m_chuZhanIndex.
 */
using UnityEngine;

public class IcActivityYuanZhengServantUI : MonoBehaviour
{
    private BoxCollider m_collider;
    [SerializeField]
    private GameObject m_slot;
    [SerializeField]
    private GameObject m_templateSlot;
    [SerializeField]
    private UILabel m_name;
    [SerializeField]
    private UILabel m_fight;
    [SerializeField]
    private UILabel m_level;
    [SerializeField]
    private UISlider m_slider;
    [SerializeField]
    private UISprite m_icon;
    [SerializeField]
    private GameObject m_isFightedObj;
    
    /// <summary>
    /// Role shown by this entry. It is null after Clear, and then a click with m_bIsUp false only
    /// shows a prompt.
    /// </summary>
    private IcRole m_pCre;
    /// <summary>
    /// Set from the role's IsYuanZheng in YuanZheng mode when bIsUp is true; clicks are ignored
    /// while it is true.
    /// </summary>
    private bool m_isFighted;
    [SerializeField]
    private GameObject m_fightHeroData;
    [SerializeField]
    private GameObject m_fightHeroNoData;
    [SerializeField]
    private GameObject m_hasChuZhan;
    [SerializeField]
    private IcActivityYuanZhengSelectUI m_yuanZhengSelectUI;

    private int m_index;
    private int m_chuZhanIndex;

    /// <summary>
    /// Chooses between the add and remove click paths; it stays true until UpdateInfo sets it.
    /// </summary>
    private bool m_bIsUp = true;
    private bool m_bIsYuanZheng = true;

    void Awake()
    {
        m_collider = this.GetComponent<BoxCollider>();
        // Clearing here hides whatever the prefab shows until UpdateInfo supplies a role.
        Clear();
    }

    private bool ColliderEnable
    {
        set
        {
            if (m_collider != null)
            {
                m_collider.enabled = value;
            }
        }
    }

    private string Name
    {
        set
        {
            if (m_name != null)
            {
                m_name.text = value;
            }
        }
    }

    private string Fight
    {
        set
        {
            if (m_fight != null)
            {
                m_fight.text = value;
            }
        }
    }

    private string Lvl
    {
        set
        {
            if (m_level != null)
            {
                m_level.text = value;
            }
        }
    }

    private float Slider
    {
        set
        {
            if (m_slider != null)
            {
                m_slider.sliderValue = value;
            }
        }
    }

    private string Icon
    {
        set
        {
            if (null != m_icon)
            {
                // A null or empty sprite name hides the sprite instead of showing a blank one;
                // Clear relies on this.
                m_icon.enabled = !string.IsNullOrEmpty(value);

                m_icon.spriteName = value;
            }
        }
    }

    private void Clear()
    {
        m_pCre = null;
        m_isFighted = false;
        Name = null;
        Fight = null;
        Lvl = null;
        Slider = 0.0f;
        Icon = string.Empty;        
        HasChuZhanEnable = false;
        ColliderEnable = true;

        if (null != m_isFightedObj)
        {
            m_isFightedObj.SetActive(false);
        }
    }

    public void UpdateInfo(IcRole pCre, bool bIsUp, int iListIndex, bool bIsYuanZheng = true)
    {
        Clear();

        m_bIsUp = bIsUp;

        if (null == pCre)
        {
            // A null role shows the no-data placeholder only when bIsUp is false; with bIsUp true
            // the entry just stays cleared.
            if (!bIsUp)
            {
                if (m_fightHeroData != null)
                {
                    m_fightHeroData.SetActive(false);
                }

                if (m_fightHeroNoData != null)
                {
                    m_fightHeroNoData.SetActive(true);
                }
            }
            return;
        }

        m_pCre = pCre;
        // Kept so a later click can tell the selection panel which lineup slot to empty.
        m_chuZhanIndex = iListIndex;

        if (bIsUp)      //上方出战列表
        {
            if (null != m_slot && null != m_templateSlot)
            {
                // Existing children are removed so repeated UpdateInfo calls keep a single slot
                // object.
                CUtil.DeleteAllChildren(m_slot);
                GameObject go = CUtil.AddChild(m_slot, m_templateSlot);
                IcSlot slot = go.GetComponent<IcSlot>();
                if (null != slot)
                {
                    slot.ServedObj = pCre;
                    slot.IsEnable = false;
                }
            }

            if (bIsYuanZheng)
            {
                m_isFighted = pCre.IsYuanZheng;
                // Roles already marked IsYuanZheng show the marker and block clicks.
                m_isFightedObj.SetActive(m_isFighted);
            }
        }
        else            //下方武将列表
        {
            // pCre is non-null at this point, so the hero data is shown and the placeholder
            // hidden.
            bool isHaveValue = (null == pCre) ? false : true;
            if (m_fightHeroData != null)
            {
                m_fightHeroData.SetActive(isHaveValue);
            }

            if (m_fightHeroNoData != null)
            {
                m_fightHeroNoData.SetActive(!isHaveValue);
            }
        }

        Name = pCre.GetName();
        Fight = pCre.GetZhanLi().ToString();
        Lvl = string.Format("Lv{0}", pCre.GetAttr((int)IPD.LEVEL));
        Icon = pCre.IconSprite;

        if (m_slider != null)
        {
            // Health drives the bar only in YuanZheng mode, where 80 percent gives 0.8; other
            // modes show a full bar.
            if (bIsYuanZheng)
            {
                Slider = Mathf.Clamp01(pCre.m_iYzHpPercentage / 100.0f);
            }
            else
            {
                Slider = 1;
            }
        }
    }

    public bool HasChuZhanEnable
    {
        set
        {
            if (m_hasChuZhan != null)
            {
                m_hasChuZhan.SetActive(value);
            }
        }
    }

    void OnClick()
    {
        //出战界面
        if (m_bIsUp)
        {
            if (m_isFighted)
            {
                return;
            }

            if (IcCommonUIManager.Instance.OnObj != null)
            {
                IcCommonUIManager.Instance.OnObj(m_pCre);
            }
        }
        else   //选择武将界面
        {
            if (m_pCre == null)
            {
                IcMessageQueue.PushMessage(Language.Get("TextSelectFightHero"));
                return;
            }

            if (null != m_fightHeroData)
            {
                m_fightHeroData.SetActive(false);
            }

            if (m_yuanZhengSelectUI != null)
            {
                m_yuanZhengSelectUI.UpdateNoChuZhanData(m_pCre, m_chuZhanIndex);
            }
        }
    }

    /// <summary>
    /// Marking an entry as chosen also turns off its collider, so it takes no clicks until
    /// SetHasChuZhan(false) turns it back on.
    /// </summary>
    public void SetHasChuZhan(bool bFight)
    {
        HasChuZhanEnable = bFight;
        ColliderEnable = !bFight;
    }
}
