/*
 * Drives one clickable level marker on a map. UpdateInfo sets its background, level label and up
 * to three stars from the player's record. UpdateCourageInfo first switches the star sprites and
 * greying for a courage entry and then calls UpdateInfo. OnClick reports the stored courage entry
 * to CourageSea when that view exists, and otherwise opens the map info panel for m_mapId.
 * SetLockIcon disables the collider until a later UpdateInfo with a known map enables it again.
 */
using UnityEngine;

public class IcWorldLevelUI : MonoBehaviour {

    private BoxCollider m_collider;

    [SerializeField]
    private UILabel m_lvl;

    [SerializeField]
    private UISprite m_icon;

    [SerializeField]
    private UISprite m_selLeftBg;

    [SerializeField]
    private UISprite m_selRightBg;

    private int m_mapId;

    private stCourageInfo m_pNowCourageInfo = null;

    private const string NORMAL_MAP_ICON = "bg_008";
    private const string BOSS_MAP_ICON = "bg_009";
    private const string LOCK_MAP_ICON = "bg_010";


    [SerializeField]
    private UISprite m_mapBg;

    /// <summary>
    /// Star sprite names; they are not const because UpdateCourageInfo replaces them for the rest
    /// of this component's life.
    /// </summary>
    private string SCORE_MAKE = "icon_050";
    private string SCORE_LOSE = "icon_051";

    private const int MAX_STAR_COUNT = 3;
    [SerializeField]
    private UISprite[] starSet = new UISprite[MAX_STAR_COUNT];

    void Awake()
    {
        m_collider = GetComponent<BoxCollider>();

    }

    void Start()
    {

    }

    void Update()
    {

    }

    string Lvl
    {
        set
        {
            if (m_lvl != null)
            {
                m_lvl.text = value;
            }
        }
    }

    string Icon
    {
        set
        {
            if (m_icon != null)
            {
                m_icon.spriteName = value;
            }
        }
    }

    Vector3 IconScale
    {
        set
        {
            if (m_icon != null)
            {
                m_icon.cachedTransform.localScale = value;
            }
        }
    }

    Vector3 IconPos
    {
        set
        {
            if (m_icon != null)
            {
                m_icon.cachedTransform.localPosition = value;
            }
        }
    }

    public bool SelLeftBgEnable
    {
        set
        {
            if (m_selLeftBg != null)
            {
                m_selLeftBg.enabled = value;
                m_selLeftBg.MakePixelPerfect();
            }
        }
    }

    public bool SelRightBgEnable
    {
        set
        {
            if (m_selRightBg != null)
            {
                m_selRightBg.enabled = value;
                m_selRightBg.MakePixelPerfect();
            }
        }
    }

    public void UpdateInfo(int mapId, int index)
    {
        m_mapId = mapId;
        IcMapSetting mapSetting = CGameWorld.GetSceneManager().GetMapSetting(mapId);

        if( mapSetting != null )
        {
            if (m_collider != null)
            {
                m_collider.enabled = true;
            }

            if (m_mapBg != null)
            {
                // Every fifth index, including 0, gets the boss background: 5 and 10 do, 6 does
                // not.
                if (index % 5 == 0)
                {
                    MapBg = BOSS_MAP_ICON;
                }
                else
                {
                    MapBg = NORMAL_MAP_ICON;
                }

                m_mapBg.MakePixelPerfect();
            }

            Lvl = IcMapSetting.GetNoMaCodeWithIndex(index);
            SetStar(CGameWorld.MainRole().GetGuanStar((short)mapId));
        }
        else
        {
            // For an unknown map all stars show the empty sprite, while the label, background and
            // collider are left unchanged.
            SetStar(0);
        }
    }

    public void UpdateCourageInfo(stCourageInfo pInfo, int iIndex, bool bGray)
    {
        if ( pInfo == null )
        {
            return ;
        }

        SCORE_MAKE = "icon_001";
        SCORE_LOSE = "icon_002";

        m_pNowCourageInfo = pInfo;

        // The left highlight shows only when the entry id equals iIndex+1, for example id 4 with
        // iIndex 3.
        SelLeftBgEnable = (pInfo.m_iId == iIndex+1);
        ShowGrayInfo(bGray);

        // The entry id also serves as the index for the boss-background and label rules.
        UpdateInfo(pInfo.m_iMapId, pInfo.m_iId);
    }

    private void ShowGrayInfo(bool bGray)
    {
        CGameWorld.GetUIDataManager().SetSpritesAtlas(m_icon.gameObject, bGray);

        for(int i = 0; i < MAX_STAR_COUNT; ++i  )
        {
            if (starSet[i] != null)
            {
                CGameWorld.GetUIDataManager().SetSpritesAtlas(starSet[i].gameObject, bGray);
            }
        }
    }

    private void SetStar(int score)
    {
        // A score outside 0..3 leaves all stars untouched; score 2 fills stars 0 and 1 and empties
        // star 2.
        if (score < 0 || score > MAX_STAR_COUNT)
        {
            return;
        }

        for (int i = 0; i < score; ++i )
        {
            if (starSet[i] != null)
            {
                starSet[i].spriteName = SCORE_MAKE;
            }
        }

        for (int j = score; j < MAX_STAR_COUNT;++j )
        {
            if (starSet[j] != null)
            {
                starSet[j].spriteName = SCORE_LOSE;
            }
        }
    }

    void OnClick()
    {
        if (null != IcCommonUIManager.Instance.CourageSea)
        {
            // m_pNowCourageInfo stays null unless UpdateCourageInfo has run on this marker.
            IcCommonUIManager.Instance.CourageSea.ClickSelect(m_pNowCourageInfo);
        }
        else
        {
            if (IcCommonUIManager.Instance.WorldMapUIManage.MapInfoUI != null)
            {
                IcCommonUIManager.Instance.WorldMapUIManage.MapInfoUI.gameObject.SetActive(true);

                IcCommonUIManager.Instance.WorldMapUIManage.MapInfoUI.SetData(m_mapId);
                IcNewGuideManagerUI.Instance.HandleGuild();
            }

            if (IcCommonUIManager.Instance.WorldMapUIManage.WorldLandUI != null)
            {
                IcCommonUIManager.Instance.WorldMapUIManage.WorldLandUI.DestroyEffect();
            }
        }
    }

    string MapBg
    {
        set
        {
            if (m_mapBg != null)
            {
                m_mapBg.spriteName = value;
            }
        }
    }

    public void SetLockIcon()
    {
        MapBg = LOCK_MAP_ICON;
        if( m_collider != null )
        {
            // With the collider disabled, the marker stops receiving clicks.
            m_collider.enabled = false;
        }
    }
}
