/*
 * Runs the resource update before the game starts. Start reads platform, remote URL and asset
 * version from the bundled config, keeps the larger of that version and the local version file's,
 * then starts CheckUpdate. CheckUpdate fetches update.txt, checks the package version, applies
 * feature switches and the activity list, then downloads and unpacks one zip per resource version
 * above the local one before starting game initialization. The coroutine only records phase,
 * counters and the active request; Update turns them into text, progress and message boxes whose
 * buttons retry or start the game.
 */
using System;
using System.IO;
using System.Collections;
using System.Text;
using UnityEngine;

public class IcUpdateAssistant : MonoBehaviour
{
    /// <summary>
    /// Relative path of the version file, looked up first through the resource loader's full path
    /// and then as a Resources asset.
    /// </summary>
    private const string PathVer = "otherdata/config/version";

    [SerializeField]
    UILabel detail = null; // 信息显示

    [SerializeField]
    UILabel tip = null; // 弹出式信息

    [SerializeField]
    UISlider progress = null; // 进度显示条

    /// <summary>
    /// The request in flight, or null; Update reads its progress every frame and clears the tip
    /// whenever it is null.
    /// </summary>
    WWW currentWWW = null;

    /// <summary>
    /// totalUpdate is the number of resource versions between local and server; currentUpdate
    /// counts the ones started. Both are formatted into the Downloading and Unpacking texts, and
    /// totalUpdate decides which failure box appears.
    /// </summary>
    int totalUpdate = 0;
    int currentUpdate = 0;
    UpdatePhase phase = UpdatePhase.LoadIni;
    string errMsg = null;

    string platform;
    string remoteUrl;
    string appVersion;
    /// <summary>
    /// Set by SetPhase and SetCurrentWWW; Update handles the phase once and clears the flag, so
    /// dialogs are not reopened every frame.
    /// </summary>
    bool needUpdate = true;
    /// <summary>
    /// Filled in Start by formatting the current config's URL head with "android"; it stays empty
    /// when there is no current config.
    /// </summary>
    private string m_strUrlPrefix = string.Empty;

    /// <summary>
    /// Static version state, readable without an instance. m_iSmaVer is the server's latest
    /// resource version and m_iLocalVer the device's, both read from update.txt and the version
    /// file.
    /// </summary>
    public static int m_iBigVer = 1;
    public static int m_iPackVer = 1;
    public static int m_iSmaVer  = 1;
    public static string m_strDownUrl = "0";
    public static int m_iLocalVer = 1;

    [SerializeField]
    UITexture m_bgTexture;
     
    string [] m_lodingPics = 
    { 
        "ui/updateAssistant/icon_001",
        "ui/updateAssistant/icon_002",
        "ui/updateAssistant/icon_003",
        "ui/updateAssistant/icon_004",
        "ui/updateAssistant/icon_005",
    };

    // 首帧
    void Start()
    {
        CConfig curCfg = CGameWorld.GetGameConfig().GetCurConfig();
        string sBinary = "android";
        if (curCfg != null)
        {
            // The URL head is a format string whose placeholder receives the platform name.
            m_strUrlPrefix = string.Format(curCfg.m_strUrlHead, sBinary);
        }

        TextAsset txt = Resources.Load("config/config", typeof(TextAsset)) as TextAsset;
        if (txt != null)
        {
            IcIniFile ini = new IcIniFile(txt.text, "config/config");
            CIniSection section = ini.GetSection("Main");
            if (section != null)
            {
                string localVer = section.GetValue("assetVer");

                // The resource version is the larger of the version file's value (downloaded copy,
                // else Resources copy, else 1) and assetVer. For example, a file value of 3 and an
                // assetVer of 5 give 5. int.Parse throws when assetVer is missing or not a number.
                m_iLocalVer = ReadLocalVer(false);
                int iVer = int.Parse(localVer); 
                if (m_iLocalVer < iVer)
                {
                    m_iLocalVer = iVer;
                }

                platform = section.GetValue("platform");
                remoteUrl = section.GetValue("remoteUrl");
                appVersion = section.GetValue("bundleVer");

                // Copied onto the game world so other code reads the same platform, URL and bundle
                // version.
                CGameWorld.GetApp().platform = platform;
                CGameWorld.GetApp().remoteUrl = remoteUrl;
                CGameWorld.GetApp().appVersion = appVersion;
            }
        }

        // The check starts even without a config file, in which case the URL prefix is empty.
        StartCoroutine(CheckUpdate());

        if (detail != null && detail.font != null)
        {
            CUtil.FixBrokenWord(detail.font.dynamicFont);
        }
    }

    /// <summary>
    /// Callback for the Retry button; CheckUpdate resets its counters and phase on each run.
    /// </summary>
    void Retry(params object[] ps)
    {
        StartCoroutine(CheckUpdate());
    }

    // 每帧更新
    void Update()
    {
        // Phase text and dialogs run once per flagged change; the progress part below runs every
        // frame.
        if (needUpdate)
        {
            switch (phase)
            {
                case UpdatePhase.LoadZip:
                    {
                        // Language formats receive currentUpdate first, then totalUpdate.
                        string text = string.Format(Language.Get("Downloading"), currentUpdate, totalUpdate);

                        SetDetail(text);
                        break;
                    }
                case UpdatePhase.UnpackZip:
                    {
                        string text = string.Format(Language.Get("Unpacking"), currentUpdate, totalUpdate);

                        SetDetail(text);
                        break;
                    }
                case UpdatePhase.Success:
                    {
                        if (totalUpdate > 0)
                        {
                            string text = Language.Get("UpdateSuccess");
                        }
                        break;
                    }
                case UpdatePhase.Failed:
                    {
                        // A failure after versions were counted offers only OK, which starts the
                        // game anyway. A failure with totalUpdate 0, such as update.txt itself
                        // failing to download, offers Retry instead.
                        if (totalUpdate > 0)
                        {
                            string text = Language.Get("UpdateFailed");
                            IcMessageBox.ShowMessage(text, Language.Get("OK"), null,
                                new IcMessageBox.Callback(StartGame), null);
                        }
                        else
                        {
                            string text = Language.Get("TextDownloadUpdateList");
                            IcMessageBox.ShowMessage(text, Language.Get("Retry"), null,
                                new IcMessageBox.Callback(Retry), null);
                        }
                        break;
                    }
                case UpdatePhase.UnpackZipFailed:
                    {
                        string text = string.Format("{0} (Error={1})", Language.Get("UpdateFailed"), errMsg);
                        IcMessageBox.ShowMessage(text, Language.Get("OK"), null,
                            new IcMessageBox.Callback(StartGame), null);
                        // Cleared once shown, so a later failure does not reuse the old error
                        // text.
                        errMsg = null;
                    }
                    break;
            }
            needUpdate = false;
        }

        if (currentWWW != null)
        {
            // The bar follows the request's 0 to 1 progress. The percent tip appears only while a
            // zip downloads; 0.375 shows 37%, because the cast truncates.
            SetProgress(currentWWW.progress);

            if (phase == UpdatePhase.LoadZip)
            {
                string text = string.Format("{0}%", (int)(currentWWW.progress * 100));

                SetTip(text);
            }
        }
        else
        {
            SetTip(string.Empty);
        }
    }

    void SetPhase(UpdatePhase nowPhase)
    {
        phase = nowPhase;
        needUpdate = true;
    }

    /// <summary>
    /// The outgoing request's last progress is pushed to the bar before the swap, so a finished
    /// download leaves the bar at its final value once the reference becomes null.
    /// </summary>
    private void SetCurrentWWW(WWW instance)
    {
        if (currentWWW != null)
        {
            SetProgress(currentWWW.progress);
        }
        currentWWW = instance;
        needUpdate = true;
    }

    private void SetDetail(string detailInfo)
    {
        if (detail != null)
            detail.text = detailInfo;
    }

    private void SetTip(string tipInfo)
    {
        if (tip != null)
            tip.text = tipInfo;
    }

    private void SetProgress(float amount)
    {
        if (progress != null)
            progress.sliderValue = amount;
    }

    IEnumerator CheckUpdate()
    {
        SetDetail(Language.Get("ReadVersion"));

        // Reset here because Retry reruns this coroutine from the start.
        totalUpdate = 0;
        currentUpdate = 0;
        SetPhase(UpdatePhase.LoadIni);

        string wwwStr = string.Empty;
        
        string updateName = "update.txt";
        string url = string.Format("{0}/{1}", m_strUrlPrefix, updateName);
        string newUrl = CUtil.UrlWithRandomSeed(url);
        IcLog.AddLogText(string.Format("update url={0}", newUrl));

        // An empty seeded URL stops the coroutine with a contact-developer message and no phase
        // change, so no retry box appears.
        if (string.IsNullOrEmpty(newUrl))
        {
            string msg = string.Format(Language.Get("CONTACK_DEVELOPER"), "no update.txt");
            IcMessageBox.ShowMessage(msg);
            yield break;
        }
        
        WWW www = new WWW(newUrl);
        SetCurrentWWW(www);
        // Yielding the WWW suspends until the download ends. Clearing the reference right after
        // makes Update stop showing its progress.
        yield return www;
        SetCurrentWWW(null);
        if (www.error != null)
        {
            SetPhase(UpdatePhase.Failed);
            yield break;
        }

        IcIniFile iniFile = new IcIniFile(www.text, www.url);
        // An empty body, or an ini with no sections, counts as nothing to update: it goes straight
        // to Success and skips all version checks.
        if (string.IsNullOrEmpty(www.text) || iniFile.sections.Count == 0)
        {
            SetPhase(UpdatePhase.Success);
        }
        else
        {
            CIniSection sectionCopyRight = iniFile.GetSection("copyright");
            if (false == ParseCopyRight(sectionCopyRight))
            {
                yield break;
            }

            CIniSection sectionsetup = iniFile.GetSection("setup");
            ParseOpenUi(sectionsetup);

            CIniSection sectionOpenActivity = iniFile.GetSection("opActivity");
            ParseOpActivity(sectionOpenActivity);

            int iLocVer = m_iLocalVer;
            // Example: local version 3 and server version 6 give totalUpdate 3, and sections "4",
            // "5", "6" are fetched in order. Equal versions skip the loop. A server version below
            // the local one makes totalUpdate negative and also skips it.
            totalUpdate = m_iSmaVer - iLocVer;
            for (int i=iLocVer + 1; i <= m_iSmaVer; ++i)
            {
                currentUpdate++;

                string strKey = i.ToString();
                CIniSection sec = iniFile.GetSection(strKey);
                // Every intermediate version needs its own section; a missing one fails the
                // update, with earlier versions already unpacked.
                if (sec == null)
                {
                    SetPhase(UpdatePhase.Failed);
                    yield break;
                }

                SetPhase(UpdatePhase.LoadZip);

                string strPath = sec.GetValue("path");
                // 下载的资源  拼接zip压缩包路径
                string strDown = string.Format("{0}/update/{1}", m_strUrlPrefix, strPath);
                WWW upWWW = new WWW(strDown);
                SetCurrentWWW(upWWW);
                yield return upWWW;
                SetCurrentWWW(null);

                if (upWWW.error != null)
                {
                    IcLog.LogWarning(string.Format("{0}:{1}", upWWW.error, strPath));
                    SetPhase(UpdatePhase.Failed);
                    yield break;
                }

                SetPhase(UpdatePhase.UnpackZip);
                // Unpack yields null on success and an error text otherwise; the contents go under
                // the temporary cache path.
                errMsg = IcZipPack.Unpack(upWWW.bytes, Application.temporaryCachePath); //unbundle

                if (errMsg != null)
                {
                    SetPhase(UpdatePhase.UnpackZipFailed);
                    yield break;
                }
            }
            SetPhase(UpdatePhase.Success);

            // After new versions are applied, the local version is reread only from the downloaded
            // version file, where true means no Resources fallback and a message if the file is
            // missing. A server version below the local one deletes the downloaded otherdata
            // folder instead.
            if (totalUpdate > 0)
            {
                m_iLocalVer = ReadLocalVer(true);
            }
            else if (totalUpdate < 0)
            {
                DeleteOtherFolder();
            }
        }
        
        SetDetail(Language.Get("BuildGame"));
        // Waits one frame after showing the BuildGame text, then stores the world's Init result in
        // its init field.
        yield return null;

        CGameWorld cw = CGameWorld.GetApp();
        cw.init = cw.Init();
    }

    /// <summary>
    /// OK callback of the failure boxes: starts the game without further updates and removes the
    /// update window.
    /// </summary>
    void StartGame(params object[] ps)
    {
        CGameWorld cw = CGameWorld.GetApp();
        cw.init = cw.Init();
        IcCommonUIManager.Instance.DeleteWindow("resourceUpdatePanel");
    }

    /// <summary>
    /// Reads BigVer, CodeVer and SmaVer into the statics; TryParse leaves 0 for missing or bad
    /// values. Returns true only when the local big and pack versions are each at least the
    /// server's: local 2/5 against server 2/4 passes, 2/3 fails. A failed comparison calls
    /// NewBundle; a missing section or config returns false without it.
    /// </summary>
    bool ParseCopyRight(CIniSection iniSec)
    {
        if (iniSec == null)
        {
            return false;
        }

        string szText = iniSec.GetValue("BigVer");
        string szCode = iniSec.GetValue("CodeVer");
        string szSma = iniSec.GetValue("SmaVer"); //第三个数  资源文件的版本
        int.TryParse(szText, out m_iBigVer);
        int.TryParse(szCode, out m_iPackVer);
        int.TryParse(szSma,  out m_iSmaVer);
		m_strDownUrl = iniSec.GetValue ("DownExe");
		CConfig cfg = CGameWorld.GetGameConfig().GetCurConfig();
		if (cfg == null)
		{
			return false;
		}

        //判断本地的bundle包是否不小于服务器的第一个版本号
		if (cfg.m_iGameBigCopy >= m_iBigVer) 
		{
            //判断本地的bundle包是否不小于服务器的第二个版本号
            int localPackVer = cfg.m_iGamePackCopy; 
			IcLog.AddLogText(string.Format("Versin-Big={0},Pack={1},localPack={2}", m_iBigVer, m_iPackVer, localPackVer));
            if (localPackVer >= m_iPackVer)
			{
                //打开资源更新界面……
				return true;
			}
		}
		CGameWorld.GetApp().NewBundle(); // goto market for update game package 
		return false;
    }

    //*******************************功能按钮参数获取*******************************
    bool ParseOpenUi(CIniSection iniSec)
    {
        if (iniSec == null)
        {
            return false;
        }
        // Previous states are cleared so each parse reflects only this file.
        IcOpActivityManager.ClearActivityUIState();

		// TryParse writes 0 when a key is missing or not numeric, so an absent switch is stored as
		// 0 rather than carrying the previous key's value.
		int iopen = 0;
		int.TryParse(iniSec.GetValue("guildWar"), out iopen); //公会战
        IcOpActivityManager.AddActivityUIState(EActivityUIType.EGuildFight, iopen);

		int.TryParse(iniSec.GetValue("danTiao"), out iopen);  //单挑玩法
		IcOpActivityManager.AddActivityUIState(EActivityUIType.EChallenge, iopen);

		int.TryParse(iniSec.GetValue("PKServer"), out iopen); //区服战
		IcOpActivityManager.AddActivityUIState(EActivityUIType.EServerFight, iopen);

		int.TryParse(iniSec.GetValue("PKGuo"), out iopen); //国战
		IcOpActivityManager.AddActivityUIState(EActivityUIType.EWorldFight, iopen);

		int.TryParse(iniSec.GetValue("yongbing"), out iopen);//公会佣兵
		IcOpActivityManager.AddActivityUIState(EActivityUIType.EGuildMecenary, iopen);

		int.TryParse(iniSec.GetValue("qitian"), out iopen);//七日活动
		IcOpActivityManager.AddActivityUIState(EActivityUIType.EQiRiActivity, iopen);

		int.TryParse(iniSec.GetValue("qitian_libao"), out iopen);//七日活动_礼包
		IcOpActivityManager.AddActivityUIState(EActivityUIType.EQiRiActivityLiBao, iopen);

		int.TryParse(iniSec.GetValue("qitian_tuijian"), out iopen);//七日活动_推荐
		IcOpActivityManager.AddActivityUIState(EActivityUIType.EQiRiActivityTuiJian, iopen);

		int.TryParse(iniSec.GetValue("qitian_qiandao"), out iopen);//七日活动_签到
		IcOpActivityManager.AddActivityUIState(EActivityUIType.EQiRiActivityQianDao, iopen);

		int.TryParse(iniSec.GetValue("qitian_huoyue"), out iopen);//七日活动_活跃
		IcOpActivityManager.AddActivityUIState(EActivityUIType.EQiRiActivityHuoYue, iopen);

		int.TryParse(iniSec.GetValue("qitian_xiaofei"), out iopen);//七日活动_消费
		IcOpActivityManager.AddActivityUIState(EActivityUIType.EQiRiActivityXiaoFei, iopen);

		int.TryParse(iniSec.GetValue("chongzhi"), out iopen);//充值
		IcOpActivityManager.AddActivityUIState(EActivityUIType.EOpenChongZhi, iopen);

		int.TryParse(iniSec.GetValue("hongbao"), out iopen);//红包
		IcOpActivityManager.AddActivityUIState(EActivityUIType.ERedEnvelope, iopen);

        int.TryParse(iniSec.GetValue("hongbao_probability"), out iopen);//红包
        IcOpActivityManager.AddActivityUIState(EActivityUIType.ERedEnvelope_Probability, iopen);

        int.TryParse(iniSec.GetValue("FaceBook"), out iopen);//FaceBook
        IcOpActivityManager.AddActivityUIState(EActivityUIType.FaceBook, iopen);

        int.TryParse(iniSec.GetValue("GongGao"), out iopen);//公告
        IcOpActivityManager.AddActivityUIState(EActivityUIType.EGongGao, iopen);

        int.TryParse(iniSec.GetValue("wingSystem"), out iopen);//主角羽翼系统
        IcOpActivityManager.AddActivityUIState(EActivityUIType.EWing_Type, iopen);

        int.TryParse(iniSec.GetValue("CourageSea"), out iopen); //勇气之海
        IcOpActivityManager.AddActivityUIState(EActivityUIType.ECourageSea, iopen);

        int.TryParse(iniSec.GetValue("ZhuHun"), out iopen); //铸魂系统
        IcOpActivityManager.AddActivityUIState(EActivityUIType.EZhuHun, iopen);

        int.TryParse(iniSec.GetValue("ArenaTom"), out iopen); //平民竞技场
        IcOpActivityManager.AddActivityUIState(EActivityUIType.EArenaTom, iopen);

        int.TryParse(iniSec.GetValue("ZhuangBeiHeCheng"), out iopen); //装备合成系统
        IcOpActivityManager.AddActivityUIState(EActivityUIType.EZhuangBeiHeCheng, iopen);
        
        int.TryParse(iniSec.GetValue("NewGuide"), out iopen);//新手指引是否隐藏
        // These flags become true only for exactly 1; any other value, or a missing key, gives
        // false.
        IcSystemConfig.showNewGuide = iopen == 1 ? true : false;

        int.TryParse(iniSec.GetValue("Excharge"), out iopen);//礼包码兑换是否隐藏
        IcSystemConfig.showExcharge = iopen == 1 ? true : false;

        int.TryParse(iniSec.GetValue("Promotion"), out iopen);//是否显示推荐
        IcSystemConfig.showPromotion = iopen == 1 ? true : false;

        int.TryParse(iniSec.GetValue("KuaGuo"), out iopen);//是否显示国战
        IcSystemConfig.showKuaGuo = iopen == 1 ? true : false;

        int.TryParse(iniSec.GetValue("KuaFu"), out iopen);//是否显示区服战
        IcSystemConfig.showKuaFu = iopen == 1 ? true : false;

        int.TryParse(iniSec.GetValue("assistant"), out iopen);//是否显示助理
        IcSystemConfig.showAssistant = iopen == 1 ? true : false;
        
		// The IP is replaced only when the section holds a non-empty IP value.
		CGameWorld.IP = string.IsNullOrEmpty (iniSec.GetValue ("IP")) ? CGameWorld.IP : iniSec.GetValue ("IP");

        return true;
    }

    //*******************************开启活动状态表使用*******************************
    bool ParseOpActivity(CIniSection iniSec)
    {
        // The section's tag must also equal opActivity. After the list is cleared, every key whose
        // value is exactly the string "1" is pushed as an active activity name.
        if (iniSec == null || iniSec.tag!="opActivity")
        {
            return false;
        }

        IcOpActivityData.ClearActivities();
        foreach (var keyValuePair in iniSec.keyValuePairs)
        {
            if(keyValuePair.Value=="1")
            {
                string sectionName=keyValuePair.Key;
                IcOpActivityData.PushActivity(sectionName);                
            }         
        }

        return true;
    }

    //*******************************读取本地Version.txt的版本号*******************************
    int ReadLocalVer(bool bTmpFolder = true)
    {
        // Defaults to 1 when there is no content or no Version section. Otherwise the value key is
        // parsed, and int.Parse throws when it is missing or not numeric.
        int iLocalVer = 1;
        string content = LoadVerFile(bTmpFolder);
        if (string.IsNullOrEmpty(content))
        {
            return iLocalVer;
        }

        // The CRLF endings added by LoadFile are stripped so the log shows one line.
        IcLog.AddLogText(string.Format("LoadFile={0}", content.Replace("\r\n", string.Empty)));

        IcIniFile ini = new IcIniFile(content, PathVer);
        CIniSection section = ini.GetSection("Version");
        if (section == null)
        {
            return iLocalVer;
        }

        string strVer = section.GetValue("value");
        iLocalVer = int.Parse(strVer);

        return iLocalVer;
    }

    //*******************************加载Version.txt文件内容*******************************
    string LoadVerFile(bool bTmpFolder)
    {
        // The full-path copy comes first. When it is empty, true shows a contact-developer message
        // and returns that empty result, while false falls back to the bundled Resources copy.
        string fullPathDown = IcResourceLoader.GetFullPath(PathVer, ".txt");
        string content = LoadFile(fullPathDown);
        
        if (string.IsNullOrEmpty(content))
        {
            if (bTmpFolder)
            {
                string msg = string.Format(Language.Get("CONTACK_DEVELOPER"), "no version.txt");
                IcMessageBox.ShowMessage(msg);
                return content;
            }

            TextAsset txt = Resources.Load(PathVer, typeof(TextAsset)) as TextAsset;
            if (null != txt)
            {
                content = txt.text;
            }
        }

        return content;
    }

    public static void DeleteOtherFolder()
    {
        // Recursively removes otherdata under the temporary cache if it exists, and logs the path
        // either way.
        string path = string.Format("{0}/{1}", Application.temporaryCachePath, "otherdata");
        DirectoryInfo folder = new DirectoryInfo(path);

        if (folder.Exists)
        {
            folder.Delete(true);
        }

        IcLog.AddLogText(string.Format("DeleteFolder={0}", path));
    }

    //*****************************读取本地版本的接口-有来源问题,对外的用xx_Ver.txt资源版本***************************
    public static int GetLocalVer()
    {
        return m_iLocalVer;
    }
    public static void ResetLocalVer()
    {
        // Restores the same default of 1 that the field starts with.
        m_iLocalVer = 1;
    }

    public static void DeleteFile(string fullPath)
    {
        if (string.IsNullOrEmpty(fullPath))
        {
            return;
        }

        File.Delete(fullPath);
    }

    public static void DeleteFolder(string fullPath)
    {
        if (string.IsNullOrEmpty(fullPath))
        {
            return;
        }

        if (Directory.Exists(fullPath))
        {
            Directory.Delete(fullPath, true);
        }
    }

    /// <summary>
    /// Returns null when the file cannot be opened. Otherwise every line, the last one included,
    /// ends with CRLF; an existing empty file gives an empty string.
    /// </summary>
    public static string LoadFile(string fullPath)
    {
        StreamReader streamReader = null;

        try
        {
            streamReader = File.OpenText(fullPath);
        }
        catch (Exception)
        {
            return null;
        }

        string line;
        StringBuilder res = new StringBuilder();

        while ((line = streamReader.ReadLine()) != null)// 一行一行的读取
        {
            res.Append(line);
            res.Append("\r\n");
        }
        streamReader.Close();
        streamReader.Dispose();

        return res.ToString();
    }

    void SetUpdateAssistantPic()
    {
        // Always applies the first background icon and scales the texture to the screen vector
        // from the UI data manager.
        Texture2D textOne = Resources.Load("ui/updateAssistant/icon_001") as Texture2D;
        m_bgTexture.mainTexture = textOne;
        Vector2 vecScreen = CGameWorld.GetUIDataManager().GetScreenVector();
        
        m_bgTexture.cachedTransform.localScale = new Vector3(vecScreen.x, vecScreen.y, 1);
    }

    void SetAutoChange()
    {
        StartCoroutine(EnAutoBg());
    }

    IEnumerator EnAutoBg()
    {
        // Reapplies the background every 5 seconds until coroutines are stopped.
        while(true)
        {
            yield return new WaitForSeconds(5);
            SetUpdateAssistantPic();
        }
    }

    void OnDisable()
    {
        // This also halts CheckUpdate mid-download. Re-enabling does not restart it, since Start
        // runs only once.
        StopAllCoroutines();
    }
}
