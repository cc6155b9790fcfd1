/*
 * Hold-to-talk button for chat voice messages. A press in Normal checks the channel, mutes game
 * audio and starts YunvaIM text recognition. Releasing on the button finishes the recording, while
 * an upward swipe or a release elsewhere cancels it. After finishing, a real-time TimeOut
 * coroutine races the recognition callback: the callback sends the voice with its text, and the
 * timeout sends the cached path without text. Flags set by each one stop the other. Sending
 * uploads the file and, on success, posts a tagged URL carrying the duration as a chat message.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// 录音按钮
///
/// </summary>
public class RecordButton : MonoBehaviour, YunvaIM.AudioRecordListener, YunvaIM.UploadVoiceListener, YunvaIM.VoiceRecognitionListener, YunvaIM.YunvaIMListener
{
    /// <summary>
    /// Decides which feedback sprites are shown; only Normal accepts a new press.
    /// </summary>
    public enum State
    {
        Normal,             //常态
        Pressed,            //按下
        ReleaseToCancel,    //滑动到取消录音
        WaitForCanceled,    //等待取消
        WaitForFinished,    //等待录音结束中
    }

    public UISprite textLabel;
    public UILabel tips;
    public UISprite statusAnim;
    public UISprite CancelSend;
    public UISprite TimeShort;
    public UILabel label;

    /// <summary>
    /// Index 2 holds the too-long text that is logged when TimeOut expires.
    /// </summary>
    public string[] tipStr = new string[3];
    public string[] toastSprite = new string[2];
    public string[] textSprite = new string[3];
    private string[] text = new string[]{ "Press to speak", "release to finished!", "release your finger to cancel the msg." };
    public float bias = 30;
    public float timeOut = 5;    //录音超时时间，还用时间超过5秒，自动发送
    private bool isCanceling;   //是否已经取消

    /// <summary>
    /// Set by OnCancel and cleared by OnRecordStart. It blocks sending and makes the timer and the
    /// callbacks stop.
    /// </summary>
    private bool canceled;  //取消录音
    private State mState;

    /// <summary>
    /// Set once TimeOut expires, so late recognition results are ignored.
    /// </summary>
    private bool hasTimeCount;
    /// <summary>
    /// Set when a recognition result or error arrives, which ends the TimeOut loop.
    /// </summary>
    private bool stopTimer;
    private float lastTime;

    private int CurrentChannel;
    private string targetName;

    /// <summary>
    /// Seconds of the voice being uploaded; appended to the chat URL in onUploadVoiceMessageResp.
    /// </summary>
    private int mVoiceDurationTime;

    /// <summary>
    /// The last instance that ran Awake; returned by Get.
    /// </summary>
    private static RecordButton _instance;

    private int pressCount;
    /// <summary>
    /// Cached from onWillFinishTextRecognizeResp for the timeout fallback; the duration is in
    /// milliseconds.
    /// </summary>
    private string voicePath;
    private int voiceDuration;

    void Awake()
    {
        _instance = this;
    }

    public static RecordButton Get()
    {
        if (_instance == null)
        {
            return null;
        }
        return _instance;
    }

    void OnEnable()
    {
        // Every re-enable resets the state to Normal, so a new press is accepted.
        SetState(State.Normal);
    }

    void OnDisable()
    {
        IcLog.AddLogText("on disable");
    }

    void SetState(State state)
    {
        //屏蔽音乐
        mState = state;
        switch (mState)
        {
            case State.Normal:
                break;
            case State.Pressed:
                // Game music and effects stay muted while recording; HideStatusAnim and
                // FinishTextRecognize restore them.
                IcSystemConfig.audioSystem.SetMute(eAudioType.Music, true);
                IcSystemConfig.audioSystem.SetMute(eAudioType.SoundEffect, true);

                statusAnim.transform.parent.gameObject.SetActive(true);
                statusAnim.gameObject.SetActive(true);
			    statusAnim.GetComponent<UISpriteAnimation>().enabled = true;
                break;
            case State.ReleaseToCancel:
                HideStatusAnim();
                CancelSend.gameObject.SetActive(true);
                break;
            case State.WaitForCanceled:
                CancelSend.gameObject.SetActive(false);
                CancelSend.transform.parent.gameObject.SetActive(false);
                break;
            case State.WaitForFinished:
                HideStatusAnim();
                break;
            default:
                break;
        }

    }

    void HideStatusAnim()
    {
        // Unmutes each channel only when the chat manager's matching flag is false.
        if (!IcCommonUIManager.Instance.ChatUIManage.isMusic)
        {
            IcSystemConfig.audioSystem.SetMute(eAudioType.Music, false);
        }

        if (!IcCommonUIManager.Instance.ChatUIManage.isSoundEffect)
        {
            IcSystemConfig.audioSystem.SetMute(eAudioType.SoundEffect, false);
        }

        statusAnim.GetComponent<UISpriteAnimation>().enabled = false;
        statusAnim.gameObject.SetActive(false);
    }

    private bool CheckVoice()
    {

        IcChatUIManager chat = IcCommonUIManager.Instance.ChatUIManage;
        CurrentChannel = (int)chat.CurrentChannel;
        targetName = chat.targetName;
        // Passes the channel and target to the game handler's CheckChat; its answer decides
        // whether recording may start.
        bool canSend = CGameWorld.GetGameHandler().CheckChat((sbyte)CurrentChannel, "N", targetName);
        return canSend;
    }

    void OnPress(bool isPressed)
    {
        //检查录音是否可用
        if (isPressed && mState == State.Normal)
        {
            IcChatUIManager chat = IcCommonUIManager.Instance.ChatUIManage;
            CurrentChannel = (int)chat.CurrentChannel;
            targetName = chat.targetName;

            // Channel 5 is refused with a localized message before any recording starts.
            if (CurrentChannel == 5)
            {
                IcMessageQueue.PushMessage(Language.Get("NOAUTHORITY"));
                return;
            }

            // A refused channel sets isCanceling and starts no recording.
            if (!CheckVoice())
            {
                isCanceling = true;
                return;
            }
        }

        // Only a press in Normal starts recording, so repeat presses during a recording are
        // ignored.
        if (isPressed)
        {
            IcLog.AddLogText("Status: " + mState);
            if (mState == State.Normal)
            {
                OnRecordStart();
                // Swipe events are enabled only while recording; UnsubscribeEvent disables them
                // again.
                EasyTouch.SetEnabled(true);
                EasyTouch.On_SwipeStart += On_SwipeStart;
                EasyTouch.On_Swipe += On_Swipe;
            }
        }
        else
        {
            // A release on this button while still Pressed finishes; one elsewhere cancels as an
            // upward swipe does; a release after an upward swipe is handled by On_SwipeEnd.
            if (mState == State.Pressed)
            {
                if (UICamera.currentTouch.current == gameObject)
                    OnFinished();
                else
                    On_SwipeEnd(null);
            }
        }
    }


    void On_SwipeStart(Gesture gesture)
    {
    }
    void On_Swipe(Gesture gesture)
    {
        // Subscribes to On_SwipeEnd only after an upward swipe, so the later release cancels
        // through it.
        if (gesture.swipe == EasyTouch.SwipeType.Up)
        {
            SetState(State.ReleaseToCancel);
            EasyTouch.On_SwipeEnd += On_SwipeEnd;
            isCanceling = true;
        }
    }

    /// <summary>
    /// Cancels from outside the press flow. It also stops every coroutine, including the timer, and
    /// stops voice playback.
    /// </summary>
    public void closeWindown()
    {
        SetState(State.ReleaseToCancel);
        //移除监听
        UnsubscribeEvent();

        //停止下一步操作
        isCanceling = false;

        //取消录音下一步操作
        OnCancel();

        //停止协同
        StopAllCoroutines();
        if (VoiceMsgElement.Get() != null)
        {
            VoiceMsgElement.Get().OnHideen();
        }
    }

    void On_SwipeEnd(Gesture gesture)
    {
        //移除监听
        UnsubscribeEvent();

        //停止下一步操作
        isCanceling = false;

        //取消录音下一步操作
        OnCancel();
    }

    /// <summary>
    /// Removing a handler that was never added leaves a C# event unchanged, so this runs on every
    /// cancel path.
    /// </summary>
    void UnsubscribeEvent()
    {
        EasyTouch.On_SwipeStart -= On_SwipeStart;
        EasyTouch.On_Swipe -= On_Swipe;
        EasyTouch.On_SwipeEnd -= On_SwipeEnd;
        EasyTouch.SetEnabled(false);
    }

    void OnRecordStart()
    {
        // Cleared here, so an earlier cancel does not block this recording's send.
        canceled = false;

        SetState(State.Pressed);

        //开始录音
        YunvaIM.ImAPI.GetInstance().AddListener(this);

        YunvaIM.ImAPI.GetInstance().startTextRecognize();
    }

    void OnFinished()
    {
        SetState(State.WaitForFinished);

        FinishTextRecognize();
    }

    void OnCancel()
    {
        canceled = true;

        SetState(State.WaitForCanceled);

        FinishTextRecognize();
    }

    public void FadeOut()
    {
        TimeShort.gameObject.SetActive(false);
    }

    /// <summary>
    /// Hides the given object and its parent after one second, then returns to Normal.
    /// </summary>
    public IEnumerator FadeOut(GameObject go)
    {
        yield return new WaitForSeconds(1);
        go.SetActive(false);
        if (go.transform.parent != null)
            go.transform.parent.gameObject.SetActive(false);
        SetState(State.Normal);
    }

    public void onRecordAudioFinishResp(string jsonstring)
    {
        YunvaIM.ImAPI.GetInstance().RemoveListener(this);

        IcLog.AddLogText("onRecordAudioFinishResp:@@@@@@@@" + jsonstring + "@@@@@@@@@");
        JsonData jd = JsonMapper.ToObject(jsonstring);
        string voiceUrl = (string)jd["filePath"];
        // The duration arrives in milliseconds and is cut to whole seconds: 2700 becomes 2.
        double time = (int)jd["voiceDurationTime"];
        
        IcLog.AddLogText(string.Format("record file name: {0}", voiceUrl));

        YunvaIM.MsgInfo info = new YunvaIM.MsgInfo();
        info.voiceUrl = voiceUrl;
        info.voiceDurationTime = (int)(time / 1000);
        info.isLocalVoice = true;
        info.isSender = true;
        info.text = string.Empty;

        SendVoice(info);
    }

    public void onDidFinishTextRecognizeResp(string msg)
    {
        IcLog.AddLogText("@@@@@@@@" + msg + "@@@@@@@@@");
        // Results that arrive after a cancel or an expired timer are dropped, so the voice is not
        // sent twice.
        if (canceled || hasTimeCount)
        {
            return;
        }
        YunvaIM.ImAPI.GetInstance().RemoveListener(this);
           
        IcLog.AddLogText("================shi bie Success================" + msg);
        //发送语音识别
        tips.gameObject.SetActive(false);
        tips.transform.parent.gameObject.SetActive(false);

        JsonData jd = JsonMapper.ToObject(msg);
        string text = (string)jd["text"];
        string path = (string)jd["voicePath"];
        double time = (int)jd["voiceDuration"];

        YunvaIM.MsgInfo info = new YunvaIM.MsgInfo();
        info.voiceUrl = path;
        info.voiceDurationTime = (int)(time / 1000);
        info.isLocalVoice = true;
        info.isSender = true;
        info.text = text;

        SendVoice(info);

        SetState(State.Normal);

        // Ends the TimeOut loop started by FinishTextRecognize.
        stopTimer = true;
    }

    void SendVoice(YunvaIM.MsgInfo info)
    {
        if (canceled)
        {
            IcLog.AddLogText("record canceled!");
            return;
        }

        //on record finished!
        YunvaIM.UserInfo user = YunvaIM.Session.Get().CurrentUser;
        if (user != null)
        {
            info.headIcon = user.IconUrl;
            info.playerName = user.ThirdUserName;
        }

        // Under one whole second (for example 800 ms, which gives 0), the too-short hint is shown
        // and hidden one second later by FadeOut, and nothing is uploaded.
        if (info.voiceDurationTime < 1)
        {
            TimeShort.gameObject.SetActive(true);
            Invoke("FadeOut", 1);
            return;
        }

        IcLog.AddLogText("uploadVoiceMessage@@@@@@@@# URL:" + info.voiceUrl);
        YunvaIM.ImAPI.GetInstance().AddListener(this);
        // Registers the listener again for the upload response, which removes it.
        YunvaIM.ImAPI.GetInstance().uploadVoiceMessage(info.voiceUrl, 5);

        mVoiceDurationTime = info.voiceDurationTime;

        IcLog.AddLogText("End......");
    }

    public void onWillStartTextRecognizeResp(string msg)
    {
        IcLog.AddLogText("onWillStartTextRecognizeResp:" + msg);
    }

    void FinishTextRecognize()
    {
        YunvaIM.ImAPI.GetInstance().finishTextRecognize();
        // Resets both timer flags before the new TimeOut starts.
        hasTimeCount = false;
        stopTimer = false;
        if (!IcCommonUIManager.Instance.ChatUIManage.isMusic)
        {
            IcSystemConfig.audioSystem.SetMute(eAudioType.Music, false);
        }

        if (!IcCommonUIManager.Instance.ChatUIManage.isSoundEffect)
        {
            IcSystemConfig.audioSystem.SetMute(eAudioType.SoundEffect, false);
        }
        StartCoroutine(TimeOut(timeOut));
    }

    IEnumerator TimeOut(float time)
    {
        lastTime = Time.realtimeSinceStartup;
        // Uses real time, so the limit holds even when the time scale changes; it is checked once
        // per frame.
        while (Time.realtimeSinceStartup - lastTime < time)
        {
            if (canceled)
            {
                SetState(State.Normal);
                IcLog.AddLogText("Timer canceled!");
                yield break;
            }
            if (stopTimer)
            {
                IcLog.AddLogText("Timer stopped!");
                yield break;
            }
            yield return new WaitForEndOfFrame();
        }

        string msg = tipStr[2];     //您的语音时间过长

        IcLog.AddLogText(msg);
        hasTimeCount = true;
        SetState(State.Normal);
        YunvaIM.ImAPI.GetInstance().RemoveListener(this);

        // Nothing is sent without a path and duration cached by onWillFinishTextRecognizeResp.
        if (string.IsNullOrEmpty(voicePath) || voiceDuration == 0)
        {
            yield break;
        }
        YunvaIM.MsgInfo info = new YunvaIM.MsgInfo();
        info.voiceUrl = voicePath;
        // Integer division: 4300 ms gives 4 s.
        info.voiceDurationTime = voiceDuration / 1000;
        info.isLocalVoice = true;
        info.isSender = true;
        info.text = string.Empty;

        SendVoice(info);
    }


    public void onWillFinishTextRecognizeResp(string msg)
    {
        IcLog.AddLogText("onWillFinishTextRecognizeResp:" + msg);
        if (canceled)
        {
            SetState(State.Normal);
            return;
        }
        // Caches the path and duration so TimeOut can still send if the recognition result does
        // not arrive.
        JsonData jd = JsonMapper.ToObject(msg);
        voicePath = (string)jd["voicePath"];
        voiceDuration = (int)jd["voiceDuration"];
    }

    public void onUploadVoiceMessageResp(string msg)
    {
        IcLog.AddLogText("onUploadVoiceMessageResp:" + msg);
        IcChatUIManager chat = IcCommonUIManager.Instance.ChatUIManage;
        // Channel and target are read from chat again when the upload answers.
        CurrentChannel = (int)chat.CurrentChannel;
        targetName = chat.targetName;

        JsonData jd = JsonMapper.ToObject(msg);
        int result = (int)jd["result"];
        string url = (string)jd["uploadFileUrl"];
        // Tags the uploaded URL and appends '_' plus the seconds; VoiceMsgElement.OnPlay splits on
        // '_' to read it back.
        url = string.Format("$YvIm${0}_{1}", url, mVoiceDurationTime);
        // A result of 0 counts as success; any other value shows a failure message.
        if (result == 0)
        {
            CGameWorld.GetGameHandler().SendChat((sbyte)CurrentChannel, url, targetName);
        }
        else
        {
            IcMessageQueue.PushMessage("Send Fail!");
        }
        //remove listener
        YunvaIM.ImAPI.GetInstance().RemoveListener(this);
    }

    public void onRecognitionErrorResp(string msg)
    {
        IcLog.AddLogText("onRecognitionErrorResp:" + msg);
        YunvaIM.ImAPI.GetInstance().RemoveListener(this);
        if (canceled || hasTimeCount)
        {
            return;
        }
        
        // Shows the error text and hides it after one second, which also returns the button to
        // Normal.
        tips.transform.parent.gameObject.SetActive(true);
        tips.text = msg;
        tips.gameObject.SetActive(true);
        StartCoroutine(FadeOut(tips.gameObject));
        stopTimer = true;
    }



}
