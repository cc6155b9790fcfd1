/*
 * Drives a loading screen that registers itself as the static instance on Awake and clears that
 * slot on destroy only if it still holds it. Start fills a static array shared by all instances
 * with five localized tips. Each enable draws a background and one random loading texture, shows
 * the static tip, then a random tip, which may be replaced by level-based contents from the rule
 * config. Update spins a sprite every frame. Callers push load progress through SetProgress, which
 * clamps it, slides a highlight along the bar and fades that highlight over the last 5%.
 */
using System;
using UnityEngine;

public class IcLoading : MonoBehaviour
{
    private const int MAX_TEXT_NUM = 5;
    private const string STATIC_TIP = "TextLoading_Tip";
    /// <summary>
    /// The first two entries are the same path, so with five entries loading_002 is picked two
    /// times in five.
    /// </summary>
    private string[] m_texs = 
    {
        "ui/loading/loading_002", 
        "ui/loading/loading_002",
        "ui/loading/loading_003",
        "ui/loading/loading_004",
        "ui/loading/loading_005"
    };

    private static IcLoading mInstance = null;
    /// <summary>
    /// Static, so all instances share it; Start fills it from keys TextLoading_0 through
    /// TextLoading_4.
    /// </summary>
    private static string[] m_tips = new string[MAX_TEXT_NUM];

    public UISprite m_quan;
    [SerializeField]
    private UISlider m_progress;
    [SerializeField]
    private UISprite m_highlight;
    public string[] m_bgNames;
    [SerializeField]
    private UITexture m_bg;
    [SerializeField]
    private UILabel m_text;
    [SerializeField]
    private UILabel m_staticTip;
    [SerializeField]
    private UITexture m_loadingBg;
    /// <summary>
    /// Degrees added each frame, not scaled by frame time, so at 60 fps a speed of 5 turns 300
    /// degrees per second.
    /// </summary>
    public float m_speed = 5f;

    public static IcLoading Instance
    {
        // Null before any Awake and after the registered instance is destroyed.
        get { return mInstance; }
    }

    private void Awake()
    {
        mInstance = this;
    }

    private void Start()
    {
        for (int i = 0; i < MAX_TEXT_NUM; ++i)
        {
            m_tips[i] = Language.Get(string.Format("TextLoading_{0}", i));
        }
    }

    private void OnDestroy()
    {
        // Skips the clear when a newer instance has already replaced this one in Awake.
        if (mInstance == this)
        {
            mInstance = null;
        }
    }

    //tipOfLoading

    private string TextTip
    {
        set { if (null != m_text) m_text.text = value;}
    }

    private string StaticTip
    {
        set{ if (m_staticTip != null) m_staticTip.text = value;}
    }

    private void OnEnable()
    {
        if (m_loadingBg != null && m_bg != null)
        {
            IcResources pResources = CGameWorld.GetResources();
            // Returning here leaves OnEnable entirely, so the static tip and random tip are also
            // skipped when no resources manager exists.
            if (pResources == null)
                return;

            Texture2D bgBacking = Resources.Load("ui/loading/loading_bg") as Texture2D;
            m_bg.mainTexture = bgBacking;
            m_bg.color = Color.black;
            // The int overload of Random.Range excludes its upper bound, giving an index from 0 to
            // 4.
            Texture2D bgType2 = Resources.Load(m_texs[UnityEngine.Random.Range(0, m_texs.Length)]) as Texture2D;
            m_loadingBg.mainTexture = bgType2;
            Vector2 screenSize = CGameWorld.GetUIDataManager().GetScreenVector();
            m_loadingBg.cachedTransform.localScale = new Vector3(screenSize.x, screenSize.y, 1);
        }

        if (m_staticTip != null)
        {
            string tip = Language.Get(STATIC_TIP);
            UIFont font = m_staticTip.font;
            // Glyphs for the tip are requested in the dynamic font texture before the label text
            // is set, so they are present when the label is built.
            font.dynamicFont.RequestCharactersInTexture(tip);
            m_staticTip.text = tip;
        }

        SetDownTip();
    }

    private void SetDownTip()
    {
        IcPlayer pPlayer = CGameWorld.MainRole();
        if (pPlayer == null)
            return;

        // A generic tip is set first and stays only when the config has no loading contents for
        // the player's level.
        TextTip = m_tips[UnityEngine.Random.Range(0, m_tips.Length)];

        int level = CGameWorld.MainRole().GetLevel();
        stLogingData info = null;
        if (CGameWorld.GetRuleConfig().GetLoadingContents(level, out info))
        {
            // Picks an index from 0 to iCount - 1 of the level's contents.
            TextTip = info.contents[UnityEngine.Random.Range(0, info.iCount)];
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (null != m_quan)
        {
            m_quan.cachedTransform.Rotate(Vector3.back * m_speed, Space.Self);
        }
    }

    public void SetProgress(float fillAmount)
    {
        if (m_progress != null)
        {
            fillAmount = Mathf.Clamp01(fillAmount);
            m_progress.sliderValue = fillAmount;

            if (m_highlight == null)
                return;
            if (fillAmount > 0)
            {
                // The highlight sits at the bar's filled end: with a foreground x scale of 400 and
                // fill 0.5 it moves to x = 200.
                float pos = m_progress.foreground.localScale.x * fillAmount;
                Vector3 targetPos = new Vector3(pos, 0f, 0f);
                m_highlight.cachedTransform.localPosition = targetPos;
                if (fillAmount > 0.95f)
                {
                    // Fades across the last 5%: fill 0.975 gives (0.025 / 0.05) = 0.5, so alpha
                    // 0.5, and fill 1.0 gives alpha 0.
                    m_highlight.alpha = Mathf.Lerp(1f, 0, (fillAmount - 0.95f) / 0.05f);
                }
                else
                {
                    m_highlight.alpha = 1f;
                }
            }
            else
            {
                // At zero fill the highlight is hidden instead of being placed at the bar's start.
                m_highlight.alpha = 0f;
            }
        }

    }
}
