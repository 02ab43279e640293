// Stand-in for Rewired's InputManager_Base, platform enums and external-tools types (Rewired, Rewired.Platforms, Rewired.Utils).
using UnityEngine;

namespace Rewired.Platforms
{
    public enum EditorPlatform
    {
        None,
        Windows,
        OSX,
        Linux
    }

    public enum Platform
    {
        Unknown,
        Windows,
        OSX,
        Linux
    }

    public enum WebplayerPlatform
    {
        None,
        Windows,
        OSX,
        Linux
    }
}

namespace Rewired.Utils.Interfaces
{
    public interface IExternalTools
    {
    }
}

namespace Rewired.Utils
{
    public class ExternalTools : Interfaces.IExternalTools
    {
    }
}

namespace Rewired
{
    public abstract class InputManager_Base : MonoBehaviour
    {
        protected Platforms.EditorPlatform editorPlatform;
        protected Platforms.Platform platform;
        protected Platforms.WebplayerPlatform webplayerPlatform;
        protected bool isEditor;

        protected abstract void DetectPlatform();

        protected abstract void CheckRecompile();

        protected abstract Utils.Interfaces.IExternalTools GetExternalTools();

        void Awake()
        {
            DetectPlatform();
            CheckRecompile();
            GetExternalTools();
        }
    }
}
