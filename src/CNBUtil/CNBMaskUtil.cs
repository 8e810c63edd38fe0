/*
 * Opens one CNBMaskView through WindowManagerV2, doing nothing if GetView already finds it under
 * 4. CloseView closes under that same 4.
 */
namespace CNBUtil
{
    public static class CNBMaskUtil
    {
        public static void ShowMask()
        {
            if (WindowManagerV2.GetView("CNBMaskView", 4)) return;
            WindowManagerV2.ShowView("CNBMaskView", 4, true, true, true, 99);
        }

        public static void CloseMask()
        {
            WindowManagerV2.CloseView(4);
        }
    }
}
