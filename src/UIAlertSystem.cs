/*
 * Unity component holding a _Common.UIPanelControl reference and a UI Text field.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAlertSystem : MonoBehaviour {

	_Common.UIPanelControl panelControl;

	Text alertText;
}
