namespace GiftClient
{
    /// <summary>
    /// One remote on/off switch.
    /// </summary>
    public class GiftSingleSwitcher
    {
        public bool enable;
    }
}
