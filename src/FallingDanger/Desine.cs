using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace FallingDanger
{
    /** Desineje iskyla visi skinai
        * Kai paspaudziamas mygtukas i desine musu uzrasas pasikeicia i reikiama:
        * Naudojamas masyvo metodas, kuri dar ir gali papildyt musu kolekcija
        * Desine mygtukas dar yra nustatomas ikad ant paskutiniojo elemento mes nemategtume desines mygtuko
        * Kai mygtukas desine nuspaudziamas imartinama tol kol pasiekia paskutini elementa
    */
    
    public class Desine : MonoBehaviour
    {
        //Skinu paveiksliukai
        private GameObject default_thumbnail;
        private GameObject  beach_thumbnail;
        private GameObject astronauts_thumbnail;
        private GameObject angels_thumbnail;
        private GameObject rockers_thumbnail;
        private GameObject spooky_thumbnail;

        //Skinu mygtukai
        private GameObject default_button;
        private GameObject beach_button;
        private GameObject astronaut_button;
        private GameObject angel_button;
        private GameObject rocker_button;
        private GameObject spooky_button;

        //Paveiksliu vieta
        private GameObject[] sequence;
        //Mygtuku vieta
        private GameObject[] sequence_buttons;

        /// <summary>
        /// Static so Kaire reads and changes the same position. It keeps its value while the app
        /// runs, which is why Start clamps it instead of resetting it.
        /// </summary>
        public static int _idx;

        private Image _btnImage;

        /// <summary>
        /// Looked up once on first use and cached for the per-frame toggling below.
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

        // Start is called before the first frame update
        void Start()
        {
            //Nudaryti guiObjektus (paveiksliukus) kuri jie tures
            default_thumbnail = FD_References.Instance.defaults;
            beach_thumbnail = FD_References.Instance.beachs;
            astronauts_thumbnail = FD_References.Instance.astronauts;
            angels_thumbnail = FD_References.Instance.angels;
            rockers_thumbnail = FD_References.Instance.rockers;
            spooky_thumbnail = FD_References.Instance.spookys;

            //Nudaryti guiObjektus (mygtukai) kuri jie tures
            default_button = FD_References.Instance.DefaultB;
            beach_button = FD_References.Instance.BeachB;
            astronaut_button = FD_References.Instance.AstronautB;
            angel_button = FD_References.Instance.AngelB;
            rocker_button = FD_References.Instance.RockerB;
            spooky_button = FD_References.Instance.SpookyB;

            //Vizualiai isjungti objektus kai jie neskirti inicialiam zaidimo pavaidimui
            beach_thumbnail.SetActive(false);
            astronauts_thumbnail.SetActive(false);
            angels_thumbnail.SetActive(false);
            rockers_thumbnail.SetActive(false);
            spooky_thumbnail.SetActive(false);

            beach_button.SetActive(false);
            astronaut_button.SetActive(false);
            angel_button.SetActive(false);
            rocker_button.SetActive(false);
            spooky_button.SetActive(false);

            //Sukuriamas masyvas visiems skinu paveiksliukams
            sequence = new GameObject[] { default_thumbnail, beach_thumbnail, rockers_thumbnail, spooky_thumbnail, angels_thumbnail, astronauts_thumbnail };
            //Sukuriamas masyvas visiems mygtukams
            sequence_buttons = new GameObject[] { default_button, beach_button, rocker_button, spooky_button, angel_button, astronaut_button };
            
            // Both arrays are index-aligned: entry i of sequence is the picture for button i, and
            // their order (default, beach, rocker, spooky, angel, astronaut) is the browse order.
            foreach (GameObject g in sequence)
            {
                g.SetActive(false);
            }
            foreach (GameObject s in sequence_buttons)
            {
                s.SetActive(false);
            }
            int skinasPref = PlayerPrefs.GetInt("skinPref",1);
            Debug.Log("selected skin is "+_idx);
            // Clamping keeps a stale or out-of-range index inside the six entries; for example 9
            // becomes 5 and -1 becomes 0.
            _idx = Mathf.Clamp(_idx, 0, sequence.Length - 1);
            GameObject pic = sequence[_idx];
            GameObject button = sequence_buttons[_idx];
            pic.SetActive(true);
            button.SetActive(true);
            sequence[_idx].SetActive(true);
            sequence_buttons[_idx].SetActive(true);
        }

        // Update is called once per frame
        void Update()
        {
            // Every frame, all slots but _idx are hidden and that slot is shown. The arrows
            // therefore only change the index, and the visible outfit follows on the next Update.
            for (int i = 0; i < sequence.Length; i++)
            {
                if (i != _idx)
                {
                    sequence[i].SetActive(false);
                    sequence_buttons[i].SetActive(false);
                }
            }
            sequence[_idx].SetActive(true);
            sequence_buttons[_idx].SetActive(true);

            // Hides this right arrow on the last entry (index 5 of 6) so it cannot be pressed past
            // the end.
            if (_idx >= sequence.Length - 1)
            {
                ButtonImage.enabled = false;
            }
            else
            {
                ButtonImage.enabled = true;
            }
        }

        public void Desines()
        {
            // This upper bound pairs with the lower bound in Kaire; together they keep _idx within
            // 0 to sequence.Length - 1.
            if(_idx < sequence.Length - 1)
            {
                _idx++;
            }
        }
    }
}
