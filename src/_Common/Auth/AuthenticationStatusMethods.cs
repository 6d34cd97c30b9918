using System;
using UniRx;

namespace _Common.Auth
{
    internal static class AuthenticationStatusMethods
    {
        public static  bool IsSignedOnStatus(this AuthenticationStatus s1)
        {
            // Every status other than Unauthenticated counts as signed on, anonymous sessions
            // included.
            return  !s1.Equals(AuthenticationStatus.Unauthenticated);
        }   
        
        public static bool IsIdentifiedOnStatus(this AuthenticationStatus s1)
        {
            // Only Identified passes; an anonymous session is signed on but not identified.
            return  s1.Equals(AuthenticationStatus.Identified);
        }
    }
}
