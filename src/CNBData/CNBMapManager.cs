/*
 * Holds a public current stage, starting at 0, and StageItems set to 10.
 */
namespace CNBData
{
    public class CNBMapManager :MonoSingleton<CNBMapManager>
    {
        public int CurStage =0;
        public int StageItems = 10;
    }
}
