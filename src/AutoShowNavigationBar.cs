/*
 * Shows and hides this object's panel in response to event-manager messages, two-finger swipes and
 * scene changes. OnEnable subscribes to the show and hide events, which go straight to the panel's
 * transitions, plus the swipe event and the active-scene callback, and OnDisable removes the same
 * set. The panel starts hidden in Start and is hidden again on every active scene change. Show
 * first makes sure an EventSystem exists so the panel can receive UI input.
 */
using _Common;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Zenject;
using System.Collections.Generic;

[RequireComponent(typeof(_Common.UIPanelControl))]
  public class AutoShowNavigationBar : MonoBehaviour
  {
      [Inject]
      private ToyboxSettings m_ToyboxSettings;
    
      [Inject]
      private EventManager _eventManager;

      /// <summary>
      /// Public event names other components fire through the event manager; OnEnable binds them
      /// directly to Panel.TransitionIn and Panel.TransitionOut.
      /// </summary>
      public static string showToyboxNavBarEventName = "showToyboxNavBar";
      public static string hideToyboxNavBarEventName = "hideToyboxNavBar";

      public GameObject eventSystemPrefab;

      private _Common.UIPanelControl panel;
      private _Common.UIPanelControl Panel
      {
          get
          {
              panel = panel ?? GetComponent<UIPanelControl>();

              return panel;
          }
      }


      /// <summary>
      /// Reads the "SwipeDirection" entry, and the dictionary indexer throws if that key is absent.
      /// Only "down" shows the bar; "up", any other text, or a non-string value (which "as string"
      /// turns into null) all hide it.
      /// </summary>
      public void SwipeActionEventRespond(Dictionary<string, object> args)
      {
          switch(args["SwipeDirection"] as string)
          {
                case "up":
                {
                    Hide();
                    break;
                }
                case "down":
                {
                    Show();
                    break;
                }

                default:
                {
                    Hide();
                    break;
                }
          }
      }

      void Start()
      {
          // Ensure we're off initially.
          Hide();
      }

      public void Show()
      {
          EnsureUIEventSystemIsPresent();
          Panel.TransitionIn();
      }

      public void Hide()
      {
          Panel.TransitionOut();
      }

      void OnEnable()
      {
           SceneManager.activeSceneChanged += ActiveSceneChangedDelegate;
           _eventManager.StartListening(showToyboxNavBarEventName, Panel.TransitionIn);
           _eventManager.StartListening(hideToyboxNavBarEventName, Panel.TransitionOut);
           _eventManager.StartListening(Capsules.TwoFingerSwipeActionEventTrigger.twoFingerSwipeActionEventName, SwipeActionEventRespond);
      }

      void OnDisable()
      {
           SceneManager.activeSceneChanged -= ActiveSceneChangedDelegate;
           // Method-group delegates built from the same panel instance and method compare equal,
           // so these removals match the delegates added in OnEnable.
           _eventManager.StopListening(showToyboxNavBarEventName, Panel.TransitionIn);
           _eventManager.StopListening(hideToyboxNavBarEventName, Panel.TransitionOut);
           _eventManager.StopListening(Capsules.TwoFingerSwipeActionEventTrigger.twoFingerSwipeActionEventName, SwipeActionEventRespond);
      }

      private void ActiveSceneChangedDelegate(Scene previous, Scene next)
      {
          // Ensure we hide the Toybox Navigation Bar by default.
          Hide();
      }

      // Create the UI Event System if it isn't present already.
      void EnsureUIEventSystemIsPresent()
      {
          EventSystem found = FindObjectOfType<EventSystem>();

          // FindObjectOfType returns null when no active EventSystem exists; only then is one
          // spawned from the prefab, so repeated Show calls add no duplicates.
          if (found == null)
          {
            Instantiate(eventSystemPrefab);
          }
      }
  }
