/*
 * Sets alpha, interactable and blocksRaycasts together for shown and hidden states, and reports
 * visibility through Active, which Toggle reads to flip between them.
 */
using UnityEngine;

namespace _Common
{
    /// <summary>
    /// Toggles a CanvasGroup instantly between fully shown and fully hidden. The fade times are not
    /// used.
    /// </summary>
    [RequireComponent(typeof(CanvasGroup))]
    public class CanvasGroupControl : MonoBehaviour
    {
        public float fadeInTime = 0.666f;
        public float fadeoutTime = 1.222f;

        private CanvasGroup m_Group;
        private CanvasGroup Group
        {
            get
            {
                if (m_Group == null)
                {
                    m_Group = GetComponent<CanvasGroup>();
                }

                return m_Group;
            }
        }

        public void Show()
        {
            Group.alpha = 1.0f;
            Group.interactable = true;
            Group.blocksRaycasts = true;
        }

        public void Hide()
        {
            Group.alpha = 0.0f;
            Group.interactable = false;
            Group.blocksRaycasts = false;

        }

        /// <summary>
        /// Alpha is ignored here: alpha 0 with both flags on counts as active, and interactable
        /// alone counts as inactive, so Toggle would call Show.
        /// </summary>
        public bool Active
        {
            get
            {
                return Group.interactable && Group.blocksRaycasts;
            }
        }

        public void Toggle()
        {
            if (Active)
            {
                Hide();
            }
            else 
            {
                Show();
            }
        }

        void UpdateAlpha(float a)
        {
            Group.alpha = a;
        }
    }
}
