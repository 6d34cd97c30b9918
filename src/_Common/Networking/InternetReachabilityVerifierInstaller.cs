/*
 * Creates InternetReachabilityVerifier as a single component on a new GameObject grouped under
 * Control_Persistant. It binds NetworkReachabilitySignaler with its interfaces so Zenject calls
 * its Initialize and Dispose.
 */
using UnityEngine;
using Zenject;

namespace _Common.Networking
{
        public class InternetReachabilityVerifierInstaller : Installer<InternetReachabilityVerifierInstaller>
        {
            public override void InstallBindings()
            {
				Container.Bind<InternetReachabilityVerifier>()
					.FromNewComponentOnNewGameObject()
					.UnderTransformGroup("Control_Persistant")
					.AsSingle();

				Container.BindInterfacesAndSelfTo<NetworkReachabilitySignaler>().AsSingle();
            }
        }
}
