// The scene of src/Capsules: a camera with pinch/scroll zoom and the two-finger swipe trigger, in
// a scene whose context binds one EventManager.
using _Common;
using Capsules;
using UnityEngine;
using UnityEngine.Hosting;
using Zenject;

namespace Host.Scenes
{
    public static class CapsulesScenes
    {
        public const string Camera = "CapsulesCamera";

        public class CapsulesInstaller : MonoInstaller
        {
            public override void InstallBindings()
            {
                Container.Bind<EventManager>().AsSingle();
            }
        }

        public static void Register()
        {
            Engine.RegisterScene(Camera, () =>
            {
                var context = Build.Object("SceneContext").AddComponent<SceneContext>();
                context.Installers.Add(context.gameObject.AddComponent<CapsulesInstaller>());
                var camera = Build.MainCamera();
                camera.gameObject.AddComponent<CameraZoomInOut>().orthoSizeLimits = new Vector2(2f, 10f);
                camera.gameObject.AddComponent<TwoFingerSwipeActionEventTrigger>();
            });
        }
    }
}
