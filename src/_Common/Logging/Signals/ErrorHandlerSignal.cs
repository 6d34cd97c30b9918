/*
 * Zenject signal type carrying a message string and an error object.
 */
using UnityEngine;
using Zenject;

namespace _Common.Logging.Signals
{
	public class ErrorHandlerSignal : Signal<string, object, ErrorHandlerSignal> { }
}
