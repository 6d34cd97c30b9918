/*
 * Extension methods that classify ReachabilityStatus values and translate
 * InternetReachabilityVerifier.Status into ReachabilityStatus.
 */
using UnityEngine;
using Zenject;
using System;
using _Common.Signals;

namespace _Common.Networking
{
	public static class ReachabilityStatusMethods 
	{
		public static bool IsReachableStatus(this ReachabilityStatus status)
		{
			// Only NetVerified counts as reachable; every other value is treated as unreachable.
			return status.Equals (ReachabilityStatus.NetVerified);
		}

		public static bool IsPendingStatus(this ReachabilityStatus status)
		{
			return status.Equals (ReachabilityStatus.PendingVerification);
		}

		/// <summary>
		/// Maps the five named verifier statuses one to one onto the ReachabilityStatus member of
		/// the same name.
		/// </summary>
		public static ReachabilityStatus FromIRVStatus(this InternetReachabilityVerifier.Status status)
		{
			switch (status)
			{
			case InternetReachabilityVerifier.Status.Error: 
				return ReachabilityStatus.Error;

			case InternetReachabilityVerifier.Status.Mismatch: 
				return ReachabilityStatus.Mismatch;

			case InternetReachabilityVerifier.Status.NetVerified:
				return ReachabilityStatus.NetVerified;

			case InternetReachabilityVerifier.Status.Offline: 
				return ReachabilityStatus.Offline;

			case InternetReachabilityVerifier.Status.PendingVerification:
				return ReachabilityStatus.PendingVerification;

			// Any other verifier value falls back to Offline, so it is treated as unreachable and
			// settled rather than pending.
			default:
				return ReachabilityStatus.Offline;
			}
		}
	}
}
