/*
 * Writes error-signal payloads to the Unity console.
 */
using UnityEngine;
using Zenject;
using System;


namespace _Common.Logging
{
	public class LogToConsoleErrorHandler {

		public void HandleError(string message, object errObj)
		{
			// Exceptions are rewrapped so the logged text holds both messages, keeping the
			// original as the inner exception; other objects, or null, log only the message.
			if (errObj is Exception)
			{
				string newMsg = string.Format ("{0}\n{1}", message, (errObj as Exception).Message);
				Exception e = new Exception (newMsg, errObj as Exception);

				Debug.LogException (e);
			}
			else
			{
				Debug.LogError (message);
			}
		}
	}
}
