/*
 * Plays or stops chat voice messages through YunvaIM. OnPlay strips a duration suffix separated by
 * '_', mutes game music and effects, registers as listener and plays from a local file or a URL; a
 * second call while playing stops playback instead. The finish and stop callbacks undo the mute
 * according to the chat settings, remove the listener and clear isPlaying.
 */
using UnityEngine;
using System;

/// <summary>
/// 语音对话
/// </summary>

public class VoiceMsgElement : MonoBehaviour, YunvaIM.PlayListener, YunvaIM.StopPlayAudioListener, YunvaIM.YunvaIMListener
{
    public UISprite m_Voice;
    private bool mIsLocalVoice = false;               //是否是本地铃音
    private bool isSender = true;       //默认为发送者
    private bool hasPlayed = false;     //第一次播放语音
    private bool isPlaying = false;     //是否正在播放
    /// <summary>
    /// The last instance that ran Awake; RecordButton.closeWindown reaches it through Get.
    /// </summary>
    private static VoiceMsgElement _VoiceMsgElement;

    void Awake()
    {
        _VoiceMsgElement = this;
    }

    public static VoiceMsgElement Get()
    {
        if (_VoiceMsgElement == null)
        {
            return null;
        }
        return _VoiceMsgElement;
    }



    /// <summary>
    /// Stops playback only while something is playing; the stop callback does the cleanup.
    /// </summary>
    public void OnHideen()
    {
        if (isPlaying)
        {
            IcLog.AddLogText("on hidden");
            YunvaIM.ImAPI.GetInstance().stopPlayAudio();
        }
    }

    public void OnPlay(string mVoiceUrl)
    {
        // A value such as name_3 splits into the file or URL and 3; without '_' the whole string
        // is used and voiceTime stays 0.
        string[] urls = mVoiceUrl.Split('_');
        int voiceTime = 0;
        if (urls.Length > 1)
        {
            mVoiceUrl = urls[0];
            voiceTime = Convert.ToInt32(urls[1]);
        }


        if (!hasPlayed && !isSender)
        {
            hasPlayed = true;
        }

        if (string.IsNullOrEmpty(mVoiceUrl))
        {
            IcLog.AddLogText("voiceUrl is null or empty");
            return;
        }
        // isPlaying makes this a toggle between starting and stopping.
        if (!isPlaying)
        {
            IcSystemConfig.audioSystem.SetMute(eAudioType.Music, true);
            IcSystemConfig.audioSystem.SetMute(eAudioType.SoundEffect, true);

            IcLog.AddLogText("play...");
            isPlaying = true;
            YunvaIM.ImAPI.GetInstance().AddListener(this);
            // Local voices play from a file path, others from a URL.
            if (mIsLocalVoice)
            {
                YunvaIM.ImAPI.GetInstance().PlayAudioWithFilePath(mVoiceUrl);
            }
            else
            {
                IcLog.AddLogText("@@@@@@@@@@@PlayAudioWithUrl" + mVoiceUrl);
                YunvaIM.ImAPI.GetInstance().PlayAudioWithUrl(mVoiceUrl);
            }
        }
        else
        {
            YunvaIM.ImAPI.GetInstance().stopPlayAudio();
        }
    }

    public void onPlayAudioFinishResp(string msg)
    {
        IcLog.AddLogText("play finished.");

        // Unmutes only when the chat manager's flag for that channel is false, then removes the
        // listener so the next OnPlay can start.
        if (!IcCommonUIManager.Instance.ChatUIManage.isMusic)
        {
            IcSystemConfig.audioSystem.SetMute(eAudioType.Music, false);
        }

        if (!IcCommonUIManager.Instance.ChatUIManage.isSoundEffect)
        {
            IcSystemConfig.audioSystem.SetMute(eAudioType.SoundEffect, false);
        }

        YunvaIM.ImAPI.GetInstance().RemoveListener(this);
        isPlaying = false;
    }

    public void onStopPlayAudioResp(string msg)
    {
        IcLog.AddLogText("play stopped.");

        if (!IcCommonUIManager.Instance.ChatUIManage.isMusic)
        {
            IcSystemConfig.audioSystem.SetMute(eAudioType.Music, false);
        }

        if (!IcCommonUIManager.Instance.ChatUIManage.isSoundEffect)
        {
            IcSystemConfig.audioSystem.SetMute(eAudioType.SoundEffect, false);
        }

        YunvaIM.ImAPI.GetInstance().RemoveListener(this);
        isPlaying = false;
    }
}
