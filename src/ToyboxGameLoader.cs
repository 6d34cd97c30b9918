/*
 * Declares a MonoBehaviour component that has no fields or methods.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using _Common; 


public class ToyboxGameLoader : MonoBehaviour {
	
   
}
