// Stand-in of the YunvaIM voice chat SDK (recording, speech recognition, voice upload and playback).
// Written from the game's calls only. There is no voice service here and nobody is logged in:
// recording yields an empty clip (no path, no length) whose recognition fails, an upload fails,
// and a clip to play ends at once without sound. Answers come back one frame later through the
// YvImDelegate component, as the SDK's callbacks do, and go to the listeners of the matching kind.
using System.Collections.Generic;
using UnityEngine;

namespace YunvaIM
{
    /// <summary>Anything that can be added to ImAPI as a listener.</summary>
    public interface YunvaIMListener
    {
    }

    /// <summary>Gets the end of a plain recording (JSON: filePath, voiceDurationTime in ms).</summary>
    public interface AudioRecordListener
    {
        void onRecordAudioFinishResp(string jsonstring);
    }

    /// <summary>Gets the end of an upload (JSON: result, 0 for success; msg; uploadFileUrl).</summary>
    public interface UploadVoiceListener
    {
        void onUploadVoiceMessageResp(string msg);
    }

    /// <summary>Gets the steps of a recording with speech recognition (JSON answers; an error as plain text).</summary>
    public interface VoiceRecognitionListener
    {
        void onWillStartTextRecognizeResp(string msg);
        void onWillFinishTextRecognizeResp(string msg);
        void onDidFinishTextRecognizeResp(string msg);
        void onRecognitionErrorResp(string msg);
    }

    /// <summary>Gets the end of a playback.</summary>
    public interface PlayListener
    {
        void onPlayAudioFinishResp(string msg);
    }

    /// <summary>Gets the stop of a playback.</summary>
    public interface StopPlayAudioListener
    {
        void onStopPlayAudioResp(string msg);
    }

    /// <summary>A chat message carrying a voice clip.</summary>
    public class MsgInfo
    {
        public string voiceUrl;
        public int voiceDurationTime;
        public bool isLocalVoice;
        public bool isSender;
        public string text;
        public string headIcon;
        public string playerName;
    }

    /// <summary>The logged-in voice chat user.</summary>
    public class UserInfo
    {
        public string IconUrl;
        public string ThirdUserName;
    }

    /// <summary>The voice chat session: no user is logged in.</summary>
    public class Session
    {
        static Session s_instance;

        public static Session Get()
        {
            if (s_instance == null)
            {
                s_instance = new Session();
            }
            return s_instance;
        }

        /// <summary>The logged-in user; null, nobody logs in here.</summary>
        public UserInfo CurrentUser
        {
            get { return null; }
        }
    }

    /// <summary>The SDK's entry: recording, recognition, upload and playback requests.</summary>
    public class ImAPI
    {
        static ImAPI s_instance;

        readonly List<object> m_listeners = new List<object>();
        readonly List<System.Action> m_pending = new List<System.Action>();
        bool m_recording;

        public static ImAPI GetInstance()
        {
            if (s_instance == null)
            {
                s_instance = new ImAPI();
            }
            return s_instance;
        }

        public void AddListener(YunvaIMListener listener)
        {
            if (listener != null && !m_listeners.Contains(listener))
            {
                m_listeners.Add(listener);
            }
        }

        public void RemoveListener(YunvaIMListener listener)
        {
            m_listeners.Remove(listener);
        }

        /// <summary>Starts recording with recognition.</summary>
        public void startTextRecognize()
        {
            m_recording = true;
            Post<VoiceRecognitionListener>(l => l.onWillStartTextRecognizeResp("{\"result\":0,\"msg\":\"\"}"));
        }

        /// <summary>Ends the recording: the clip is empty and recognition fails.</summary>
        public void finishTextRecognize()
        {
            if (!m_recording)
            {
                return;
            }
            m_recording = false;
            Post<VoiceRecognitionListener>(l => l.onWillFinishTextRecognizeResp("{\"voicePath\":\"\",\"voiceDuration\":0}"));
            Post<VoiceRecognitionListener>(l => l.onRecognitionErrorResp("no voice service"));
        }

        /// <summary>Uploads a recorded clip: fails, there is no voice service.</summary>
        public void uploadVoiceMessage(string filePath, int timeout)
        {
            Post<UploadVoiceListener>(l => l.onUploadVoiceMessageResp("{\"result\":1,\"msg\":\"no voice service\",\"uploadFileUrl\":\"\"}"));
        }

        /// <summary>Plays a local clip: nothing to play, it ends at once.</summary>
        public void PlayAudioWithFilePath(string filePath)
        {
            PlayNothing();
        }

        /// <summary>Plays a clip from the voice service: nothing to fetch, it ends at once.</summary>
        public void PlayAudioWithUrl(string url)
        {
            PlayNothing();
        }

        void PlayNothing()
        {
            Post<PlayListener>(l => l.onPlayAudioFinishResp("{\"result\":1,\"msg\":\"no voice service\"}"));
        }

        public void stopPlayAudio()
        {
            Post<StopPlayAudioListener>(l => l.onStopPlayAudioResp("{\"result\":0}"));
        }

        /// <summary>Drops the listeners and the answers not yet delivered.</summary>
        public void releaseInstance()
        {
            m_listeners.Clear();
            m_pending.Clear();
            m_recording = false;
        }

        /// <summary>Queues an answer for the listeners of that kind present when it is delivered.</summary>
        void Post<T>(System.Action<T> call) where T : class
        {
            m_pending.Add(() =>
            {
                foreach (object o in m_listeners.ToArray())
                {
                    T l = o as T;
                    if (l != null && m_listeners.Contains(o))
                    {
                        call(l);
                    }
                }
            });
        }

        /// <summary>Delivers the queued answers (called each frame by YvImDelegate).</summary>
        internal void Deliver()
        {
            if (m_pending.Count == 0)
            {
                return;
            }
            System.Action[] now = m_pending.ToArray();
            m_pending.Clear();
            foreach (System.Action a in now)
            {
                a();
            }
        }
    }

    /// <summary>The SDK's object in the scene: hands the SDK's answers to the game each frame.</summary>
    public class YvImDelegate : MonoBehaviour
    {
        void Update()
        {
            ImAPI.GetInstance().Deliver();
        }
    }
}
