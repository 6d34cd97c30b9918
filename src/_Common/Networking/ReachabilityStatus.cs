namespace _Common.Networking
{
	/// <summary>
	/// The reachability of the network, one value for each InternetReachabilityVerifier status.
	/// </summary>
	public enum ReachabilityStatus
	{
		Offline,
		PendingVerification,
		Error,
		Mismatch,
		NetVerified
	}
}
