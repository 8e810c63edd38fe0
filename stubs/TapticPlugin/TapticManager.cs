// Stands in for the haptic feedback plugin (a device): an impact does nothing here.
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
