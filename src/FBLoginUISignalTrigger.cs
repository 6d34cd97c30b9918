/*
 * Clicking this object's Button fires the Facebook-link request signal, with callbacks that fire
 * the signed-on signal on success or the error signal on failure.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using _Common.Auth;
using _Common.Logging.Signals;
using _Common.UI.Signals.Authentication;
using Zenject;

public class FBLoginUISignalTrigger : MonoBehaviour 
{
    [Inject]
    UIRequestFacebookLinkSignal uiTriggerSignal;

    [Inject]
    AuthStatusIdentifiedSignOnSignal signedOnSignal;

    [Inject]
    ErrorHandlerSignal errorSignal;

    void Awake ()
    {
        // The error string is both the signal's message and the wrapped Exception's message.
        GetComponent<Button>().OnClickAsObservable()
                              .Subscribe(
                                    (_) =>
                                        uiTriggerSignal.Fire(
                                            () => signedOnSignal.Fire(),
                                            (err) => errorSignal.Fire(err, new Exception(err))
                                        )
                              );
    }
}
