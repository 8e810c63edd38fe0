/*
 * Holds one set of login details, an authentication type plus user name and password, fixed at
 * construction because every property setter is private.
 */
namespace BestHTTP.Authentication
{
    public sealed class Credentials
    {
        /// <summary>
        /// Chains to the three-argument constructor with AuthenticationTypes.Unknown as the type.
        /// </summary>
        public Credentials(string userName, string password) : this(AuthenticationTypes.Unknown, userName, password)
        { }

        public Credentials(AuthenticationTypes type, string userName, string password)
        {
            this.Type = type;
            this.UserName = userName;
            this.Password = password;
        }

        /// <summary>
        /// Authentication type.
        /// </summary>
        public AuthenticationTypes Type { get; private set; }

        /// <summary>
        /// UserName to use.
        /// </summary>
        public string UserName { get; private set; }

        /// <summary>
        /// Password to use.
        /// </summary>
        public string Password { get; private set; }
    }
}
