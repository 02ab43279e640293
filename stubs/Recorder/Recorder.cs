// Stand-in for the Unity Recorder 0.x host (UnityEngine.Recorder): recorder base classes, settings, file naming and a RecordingSession that drives a recorder frame by frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine.Recorder.Input;

namespace UnityEngine.Recorder
{
    [AttributeUsage(AttributeTargets.Class)]
    public class RecorderAttribute : Attribute
    {
        public RecorderAttribute(Type settingsType, string category, string displayName)
        {
        }
    }

    public enum PNGRecordeOutputFormat
    {
        PNG,
        JPEG,
        EXR
    }

    [Serializable]
    public class OutputPath
    {
        public enum ERoot
        {
            PersistentData,
            Absolute
        }

        public ERoot root = ERoot.PersistentData;
        public string leaf = "Recordings";

        public string GetFullPath()
        {
            return root == ERoot.Absolute ? leaf : Path.Combine(Application.persistentDataPath, leaf);
        }

        public void CreateDirectory()
        {
            Directory.CreateDirectory(GetFullPath());
        }
    }

    // Pattern tokens: <0000> (frame number, zero-padded to the number of zeros), <Frame>, <w>, <h>, <Resolution> (WxH), <ext>.
    [Serializable]
    public class FileNameGenerator
    {
        public string pattern;

        public FileNameGenerator(string pattern)
        {
            this.pattern = pattern;
        }

        public string BuildFileName(RecordingSession session, int frame, int width, int height, string ext)
        {
            string name = Regex.Replace(pattern, "<(0+)>", m => frame.ToString("D" + m.Groups[1].Value.Length));
            return name.Replace("<Frame>", frame.ToString())
                .Replace("<w>", width.ToString())
                .Replace("<h>", height.ToString())
                .Replace("<Resolution>", width + "x" + height)
                .Replace("<ext>", ext);
        }
    }

    public abstract class RecorderSettings
    {
        public List<RecorderInputSettings> inputsSettings = new List<RecorderInputSettings>();
    }

    public class ImageRecorderSettings : RecorderSettings
    {
        public PNGRecordeOutputFormat m_OutputFormat = PNGRecordeOutputFormat.PNG;
        public OutputPath m_DestinationPath = new OutputPath();
        public FileNameGenerator m_BaseFileName = new FileNameGenerator("image_<0000>.<ext>");
    }

    public abstract class Recorder
    {
        protected List<RecorderInput> m_Inputs = new List<RecorderInput>();

        public int recordedFramesCount { get; set; }
        public bool recording { get; protected set; }
        public abstract RecorderSettings settings { get; set; }

        public virtual void SessionCreated(RecordingSession session)
        {
            m_Inputs.Clear();
            foreach (RecorderInputSettings inputSettings in settings.inputsSettings)
            {
                RecorderInput input = (RecorderInput)Activator.CreateInstance(inputSettings.inputType);
                m_Inputs.Add(input);
            }
            foreach (RecorderInput input in m_Inputs)
            {
                input.SessionCreated(session);
            }
        }

        public virtual bool BeginRecording(RecordingSession session)
        {
            if (recording)
            {
                throw new Exception("Already recording!");
            }
            recording = true;
            recordedFramesCount = 0;
            foreach (RecorderInput input in m_Inputs)
            {
                input.BeginRecording(session);
            }
            return true;
        }

        public virtual void EndRecording(RecordingSession session)
        {
            if (!recording)
            {
                return;
            }
            recording = false;
            foreach (RecorderInput input in m_Inputs)
            {
                input.EndRecording(session);
                input.Dispose();
            }
        }

        public abstract void RecordFrame(RecordingSession session);

        internal void NewFrameStarting(RecordingSession session)
        {
            foreach (RecorderInput input in m_Inputs)
            {
                input.NewFrameStarting(session);
            }
        }

        internal void NewFrameReady(RecordingSession session)
        {
            foreach (RecorderInput input in m_Inputs)
            {
                input.NewFrameReady(session);
            }
        }

        internal void FrameDone(RecordingSession session)
        {
            foreach (RecorderInput input in m_Inputs)
            {
                input.FrameDone(session);
            }
        }
    }

    public abstract class GenericRecorder<TSettings> : Recorder where TSettings : RecorderSettings
    {
        [SerializeField]
        protected TSettings m_Settings;

        public override RecorderSettings settings
        {
            get { return m_Settings; }
            set { m_Settings = (TSettings)value; }
        }
    }

    // Drives one recorder: SessionCreated, BeginRecording, then PrepareNewFrame + RecordFrame per frame, then EndRecording.
    public class RecordingSession : IDisposable
    {
        public Recorder m_Recorder;

        public RecordingSession(Recorder recorder)
        {
            m_Recorder = recorder;
        }

        public RecorderSettings settings
        {
            get { return m_Recorder.settings; }
        }

        public bool SessionCreated()
        {
            m_Recorder.SessionCreated(this);
            return true;
        }

        public bool BeginRecording()
        {
            return m_Recorder.BeginRecording(this);
        }

        public void PrepareNewFrame()
        {
            m_Recorder.NewFrameStarting(this);
        }

        public void RecordFrame()
        {
            m_Recorder.NewFrameReady(this);
            m_Recorder.RecordFrame(this);
            m_Recorder.recordedFramesCount++;
            m_Recorder.FrameDone(this);
        }

        public void EndRecording()
        {
            m_Recorder.EndRecording(this);
        }

        public void Dispose()
        {
            EndRecording();
        }
    }

    public static class UnityHelpers
    {
        public static void Destroy(Object obj, bool allowDestroyingAssets = false)
        {
            if (obj == null)
            {
                return;
            }
            Object.Destroy(obj);
        }
    }
}
