/*
 * Three sign-on states: none, anonymous, or tied to an identity.
 */
namespace _Common.Auth
{
    public enum AuthenticationStatus
    {
        Unauthenticated,
        Anonymous,
        Identified
    }
}
