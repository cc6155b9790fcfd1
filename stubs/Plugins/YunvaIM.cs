// Stand-in of the YunvaIM voice chat SDK (recording, speech recognition, voice upload and playback).
// Written from the game's calls only. Nobody is logged in to the voice service. The device's
// microphone records silence: a recording is a silent clip (a WAV file in the game's data folder)
// as long as the recording lasted; speech recognition finds no text in it. The voice service is a
// local folder (the system's temporary folder, yunva-voice): an upload copies the clip there and
// answers its file:// address, a playback fetches the clip from its address and plays it (no
// sound here) for its length. Answers come back through the YvImDelegate component, as the SDK's
// callbacks do, and go to the listeners of the matching kind.
using System;
using System.Collections.Generic;
using System.IO;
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

        /// <summary>The clips' sample rate: 8 kHz, 8 bits, one channel.</summary>
        const int SampleRate = 8000;

        readonly List<object> m_listeners = new List<object>();
        readonly List<KeyValuePair<float, System.Action>> m_pending = new List<KeyValuePair<float, System.Action>>();
        bool m_recording;
        float m_recordStart;

        /// <summary>The voice service's store of uploaded clips.</summary>
        public static string ServiceFolder = Path.Combine(Path.GetTempPath(), "yunva-voice");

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
            m_recordStart = Time.realtimeSinceStartup;
            Post<VoiceRecognitionListener>(l => l.onWillStartTextRecognizeResp("{\"result\":0,\"msg\":\"\"}"));
        }

        /// <summary>
        /// Ends the recording: the silent clip is written (path and length in ms) and recognition
        /// finds no text.
        /// </summary>
        public void finishTextRecognize()
        {
            if (!m_recording)
            {
                return;
            }
            m_recording = false;
            int ms = (int)((Time.realtimeSinceStartup - m_recordStart) * 1000);
            string path = Path.Combine(Application.persistentDataPath, "voice", Guid.NewGuid().ToString("N") + ".wav");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, SilentClip(ms));
            string clip = string.Format("\"voicePath\":\"{0}\",\"voiceDuration\":{1}", path.Replace("\\", "/"), ms);
            Post<VoiceRecognitionListener>(l => l.onWillFinishTextRecognizeResp("{" + clip + "}"));
            Post<VoiceRecognitionListener>(l => l.onDidFinishTextRecognizeResp("{\"result\":0,\"text\":\"\"," + clip + "}"));
        }

        /// <summary>A WAV file of ms milliseconds of silence.</summary>
        static byte[] SilentClip(int ms)
        {
            int samples = SampleRate * ms / 1000;
            MemoryStream wav = new MemoryStream();
            BinaryWriter w = new BinaryWriter(wav);
            w.Write("RIFF".ToCharArray());
            w.Write(36 + samples);
            w.Write("WAVEfmt ".ToCharArray());
            w.Write(16);
            w.Write((short)1);
            w.Write((short)1);
            w.Write(SampleRate);
            w.Write(SampleRate);
            w.Write((short)1);
            w.Write((short)8);
            w.Write("data".ToCharArray());
            w.Write(samples);
            for (int i = 0; i < samples; i++)
            {
                w.Write((byte)128);
            }
            w.Flush();
            return wav.ToArray();
        }

        /// <summary>Uploads a recorded clip to the voice service: its address, or the failure.</summary>
        public void uploadVoiceMessage(string filePath, int timeout)
        {
            string answer;
            try
            {
                Directory.CreateDirectory(ServiceFolder);
                string stored = Path.Combine(ServiceFolder, Path.GetFileName(filePath));
                File.Copy(filePath, stored, true);
                answer = string.Format("{{\"result\":0,\"msg\":\"\",\"uploadFileUrl\":\"{0}\"}}", new Uri(stored).AbsoluteUri);
            }
            catch (Exception e)
            {
                answer = string.Format("{{\"result\":1,\"msg\":\"{0}\",\"uploadFileUrl\":\"\"}}", e.Message.Replace("\"", "'"));
            }
            Post<UploadVoiceListener>(l => l.onUploadVoiceMessageResp(answer));
        }

        /// <summary>Plays a local clip for its length.</summary>
        public void PlayAudioWithFilePath(string filePath)
        {
            Play(filePath);
        }

        /// <summary>Fetches a clip from the voice service and plays it for its length.</summary>
        public void PlayAudioWithUrl(string url)
        {
            Uri uri;
            Play(Uri.TryCreate(url, UriKind.Absolute, out uri) && uri.IsFile ? uri.LocalPath : null);
        }

        /// <summary>The clip's length from its WAV header; a clip that can't be read ends at once, failed.</summary>
        void Play(string path)
        {
            if (path == null || !File.Exists(path))
            {
                Post<PlayListener>(l => l.onPlayAudioFinishResp("{\"result\":1,\"msg\":\"no such clip\"}"));
                return;
            }
            byte[] wav = File.ReadAllBytes(path);
            float seconds = wav.Length > 44 ? (float)BitConverter.ToInt32(wav, 40) / BitConverter.ToInt32(wav, 28) : 0f;
            Debug.Log(string.Format("YunvaIM: playing {0} ({1:f1} s)", Path.GetFileName(path), seconds));
            Post<PlayListener>(l => l.onPlayAudioFinishResp("{\"result\":0,\"msg\":\"\"}"), seconds);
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

        /// <summary>Queues an answer (after the seconds given) for the listeners of that kind present when it is delivered.</summary>
        void Post<T>(System.Action<T> call, float after = 0f) where T : class
        {
            m_pending.Add(new KeyValuePair<float, System.Action>(Time.realtimeSinceStartup + after, () =>
            {
                foreach (object o in m_listeners.ToArray())
                {
                    T l = o as T;
                    if (l != null && m_listeners.Contains(o))
                    {
                        call(l);
                    }
                }
            }));
        }

        /// <summary>Delivers the queued answers that are due (called each frame by YvImDelegate).</summary>
        internal void Deliver()
        {
            float time = Time.realtimeSinceStartup;
            List<KeyValuePair<float, System.Action>> due = m_pending.FindAll(p => p.Key <= time);
            m_pending.RemoveAll(p => p.Key <= time);
            foreach (KeyValuePair<float, System.Action> a in due)
            {
                a.Value();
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
