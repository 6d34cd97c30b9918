/*
 * Binds ErrorHandlerSignal so that each fire calls HandleError on one shared
 * LogToConsoleErrorHandler with the signal's message and error object.
 */
using UnityEngine;
using Zenject;
using _Common.Logging.Signals;

namespace _Common.Logging
{
	public class LoggingBindings : Installer<LoggingBindings>
	{
		public override void InstallBindings()
		{
			Container.BindSignal<string, object, ErrorHandlerSignal>()
				.To<LogToConsoleErrorHandler>((lch, msg, err) => lch.HandleError(msg, err))
				.AsSingle();
		}
	}
}
