/*
 * Declares a MonoBehaviour whose only member is a private integer buttonState.
 */
using UnityEngine;

namespace Hexapipe
{
    public class LevelButton : MonoBehaviour
    {
        private int buttonState;
    }
}
