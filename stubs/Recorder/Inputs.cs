// Stand-in for the Unity Recorder 0.x inputs (UnityEngine.Recorder.Input): input base classes and a screen-capture input giving a blank screen-sized Texture2D.
using System;
using System.Collections.Generic;

namespace UnityEngine.Recorder.Input
{
    public abstract class RecorderInputSettings
    {
        public abstract Type inputType { get; }

        public virtual bool ValidityCheck(List<string> errors)
        {
            return true;
        }
    }

    public abstract class ImageInputSettings : RecorderInputSettings
    {
    }

    public class RecorderInput : IDisposable
    {
        public virtual void SessionCreated(RecordingSession session)
        {
        }

        public virtual void BeginRecording(RecordingSession session)
        {
        }

        public virtual void NewFrameStarting(RecordingSession session)
        {
        }

        public virtual void NewFrameReady(RecordingSession session)
        {
        }

        public virtual void FrameDone(RecordingSession session)
        {
        }

        public virtual void EndRecording(RecordingSession session)
        {
        }

        public virtual void Dispose()
        {
        }
    }

    public abstract class BaseRenderTextureInput : RecorderInput
    {
        public RenderTexture outputRT { get; set; }
    }

    public class ScreenCaptureInput : RecorderInput
    {
        public Texture2D image { get; private set; }

        public override void NewFrameReady(RecordingSession session)
        {
            int width = Screen.width > 0 ? Screen.width : 640;
            int height = Screen.height > 0 ? Screen.height : 360;
            if (image == null || image.width != width || image.height != height)
            {
                image = new Texture2D(width, height, TextureFormat.RGBA32, false);
            }
        }
    }
}

namespace UnityEngine.Recorder.Input.Utilities
{
    // Placeholder: the game imports this namespace but uses nothing from it.
    internal static class Placeholder
    {
    }
}
