/*
 * Settings that select the screen-capture input. The overridden inputType names which input class
 * belongs with these settings, and the validity check accepts any configuration.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Recorder.Input.Utilities;
using UnityEngine.Rendering;

namespace UnityEngine.Recorder.Input
{
    /// <summary>
    /// The ScreenCaptureInputSettings class is used to setup the ScreenCaptureInput and grab the pixels of the final screen buffer.
    /// </summary>
    public class ScreenCaptureInputSettings : ImageInputSettings
    {
        /// <summary>
        /// Constructs the settings object for the screen capture input.
        /// </summary>
        public ScreenCaptureInputSettings()
        {
        }

        /// <summary>
        /// Returns the ScreenCaptureInput type so the system inits the correct type of input object from these settings.
        /// </summary>
        public override Type inputType
        {
            // Returns a type rather than an instance, so constructing the ScreenCaptureInput is
            // left to the caller.
            get { return typeof(ScreenCaptureInput); }
        }

        /// <summary>
        /// Return true if the settings are valid for capture.
        /// </summary>
        /// <param name="errors">A list of errors that will explain why validity test failed.</param>
        /// <returns></returns>
        public override bool ValidityCheck(List<string> errors)
        {
            // Nothing is checked, so errors is never filled and every configuration passes.
            return true;
        }
    }
}
