namespace BestHTTP.Authentication
{
    /// <summary>
    /// Type of the Authentication.
    /// </summary>
    public enum AuthenticationTypes
    {
        /// <summary>
        /// The type is not known yet.
        /// </summary>
        Unknown,
    }
}
