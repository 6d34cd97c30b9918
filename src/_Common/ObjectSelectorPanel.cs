/*
 * Builds one selector widget per entry in selectableObjects and keeps one of them selected. Each
 * widget passes state changes to every SelectorWidgetStateListener beneath it and reports clicks
 * as an index through OnSelected, which the panel routes into SetSelection. SetSelection deselects
 * the previous widget, marks the new one and hands the chosen GameObject to selectionListeners.
 * Start selects the first entry once every widget exists.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace _Common
{
    public class ObjectSelectorPanel : MonoBehaviour
    {
        public GameObject selectorWidgetPrefab;
        public GameObject[] selectableObjects;
        public UnityEvent<GameObject> selectionListeners;


        ObjectSelectorPanelWidget[] selectorWidgets;
        GameObject selected = null;
        ObjectSelectorPanelWidget selectedWidget;

        void Awake()
        {
            selectorWidgets = new ObjectSelectorPanelWidget[selectableObjects.Length];

            for (int i = 0; i < selectableObjects.Length; i++)
            {
                // Each widget is parented without keeping its world position, named by index and
                // given its index and object, so the index it later reports matches
                // selectableObjects.
                GameObject wgt = Instantiate(selectorWidgetPrefab);
                wgt.transform.SetParent(transform, false);
                wgt.name = "objSel" + i;

                ObjectSelectorPanelWidget o = wgt.GetComponent<ObjectSelectorPanelWidget>();
                o.Init();
                o.InitialState(i, selectableObjects[i]);
                o.OnSelected.AddListener(SetSelection);

                selectorWidgets[i] = o;
            }
        }

        void Start()
        {
            // Runs after every Awake, so the widgets built there exist; selecting index 0 needs at
            // least one selectable object.
            SetSelection(0);
        }

        /// <summary>
        /// selIdx indexes both arrays, which share one order; passing the current index deselects
        /// and then reselects that same widget.
        /// </summary>
        public void SetSelection(int selIdx)
        {
            if (selectedWidget != null)
            {
                selectedWidget.Deselect();
            }

            selected = selectableObjects[selIdx];
            selectedWidget = selectorWidgets[selIdx];
            selectedWidget.SelectedState();
            selectionListeners.Invoke(selected);
        }
    }

    public class ObjectSelectorPanelWidget : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [System.Serializable]
        public class SelectedEvent : UnityEvent<int>{}
        /// <summary>
        /// A serializable subclass, so the int event shows in the Inspector; the panel adds
        /// SetSelection as a listener at runtime.
        /// </summary>
        public SelectedEvent OnSelected;

        List<SelectorWidgetStateListener> transitions;
        /// <summary>
        /// -1 until InitialState assigns the widget's real index.
        /// </summary>
        int mySelectorIdx = -1;

        /// <summary>
        /// A standalone widget gets index 0 and no object; the panel's later Init and InitialState
        /// calls replace both.
        /// </summary>
        void Awake ()
        {
            Init();
            InitialState(0, (null));
        }

        // Needed for inline instantiation behavior or else 
        // cannot call InitialState on an inactive GameObject!!
        public void Init()
        {
            transitions = GetComponentsInChildren<SelectorWidgetStateListener>().ToList();
        }

        public void InitialState(int idx, GameObject selection)
        {
            mySelectorIdx = idx;

            foreach (var t in transitions)
            {
                t.InitialState(idx, selection);
            }
        }

        /// <summary>
        /// When the panel is listening, the event runs SetSelection first, which gives this widget
        /// SelectedState, and PressedState is applied after it.
        /// </summary>
        public void Press()
        {
            OnSelected.Invoke(mySelectorIdx);
            PressedState();
        }

        public void Select()
        {
            OnSelected.Invoke(mySelectorIdx);
            SelectedState();
        }

        public void PressedState()
        {
            foreach (var t in transitions)
            {
                t.PressedState();
            }
        }

        public void SelectedState()
        {
            foreach (var t in transitions)
            {
                t.SelectedState();
            }
        }

        public void Deselect()
        {
            foreach (var t in transitions)
            {
                t.DeselectedState();
            }
        }

        public void OnPointerEnter(PointerEventData ped)
        {
            foreach (var t in transitions)
            {
                t.HighlightedState();
            }
        }

        public void OnPointerExit(PointerEventData ped)
        {
            foreach (var t in transitions)
            {
                t.UnsetHighlightedState();
            }
        }
    }
}
