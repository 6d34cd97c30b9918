using UnityEngine;

namespace Hexapipe
{
    /// <summary>
    /// One hex tile of the board. soilID is the prefab's own: 0 for the off-board tile and the
    /// lake or sprout tile (a lake keeps its water, a sprout is an end), 2 to 13 for the pipe
    /// shapes, 14 for the linked fan tiles. The collisionCheck colliders are the pipe ends, and
    /// the dirty children "dirty1".."dirtyN" follow their order. A tap turns the tile 60 degrees.
    /// </summary>
    public class Soil : MonoBehaviour
    {
        public int soilID;
        public int polutionID;
        public int purifierID;
        public bool hasWater;
        public bool hasPolution;
        public bool hasPurifier;
        public GameObject collisionCheck;
        public GameObject dirty;
        public GameObject polution;
        public GameObject purifier;
        // The fan that turns while water runs through a soilID 14 tile.
        public GameObject fan;
        public float fanDegreesPerSecond = 180f;

        bool isEnd;
        bool fanTurning;

        public int SoilID
        {
            get { return soilID; }
        }

        public int PolutionID
        {
            get { return polutionID; }
            set { polutionID = value; ShowWater(); }
        }

        public bool HasWater
        {
            get { return hasWater; }
            set
            {
                hasWater = value;
                if (value && soilID == 14)
                {
                    fanTurning = true;
                }
                ShowWater();
            }
        }

        public bool HasPolution
        {
            get { return hasPolution; }
            set
            {
                hasPolution = value;
                if (polution != null)
                {
                    polution.SetActive(value);
                }
            }
        }

        public bool HasPurifier
        {
            get { return hasPurifier; }
            set
            {
                hasPurifier = value;
                if (purifier != null)
                {
                    purifier.SetActive(value);
                }
            }
        }

        public bool IsEnd
        {
            get { return isEnd; }
            set { isEnd = value; ShowWater(); }
        }

        public void stopRotateFan()
        {
            fanTurning = false;
        }

        void Update()
        {
            if (fanTurning && fan != null)
            {
                fan.transform.Rotate(0, 0, -fanDegreesPerSecond * Time.deltaTime);
            }
        }

        /// <summary>
        /// Turns the tile clockwise by one side while the level is being played; with a move
        /// limit, each turn takes one move and none is made when no move is left.
        /// </summary>
        void OnClick()
        {
            if (GameScript.isGameOver || GameScript.isComplete || (GameScript.hasRotateCount && GameScript.rotateCount <= 0))
            {
                return;
            }
            transform.Rotate(0, 0, -60);
            GameScript.rotated++;
            if (GameScript.hasRotateCount)
            {
                GameScript.rotateCount--;
            }
        }

        /// <summary>A sprout is fresh when clean water reaches it; a pipe shows wet or dry.</summary>
        void ShowWater()
        {
            UISprite look = GetComponent<UISprite>();
            if (look == null)
            {
                return;
            }
            if (isEnd)
            {
                look.spriteName = hasWater && polutionID == 0 ? "sprout-fresh" : "sprout-dry";
            }
            else
            {
                look.spriteName = "soil" + soilID + (hasWater ? "-wet" : "-dry");
            }
        }
    }
}
