/*
 * Declares ErrorHandlerSignal in the container so that it can be injected, fired and bound to
 * handlers.
 */
using UnityEngine;
using Zenject;
using _Common.Logging.Signals;

namespace _Common.Logging
{
	public class LoggingSignalsInstaller : Installer<LoggingSignalsInstaller>
	{
		public override void InstallBindings()
		{
			Container.DeclareSignal<ErrorHandlerSignal>();
		}
	}
}
