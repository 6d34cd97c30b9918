/*
 * Extension methods that classify an AuthenticationStatus: any status other than Unauthenticated
 * counts as signed on, and only Identified counts as identified.
 */
using System;
using UniRx;

namespace _Common.Auth
{
    internal static class AuthenticationStatusMethods
    {
        public static  bool IsSignedOnStatus(this AuthenticationStatus status)
        {
            return  !status.Equals(AuthenticationStatus.Unauthenticated);
        }   
        
        public static bool IsIdentifiedOnStatus(this AuthenticationStatus status)
        {
            return  status.Equals(AuthenticationStatus.Identified);
        }
    }
}
