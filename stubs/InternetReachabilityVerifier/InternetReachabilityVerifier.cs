// Stand-in for the InternetReachabilityVerifier asset: its status follows the device's
// connectivity as the host sets it (`net online|offline`). Going online passes through
// PendingVerification for one frame, as a verification does.
using UnityEngine;
using UnityEngine.Hosting;

public class InternetReachabilityVerifier : MonoBehaviour
{
    public enum Status { Offline, PendingVerification, Error, Mismatch, NetVerified }

    public delegate void StatusChangedDelegate(Status newStatus);
    public StatusChangedDelegate statusChangedDelegate;

    Status current = Status.PendingVerification;
    public Status status { get { return current; } }

    void Update()
    {
        var next = !HostInput.Online ? Status.Offline
            : current == Status.Offline ? Status.PendingVerification
            : Status.NetVerified;
        if (next == current) return;
        current = next;
        if (statusChangedDelegate != null) statusChangedDelegate(current);
    }

    public override string HostState() { return Camera.Join(base.HostState(), "status " + current); }
}
