/*
 * Fills a panel with three world boss entries and lets each entry's TiaoZhan button work only
 * during a time window. Start first attaches the click handlers, then InitMaps assigns three fixed
 * map ids and loads each map's IcMapSetting into fSetting, sSetting and tSetting. The labels are
 * filled from those settings. The three entries repeat the same code under f, s and t prefixes. A
 * TiaoZhan click reads its setting's first two m_awardItemId values as an HHMM window and either
 * runs that entry's Lua file or queues a not-started message; while the setting is null the click
 * does nothing.
 */
using System;
using UnityEngine;

public class IcActivityWorldBossUI : MonoBehaviour {
    /// <summary>
    /// The close handler removes the window from IcCommonUIManager by this name.
    /// </summary>
    public const string WINDOW_NAME = "worldbosspanel";
    /// <summary>
    /// Map ids for the three entries; they stay zero until InitMaps runs at the end of Start.
    /// </summary>
    private int m_firstMapId;
    private int m_secondMapId;
    private int m_thirdMapId;



    [SerializeField]
    private GameObject m_fShuoMingButton;

    [SerializeField]
    private GameObject m_fTiaoZhanButton;

    [SerializeField]
    private UILabel m_fName;

    [SerializeField]
    private UISprite m_fIcon;

    [SerializeField]
    private UILabel m_fLvl;

    [SerializeField]
    private UILabel m_fTime;

    [SerializeField]
    private UILabel m_faward;

    /// <summary>
    /// Loaded by SetFirstBossInfo; it stays null if the scene manager has no setting for the map,
    /// and then the first TiaoZhan button does nothing.
    /// </summary>
    private IcMapSetting fSetting;




    [SerializeField]
    private GameObject m_sShuoMingButton;

    [SerializeField]
    private GameObject m_sTiaoZhanButton;

    [SerializeField]
    private UILabel m_sName;

    [SerializeField]
    private UISprite m_sIcon;

    [SerializeField]
    private UILabel m_sLvl;

    [SerializeField]
    private UILabel m_sTime;

    [SerializeField]
    private UILabel m_saward;

    private IcMapSetting sSetting;



    [SerializeField]
    private GameObject m_tShuoMingButton;

    [SerializeField]
    private GameObject m_tTiaoZhanButton;

    [SerializeField]
    private UILabel m_tName;

    [SerializeField]
    private UISprite m_tIcon;

    [SerializeField]
    private UILabel m_tLvl;

    [SerializeField]
    private UILabel m_tTime;

    [SerializeField]
    private UILabel m_taward;

    private IcMapSetting tSetting;

    /// <summary>
    /// Button wiring does not depend on the settings, but the handlers read fSetting, sSetting and
    /// tSetting, which stay null until InitMaps has run.
    /// </summary>
    void Start() {
        InitFirstBossButtons();
        InitSecondBossButtons();
        InitThirdBossButtons();

        InitMaps();
    }


    /// <summary>
    /// The window's close button (its view sends this by UIButtonMessage).
    /// </summary>
    void TriggerCloseButton(GameObject go) {
        IcCommonUIManager.Instance.DeleteWindow(WINDOW_NAME);
    }

    void InitMaps() {
        // Each Set*BossInfo looks its setting up by these ids, so they must be assigned before
        // those calls.
        m_firstMapId = 501;
        m_secondMapId = 502;
        m_thirdMapId = 503;

        SetFirstBossInfo();
        SetSecondBossInfo();
        SetThirdBossInfo();
    }

    /// <summary>
    /// Converts the local clock to an HHMM integer and tests it against an inclusive range given in
    /// the same form. Example: at 14:05 nowTime is 1405, so a window of 1400..1500 passes and
    /// 1410..1500 does not. Because the test is start &lt;= now &lt;= end, a range whose start is
    /// larger than its end matches no time.
    /// </summary>
    bool isInLimitTime(int startTime, int endTime)
    {
        int hour = System.DateTime.Now.Hour;
        int minute = System.DateTime.Now.Minute;


        int nowTime = hour * 100 + minute;
        if (nowTime >= startTime && nowTime <= endTime) {
            return true;
        }




        return false;
    }


    /// <summary>
    /// A handler is attached only when its inspector reference is set; a missing button is skipped
    /// without any message.
    /// </summary>
    void InitFirstBossButtons() {
        if (m_fShuoMingButton != null) {
            UIEventListener.Get(m_fShuoMingButton).onClick = TriggerFirstBossShuoMingButton;
        }
        if (m_fTiaoZhanButton != null) {
            UIEventListener.Get(m_fTiaoZhanButton).onClick = TriggerFirstBossTiaoZhanButton;
        }
    }

    void TriggerFirstBossShuoMingButton(GameObject go) {
    }

    /// <summary>
    /// Elements 0 and 1 of m_awardItemId are read as the start and end HHMM times, so the array
    /// needs at least two entries or the indexer throws.
    /// </summary>
    void TriggerFirstBossTiaoZhanButton(GameObject go) {
        if (fSetting != null) {
            if (isInLimitTime(fSetting.m_awardItemId[0], fSetting.m_awardItemId[1])) {
                IcLuaEngine.ExecLuaFile("otherdata/lua/ui/worldboss/boss01");
            }
            else {
                IcMessageQueue.PushMessage(Language.Get("Activity_Boss01_Not_Start"));
            }

           
        }
    }




    /// <summary>
    /// Each write-only setter like this one checks for an unassigned inspector reference, so a
    /// missing label just drops the value.
    /// </summary>
    private string FName {
        set {
            if (m_fName != null) {
                m_fName.text = value;
            }
        }
    }

    private string FIcon {
        set {
            if (m_fIcon != null) {
                m_fIcon.spriteName = value;
            }
        }
    }

    private string FLvl {
        set {
            if (m_fLvl != null) {
                m_fLvl.text = value;
            }
        }
    }

    private string FTime {
        set {
            if (m_fTime != null) {
                m_fTime.text = value;
            }
        }
    }

    private string FAward {
        set {
            if (m_faward != null) {
                m_faward.text = value;
            }
        }
    }

    /// <summary>
    /// Fetches the setting for m_firstMapId. The name and icon come from the creature template
    /// whose id is recomFight, the level label from intoLvl, and the time and award labels from
    /// SplitDesc. Each part is skipped on its own when its source is missing, and that label keeps
    /// its previous text.
    /// </summary>
    void SetFirstBossInfo() {
        fSetting = CGameWorld.GetSceneManager().GetMapSetting(m_firstMapId);
        if (fSetting != null) {
            IcRoleInfo roleInfo = CGameWorld.GetRoleManager().FindCreatureTP(fSetting.recomFight);
            if (roleInfo != null) {
                FName = roleInfo.GetName();
                // The sprite name is the decimal text of the role show data id; for example, id
                // 1203 selects sprite "1203".
                FIcon = roleInfo.GetRoleShowData().id.ToString();
            }

            // An intoLvl of zero or below shows the all-levels text instead of a formatted minimum
            // level.
            if (fSetting.intoLvl > 0) {
                FLvl = string.Format(Language.Get("Activity_Boss_Role_Lvl"), fSetting.intoLvl);
            }
            else {
                FLvl = Language.Get("Activity_Boss_All_Lvl");
            }

            string[] descs = fSetting.SplitDesc;
            // The time and award labels are filled only when the description splits into exactly
            // three parts; any other count leaves both labels unchanged.
            if (descs.Length == 3) {
                FTime = descs[0];
                FAward = descs[1];
            }
        }
    }


    /// <summary>
    /// Same wiring as the first entry, applied to the s buttons.
    /// </summary>
    void InitSecondBossButtons() {
        if (m_sShuoMingButton != null) {
            UIEventListener.Get(m_sShuoMingButton).onClick = TriggerSecondBossShuoMingButton;
        }
        if (m_sTiaoZhanButton != null) {
            UIEventListener.Get(m_sTiaoZhanButton).onClick = TriggerSecondBossTiaoZhanButton;
        }
    }

    void TriggerSecondBossShuoMingButton(GameObject go) {
    }

    /// <summary>
    /// Same time gate as the first entry, using sSetting and the boss02 Lua file.
    /// </summary>
    void TriggerSecondBossTiaoZhanButton(GameObject go) {
        if (sSetting != null) {
            if (isInLimitTime(sSetting.m_awardItemId[0], sSetting.m_awardItemId[1])) {
                IcLuaEngine.ExecLuaFile("otherdata/lua/ui/worldboss/boss02");
            }
            else {
                IcMessageQueue.PushMessage(Language.Get("Activity_Boss02_Not_Start"));
            }
        }
    }


    private string SName {
        set {
            if (m_sName != null) {
                m_sName.text = value;
            }
        }
    }

    private string SIcon {
        set {
            if (m_sIcon != null) {
                m_sIcon.spriteName = value;
            }
        }
    }

    private string SLvl {
        set {
            if (m_sLvl != null) {
                m_sLvl.text = value;
            }
        }
    }

    private string STime {
        set {
            if (m_sTime != null) {
                m_sTime.text = value;
            }
        }
    }

    private string SAward {
        set {
            if (m_saward != null) {
                m_saward.text = value;
            }
        }
    }

    /// <summary>
    /// Mirrors SetFirstBossInfo for m_secondMapId and writes to the s labels.
    /// </summary>
    void SetSecondBossInfo() {
        sSetting = CGameWorld.GetSceneManager().GetMapSetting(m_secondMapId);
        if (sSetting != null) {
            IcRoleInfo roleInfo = CGameWorld.GetRoleManager().FindCreatureTP(sSetting.recomFight);
            if (roleInfo != null) {
                SName = roleInfo.GetName();
                SIcon = roleInfo.GetRoleShowData().id.ToString();
            }

            if (sSetting.intoLvl > 0) {
                SLvl = string.Format(Language.Get("Activity_Boss_Role_Lvl"), sSetting.intoLvl);
            }
            else {
                SLvl = Language.Get("Activity_Boss_All_Lvl");
            }

            string[] descs = sSetting.SplitDesc;
            if (descs.Length == 3) {
                STime = descs[0];
                SAward = descs[1];
            }
        }
    }





    /// <summary>
    /// Same wiring as the first entry, applied to the t buttons.
    /// </summary>
    void InitThirdBossButtons() {
        if (m_tShuoMingButton != null) {
            UIEventListener.Get(m_tShuoMingButton).onClick = TriggerThirdBossShuoMingButton;
        }
        if (m_tTiaoZhanButton != null) {
            UIEventListener.Get(m_tTiaoZhanButton).onClick = TriggerThirdBossTiaoZhanButton;
        }
    }

    void TriggerThirdBossShuoMingButton(GameObject go) {
    }

    /// <summary>
    /// Same time gate as the first entry, using tSetting and the boss03 Lua file.
    /// </summary>
    void TriggerThirdBossTiaoZhanButton(GameObject go) {
        if (tSetting != null) {
            if (isInLimitTime(tSetting.m_awardItemId[0], tSetting.m_awardItemId[1])) {
                IcLuaEngine.ExecLuaFile("otherdata/lua/ui/worldboss/boss03");
            }
            else {
                IcMessageQueue.PushMessage(Language.Get("Activity_Boss03_Not_Start"));
            }
        }
    }


    private string TName {
        set {
            if (m_tName != null) {
                m_tName.text = value;
            }
        }
    }

    private string TIcon {
        set {
            if (m_tIcon != null) {
                m_tIcon.spriteName = value;
            }
        }
    }

    private string TLvl {
        set {
            if (m_tLvl != null) {
                m_tLvl.text = value;
            }
        }
    }

    private string TTime {
        set {
            if (m_tTime != null) {
                m_tTime.text = value;
            }
        }
    }

    private string TAward {
        set {
            if (m_taward != null) {
                m_taward.text = value;
            }
        }
    }

    /// <summary>
    /// Mirrors SetFirstBossInfo for m_thirdMapId and writes to the t labels.
    /// </summary>
    void SetThirdBossInfo() {
        tSetting = CGameWorld.GetSceneManager().GetMapSetting(m_thirdMapId);
        if (tSetting != null) {
            IcRoleInfo roleInfo = CGameWorld.GetRoleManager().FindCreatureTP(tSetting.recomFight);
            if (roleInfo != null) {
                TName = roleInfo.GetName();
                TIcon = roleInfo.GetRoleShowData().id.ToString();
            }

            if (tSetting.intoLvl > 0) {
                TLvl = string.Format(Language.Get("Activity_Boss_Role_Lvl"), tSetting.intoLvl);
            }
            else {
                TLvl = Language.Get("Activity_Boss_All_Lvl");
            }

            string[] descs = tSetting.SplitDesc;
            if (descs.Length == 3) {
                TTime = descs[0];
                TAward = descs[1];
            }
        }
    }


}
