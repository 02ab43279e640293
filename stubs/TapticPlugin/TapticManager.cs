// Stand-in for the TapticPlugin (iOS haptics): there is no vibration device here, so Impact does nothing.
namespace TapticPlugin
{
    public enum ImpactFeedback
    {
        Light,
        Medium,
        Heavy
    }

    public static class TapticManager
    {
        public static void Impact(ImpactFeedback feedback)
        {
        }
    }
}
