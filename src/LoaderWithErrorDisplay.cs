/*
 * Drives a loading overlay from two reactive properties: IsLoading disables the canvas group's
 * interaction and shows the spinner, and a non-empty ErrorMessage shows the error panel and its
 * text. DoAsyncWithErrorCatch wraps a coroutine in these states. Awake must run before any state
 * method, because it creates both properties.
 */
using System;
using System.Collections;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class LoaderWithErrorDisplay : MonoBehaviour
{
    public CanvasGroup myCanvasGroup;
    public GameObject  errorDisplay;
    public GameObject  spinnerAnimation;
    public Text        errorOut;
    public Button      closeButton;

    public ReactiveProperty<bool> IsLoading
    {
        get;
        set;
    }

    public ReactiveProperty<string> ErrorMessage
    {
        get;
        set;
    }

    void Awake()
    {
        ErrorMessage = new ReactiveProperty<string>(string.Empty);

        // ReactiveProperty pushes its current value on subscription, so at Awake the error display
        // starts hidden, the spinner off and the group interactable.
        ErrorMessage.Subscribe(
            (message) =>
            {
                if (errorDisplay != null)
                {
                    errorDisplay.SetActive(!string.IsNullOrEmpty(message));
                }
            }
        );

        ErrorMessage.SubscribeToText(errorOut);

        IsLoading = new ReactiveProperty<bool>(false);
        IsLoading.Subscribe(
            (_) => 
            {
                if (myCanvasGroup != null)
                {
                    myCanvasGroup.interactable = !IsLoading.Value;
                }

                if (spinnerAnimation != null)
                {
                    spinnerAnimation.SetActive(IsLoading.Value);
                }
            }
        );

        // Closing deactivates this whole GameObject, not just the error display.
        closeButton.OnClickAsObservable()
                   .Subscribe(
                       (_) =>
                       {
                            gameObject.SetActive(false);
                       }
        );
    }

    /// <summary>
    /// The coroutine's last yielded value is its result: after yield return "timeout", Current is
    /// that string and goes to Error; any other last value counts as success.
    /// </summary>
    public IEnumerator DoAsyncWithErrorCatch(IEnumerator asyncProc)
    {
        Loading();

        yield return StartCoroutine(asyncProc);

        // check if the caller is returning an error
        if (asyncProc.Current is String)
        {
            Error(asyncProc.Current as String);
        }
        else
        {
            Idle();
            Success();
        }
    }

    /// <summary>Do nothing</summary>
    public void Idle()
    {
        // ForceNotify reruns subscribers even when the value is unchanged, so repeating a state
        // still refreshes the UI.
        IsLoading.SetValueAndForceNotify(false);
        ErrorMessage.SetValueAndForceNotify(string.Empty);
    }

    /// <summary>Begin loading</summary>
    public void Loading()
    {
        IsLoading.SetValueAndForceNotify(true);
        ErrorMessage.SetValueAndForceNotify(string.Empty);
    }

    /// <summary>loaded with success</summary>
    public void Success()
    {
        IsLoading.SetValueAndForceNotify(false);
        ErrorMessage.SetValueAndForceNotify(string.Empty);
    }

    /// <summary>load failed with error</summary>
    public void Error(string error)
    {
        IsLoading.SetValueAndForceNotify(false);
        ErrorMessage.SetValueAndForceNotify(error);
    }
}
