/*
 * Holds the user name, password and authentication type for an HTTP request; they are set once in
 * a constructor and are read-only afterwards through private setters.
 */
namespace BestHTTP.Authentication
{
    public sealed class Credentials
    {
        /// <summary>
        /// The two-argument form sets Type to AuthenticationTypes.Unknown and otherwise stores the
        /// same values.
        /// </summary>
        public Credentials(string userName, string password)
            : this(AuthenticationTypes.Unknown, userName, password)
        {}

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
        /// Authentication's user name part
        /// </summary>
        public string UserName { get; private set; }

        /// <summary>
        /// Authentication's password part (may be null)
        /// </summary>
        public string Password { get; private set; }
    }
}
