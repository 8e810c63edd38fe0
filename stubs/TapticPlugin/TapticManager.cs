// Stands in for the haptic feedback plugin (a device): it counts the impacts asked for.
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
        public static int ImpactCount;
        public static ImpactFeedback LastImpact;

        public static void Impact(ImpactFeedback feedback)
        {
            ImpactCount++;
            LastImpact = feedback;
        }
    }
}
