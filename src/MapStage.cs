/*
 * Data-only component, set in the Inspector, that holds a stage name and a wavesToBeat count with
 * no behaviour.
 */
using UnityEngine;

public class MapStage : MonoBehaviour
{
	public string stageName;
	public int wavesToBeat;
}
