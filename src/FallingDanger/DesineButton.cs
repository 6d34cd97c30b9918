/*
 * Steps forward through eight map panels taken from FD_References, keeping one shown at a time.
 * The static _idx is shared by every instance and marks the shown panel. Desine hides the current
 * panel and shows the next one, and Update hides this button's own image once the last panel is
 * reached.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FallingDanger
{
    public class DesineButton : MonoBehaviour
    {
        GameObject default_;
        GameObject desert;
        GameObject winter;
        GameObject swamp;
        GameObject beach;
        GameObject spooky;
        GameObject heaven;
        GameObject space;

        GameObject[] sequence;

        public static int _idx;

        private Image _btnImage;

        /// <summary>
        /// Looks up the Image on first use and caches it for later frames.
        /// </summary>
        private Image ButtonImage
        {
            get
            {
                if (_btnImage == null)
                {
                    _btnImage = GetComponent<Image>();
                }
                return _btnImage;
            }
        }

        private void Awake()
        {
            default_ = FD_References.Instance.Default;
            desert = FD_References.Instance.Desert;
            winter = FD_References.Instance.Winter;
            swamp = FD_References.Instance.Swamp;
            beach = FD_References.Instance.Island;
            spooky = FD_References.Instance.Spooky;
            heaven = FD_References.Instance.Heaven;
            space = FD_References.Instance.Space;

            // This order decides which panel each _idx value shows: 0 is default_ and 7 is space.
            sequence = new[]
            {
                default_,
                desert,
                winter,
                swamp,
                beach,
                spooky,
                heaven,
                space
            };
        }

        void Update()
        {
            // With eight panels, the image is hidden from _idx 7 on.
            if (_idx >= sequence.Length - 1)
            {
                ButtonImage.enabled = false;
            }
            else
            {
                ButtonImage.enabled = true;
            }
        }

        /// <summary>
        /// Set the indice and the active gameObject in the sequence.
        /// </summary>
        public void Desine()
        {
            // Stops at index 7, so _idx never goes past the end of the array.
            if (_idx < sequence.Length - 1)
            {
                sequence[_idx].SetActive(false);
                _idx++;
                sequence[_idx].SetActive(true);
            }
        }
    }
}
