/*
 * Switches between two panels on a vertical drag. After the first begin-drag, drag deltas are
 * summed for up to dragScanLimitMillis. If the vertical total exceeds dragTriggerThreshold, a
 * negative total brings panelTop in and a positive one brings panelBottom in. On completion the
 * chain rebinds itself, so each gesture is judged on its own.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.EventSystems;
using _Common;

public class TwoPageVerticalSwipe : MonoBehaviour
{
    UniRx.Triggers.ObservableDragTrigger _onDrag;
    UniRx.Triggers.ObservableDragTrigger onDrag
    {
        get 
        {
            if (_onDrag == null)
            {
                _onDrag = GetComponent<ObservableDragTrigger>();
            }
            return _onDrag;
        }
    }

    UniRx.Triggers.ObservableBeginDragTrigger _onBeginDrag;
    UniRx.Triggers.ObservableBeginDragTrigger onBeginDrag
    {
        get
        {
            if (_onBeginDrag == null)
            {
                _onBeginDrag = GetComponent<ObservableBeginDragTrigger>();
            }
            return _onBeginDrag;
        }
    }

    public UIPanelControl panelTop;
    public UIPanelControl panelBottom;

    public double dragScanLimitMillis = 250d;
    public float dragTriggerThreshold = 30.0f;

    void BindSwipePageAction()
    {
        // Amb keeps whichever source emits first: if no drag arrives within the window, the
        // delayed zero wins. Aggregate then always has a value, and a zero total triggers nothing.
        onBeginDrag.OnBeginDragAsObservable()
           .Take(1)
           .ContinueWith(
               onDrag.OnDragAsObservable()
                     .Select(
                         (PointerEventData pev) => pev.delta
                     )
                     .Take(TimeSpan.FromMilliseconds(dragScanLimitMillis))
                     .Amb(
                          Observable.Return(Vector2.zero)
                                    .Delay(TimeSpan.FromMilliseconds(dragScanLimitMillis))
                     )
                     .Aggregate((d1, d2) => d1 + d2)
            )
           .Subscribe(
               (delta) => {
                           // Example: deltas (0,-12) and (0,-25) sum to y = -37, and |-37| > 30,
                           // so panelTop transitions in and panelBottom out.
                           if (Mathf.Abs(delta.y) > dragTriggerThreshold)
                           {
                               if (Mathf.Sign(delta.y) < 0)
                               {
                                   panelTop.TransitionIn();
                                   panelBottom.TransitionOut();
                               }
                               else if (Mathf.Sign(delta.y) > 0)
                               {
                                   panelBottom.TransitionIn();
                                   panelTop.TransitionOut();
                               }                           
                           }
                       },
                () =>
                {
                    // Reset the flow of the presentation.
                    BindSwipePageAction();
                }
           );
    }

    void Start()
    {
        BindSwipePageAction();
    }
}
