/*
 * Draws one stage node on the sea map: a boss or normal background, the map's display icon, up to
 * three stars from the main role's saved score for that map, a selection ring, and grey or
 * coloured atlases. The panel calls UpdateCourageInfo, which stores the stage, sets the ring and
 * the grey state, then fills the map visuals. A click passes the stored stage back to the panel,
 * which decides whether it may open.
 */
using UnityEngine;

public class IcCourageSeaItem : MonoBehaviour {

    private const int MAX_STAR_COUNT = 3; 

    private BoxCollider m_collider;
    [SerializeField] private UISprite m_icon;
    [SerializeField] private UISprite m_selEffect;
    [SerializeField] private UISprite m_mapBg;

    private const string NORMAL_MAP_ICON = "icon_031";
    private const string BOSS_MAP_ICON   = "icon_030";
    private const string LOCK_MAP_ICON   = "bg_010";
    private string SCORE_MAKE      = "icon_001";
    private string SCORE_LOSE      = "icon_002";

    [SerializeField] private UISprite[] starSet = new UISprite[IcCourageSeaItem.MAX_STAR_COUNT];

    private int m_mapId;
    private stCourageInfo m_pNowCourageInfo;

    void Awake() {
        // The collider is cached here so that UpdateInfo and SetLockIcon can switch clicks on and
        // off.
        m_collider = GetComponent<BoxCollider>();

        if (null != starSet[0]) {
            CGameWorld.GetUIDataManager().SetAtlas(starSet[0].atlas);
        }

        if (null != m_icon) {
            CGameWorld.GetUIDataManager().SetAtlas(m_icon.atlas);
        }
    }

    private string Icon {
        set {
            if (m_icon != null) {
                m_icon.spriteName = value;
            }
        }
    }

    private Vector3 IconScale {
        set {
            if (null != m_icon) {
                m_icon.cachedTransform.localScale = value;
            }
        }
    }

    private Vector3 IconPos {
        set {
            if (null != m_icon) {
                m_icon.cachedTransform.localPosition = value;
            }
        }
    }

    public bool SelBgEnable {
        set {
            if (null != m_selEffect) {
                m_selEffect.enabled = value;
                m_selEffect.MakePixelPerfect();
            }
        }
    }

    /// <summary>
    /// index is the stage id. Every fifth id (5, 10, 15, 20) gets the boss background and a larger,
    /// shifted icon, and other ids get the normal background. Without a map setting, the collider
    /// is left as it was and all stars show as lost.
    /// </summary>
    void UpdateInfo(int mapId, int index) {
        m_mapId = mapId;
        IcMapSetting pSet = CGameWorld.GetSceneManager().GetMapSetting(mapId);

        if (null != pSet) {
            if (null != m_collider) {
                m_collider.enabled = true;
            }

            if (null != m_mapBg) {
                if (index % 5 == 0) {
                    MapBg = BOSS_MAP_ICON;
                    IconScale = new Vector3(75f, 75f, 1f);
                    IconPos = new Vector3(-5.5f, 1f, -1f);
                } else {
                    MapBg = NORMAL_MAP_ICON;
                    IconScale = new Vector3(54f, 55f, 1f);
                }

                m_mapBg.MakePixelPerfect();
            }

            Icon = pSet.display;
            IcPlayer pRole = CGameWorld.MainRole();
            // Stars come from the main role's saved score for this map id cast to short.
            SetStar(pRole.GetGuanStar((short)mapId));
        } else {
            SetStar(0);
        }
    }

    public void UpdateCourageInfo(stCourageInfo pInfo, int iIndex, bool bGray) {
        if (null == pInfo) {
            return;
        }

        m_pNowCourageInfo = pInfo;

        // Only the next stage to play is ringed. iIndex is the current progress, so with progress
        // 4 the stage with id 5 is highlighted.
        SelBgEnable = (pInfo.m_iId == iIndex + 1);
        ShowGrayInfo(bGray);
        UpdateInfo(pInfo.m_iMapId, pInfo.m_iId);
    }

    void ShowGrayInfo(bool bGray) {
        CGameWorld.GetUIDataManager().SetSpritesAtlas(m_icon.gameObject, bGray);
        for (int i = 0; i < IcCourageSeaItem.MAX_STAR_COUNT; ++i) {
            if(null != starSet[i]) {
                CGameWorld.GetUIDataManager().SetSpritesAtlas(starSet[i].gameObject, bGray);
            }
        }
    }

    /// <summary>
    /// Scores outside 0 to 3 return early and leave the stars unchanged. A score of 2 sets stars 0
    /// and 1 to the earned sprite and star 2 to the lost sprite.
    /// </summary>
    void SetStar(int score) {
        if (score < 0 || score > MAX_STAR_COUNT) {
            return;
        }

        for(int i = 0; i < score; ++i) {
            if (null != starSet[i]) {
                starSet[i].spriteName = SCORE_MAKE;
            }
        }

        for(int i = score; i < MAX_STAR_COUNT; ++i) {
            if (null != starSet[i]) {
                starSet[i].spriteName = SCORE_LOSE;
            }
        }
    }

    void OnClick() {
        IcCommonUIManager.Instance.CourageSea.ClickSelect(m_pNowCourageInfo);
    }

    private string MapBg {
        set {
            if (null != m_mapBg) {
                m_mapBg.spriteName = value;
            }
        }
    }

    /// <summary>
    /// Shows the locked background and disables the collider, so the node ignores clicks until
    /// UpdateInfo re-enables it for a known map.
    /// </summary>
    public void SetLockIcon() {
        MapBg = LOCK_MAP_ICON;

        if (null != m_collider) {
            m_collider.enabled = false;
        }
    }
}
