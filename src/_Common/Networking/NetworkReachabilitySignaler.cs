using UnityEngine;
using Zenject;
using System;
using _Common.Signals;

namespace _Common.Networking
{
	/// <summary>
	/// Turns verifier status changes into signals. The lost and verified signals fire only on
	/// transitions.
	/// </summary>
	public class NetworkReachabilitySignaler : IInitializable, IDisposable {

		[Inject] ReachabilityChangedSignal _netStatusChangeSignal;
		[Inject] ReachabilityVerifiedSignal _netVerifiedSignal;
		[Inject] ReachabilityLostSignal _netLostSignal;

		[Inject] InternetReachabilityVerifier verifier;

		public bool IsReachable { 
			get { return curStatus.Equals (ReachabilityStatus.NetVerified); }
		}

		/// <summary>
		/// All three statuses start at the enum default until the first change.
		/// </summary>
		ReachabilityStatus prevStatus, curStatus, settledStatus;

		public void Initialize()
		{
			verifier.statusChangedDelegate += VerifierStatusChangeDelegate;
		}

		/// <summary>
		/// Unsubscribing here keeps the verifier from calling into a disposed signaler.
		/// </summary>
		public void Dispose()
		{
			verifier.statusChangedDelegate -= VerifierStatusChangeDelegate;
		}

		void VerifierStatusChangeDelegate(InternetReachabilityVerifier.Status status)
		{
			this.prevStatus = this.curStatus;
			this.curStatus = ReachabilityStatusMethods.FromIRVStatus (status);

			Debug.Log (string.Format ("Network Status Changed: {0}, {1}, {2}", status.ToString (), this.prevStatus.ToString (), this.curStatus.ToString ()));

			// The changed signal fires on every update, including pending ones.
			_netStatusChangeSignal.Fire (
				new IValue<ReachabilityStatus> (this.prevStatus),
				new IValue<ReachabilityStatus> (this.curStatus)
			);

			// Pending updates skip the transition checks, which compare with the last status that
			// was not pending, so a loss after a pending update is still seen.
			if (this.curStatus.IsPendingStatus()) { return; }

			if (this.settledStatus.IsReachableStatus() && !this.curStatus.IsReachableStatus())
			{
				Debug.Log ("Firing NetLost signal");
				_netLostSignal.Fire ();
			}

			if (!this.settledStatus.IsReachableStatus() && this.curStatus.IsReachableStatus())
			{
				Debug.Log ("Firing NetVerified signal");
				_netVerifiedSignal.Fire ();
			}
			this.settledStatus = this.curStatus;
		}
	}
}
