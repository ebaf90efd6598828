/*
 * Unknown is member 0, the default before Basic or Digest is chosen.
 */
namespace BestHTTP.Authentication
{
    /// <summary>
    /// Authentication method the client try use.
    /// </summary>
    public enum AuthenticationTypes
    {
        Unknown,
        Basic,
        Digest
    }
}
