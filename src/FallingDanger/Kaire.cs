/*
 * Steps the skin carousel left through the static index shared with Desine. Update hides this
 * button's Image while the index is 0 or lower, and Kaires decrements it only while it is above 0,
 * so this class never moves the index below 0.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace FallingDanger
{
    public class Kaire : MonoBehaviour
    {

        private Image _btnImage;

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

        // Update is called once per frame
        void Update()
        {
            if (Desine._idx <= 0)
            {
                ButtonImage.enabled = false;
            }
            else
            {
                ButtonImage.enabled = true;
            }
        }

        public void Kaires()
        {
            if (Desine._idx > 0)
            {
                Desine._idx--;

            }
        }
    }

}
