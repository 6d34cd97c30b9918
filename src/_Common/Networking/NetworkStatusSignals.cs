/*
 * Declares three reachability signals: a change signal carrying the previous and current status,
 * and argument-free signals for gaining and losing verified reachability.
 */
using UnityEngine;
using Zenject;
using _Common.Signals;

namespace _Common.Networking
{
	public class NetworkStatusSignalsInstaller : Installer<NetworkStatusSignalsInstaller>
    {
		public override void InstallBindings()
		{
			Container.DeclareSignal<ReachabilityChangedSignal>();
			Container.DeclareSignal<ReachabilityVerifiedSignal>();
			Container.DeclareSignal<ReachabilityLostSignal>();
		}
    }

	/// <summary>
	/// NetworkReachabilitySignaler fires this on every verifier update, pending ones included,
	/// passing the previous status and then the current one.
	/// </summary>
	public class ReachabilityChangedSignal : 
		Signal<IValue<ReachabilityStatus>, IValue<ReachabilityStatus>, ReachabilityChangedSignal>
	{
	}

	public class ReachabilityVerifiedSignal : 
		Signal<ReachabilityVerifiedSignal>
	{
	}

	public class ReachabilityLostSignal : 
		Signal<ReachabilityLostSignal>
	{
	}
}
