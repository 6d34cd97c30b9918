/*
 * Unity component with a static LogToiOS method whose parameters match Unity's log-message
 * callback signature.
 */
using UnityEngine;

public class DebugLogToIOSNSLog : MonoBehaviour {

	public static void LogToiOS(string logString, string stackTrace, LogType type)
	{
	}
}
