/*
 * Base for components driven by a selector widget's states; every hook does nothing except
 * InitialState, which falls back to DeselectedState.
 */
using UnityEngine;

namespace _Common
{
    public abstract class SelectorWidgetStateListener : MonoBehaviour
    {
        public virtual void InitialState(int idx, GameObject selectable)
        {
            DeselectedState();
        }

        public virtual void PressedState(){}
        public virtual void SelectedState(){}
        public virtual void DeselectedState(){}
        public virtual void HighlightedState(){}
        public virtual void UnsetHighlightedState(){}
    }
}
