// Stand-in for Unity's WWW (UnityEngine) and the UnityEngine.Networking namespace: there is no network, so every request is
// done at once and reports an error.
namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, System.IDisposable
    {
        public WWW(string url)
        {
        }

        public string error
        {
            get { return "Cannot resolve destination host"; }
        }

        public Texture2D texture
        {
            get { return null; }
        }

        public override bool keepWaiting
        {
            get { return false; }
        }

        public void Dispose()
        {
        }
    }
}

namespace UnityEngine.Networking
{
    // Placeholder so the namespace exists; web requests are not stood in for.
    public sealed class UnityWebRequest
    {
        private UnityWebRequest()
        {
        }
    }
}
