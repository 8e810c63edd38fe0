namespace CNBUtil
{
    /// <summary>
    /// What CNBCoinAnimationUtil.BlastParticleEffect flies to the user package.
    /// </summary>
    public enum AnimationType
    {
        coin,
        diamond
    }
}
