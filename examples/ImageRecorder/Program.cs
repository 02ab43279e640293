// Does the Recorder's part for the image recorder plug-in: makes its settings with the screen-capture input, the output
// folder and format from the command line, and runs a recording session over N frames of the engine stand-in's frame loop.
// Usage: FOLDER PNG|JPEG|EXR FRAMES (see README.md).
using System;
using UnityEngine;
using UnityEngine.Recorder;
using UnityEngine.Recorder.Input;

namespace Examples
{
    public static class ImageRecording
    {
        public static int Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.Error.WriteLine("usage: FOLDER PNG|JPEG|EXR FRAMES");
                return 2;
            }
            ImageRecorderSettings settings = new ImageRecorderSettings();
            settings.m_OutputFormat = (PNGRecordeOutputFormat)Enum.Parse(typeof(PNGRecordeOutputFormat), args[1], true);
            settings.m_DestinationPath.root = OutputPath.ERoot.Absolute;
            settings.m_DestinationPath.leaf = args[0];
            settings.inputsSettings.Add(new ScreenCaptureInputSettings());
            using (RecordingSession session = new RecordingSession(new ImageRecorder { settings = settings }))
            {
                session.SessionCreated();
                if (!session.BeginRecording())
                {
                    return 1;
                }
                for (int frame = int.Parse(args[2]); frame > 0; frame--)
                {
                    session.PrepareNewFrame();
                    EngineLoop.Step();
                    session.RecordFrame();
                }
            }
            return 0;
        }
    }
}
