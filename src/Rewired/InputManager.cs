/*
 * Provides Rewired's runtime input manager, which reports Windows as the platform, never an
 * editor, and supplies the external tools object the base class asks for.
 */
namespace Rewired {
    using System.Text.RegularExpressions;
    using UnityEngine;

    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public sealed class InputManager : InputManager_Base {

        public InputManager() {
        }

        protected override void DetectPlatform() {

            // Input manager doesn't detect editors
            editorPlatform = Rewired.Platforms.EditorPlatform.None;

            platform = Rewired.Platforms.Platform.Unknown; // unknown by default
            webplayerPlatform = Rewired.Platforms.WebplayerPlatform.None;
            isEditor = false;

            string deviceName = SystemInfo.deviceName ?? string.Empty;
            string deviceModel = SystemInfo.deviceModel ?? string.Empty;

            // Overrides the Unknown default set above, so Windows is reported on every device.
            platform = Rewired.Platforms.Platform.Windows;

        }

        protected override void CheckRecompile() {
            // Runtime doesn't need this
        }

        /// <summary>
        /// A new ExternalTools instance is created on each call.
        /// </summary>
        protected override Rewired.Utils.Interfaces.IExternalTools GetExternalTools() {
            return new Rewired.Utils.ExternalTools();
        }

        /// <summary>
        /// Matches the pattern case-insensitively against the device name and then the model,
        /// returning true if either one matches.
        /// </summary>
        private bool CheckDeviceName(string searchPattern, string deviceName, string deviceModel) {
            return Regex.IsMatch(deviceName, searchPattern, RegexOptions.IgnoreCase) ||
                   Regex.IsMatch(deviceModel, searchPattern, RegexOptions.IgnoreCase);
        }
    }
}
