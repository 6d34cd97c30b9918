// The scene of src/Capsules: a camera with pinch/scroll zoom; the two-finger swipe trigger and the
// EventManager it raises its events on are the project context's.
using Capsules;
using UnityEngine;
using UnityEngine.Hosting;
using Zenject;

namespace Host.Scenes
{
    public static class CapsulesScenes
    {
        public const string Camera = "CapsulesCamera";

        public static void Register()
        {
            Engine.RegisterScene(Camera, () =>
            {
                Build.Object("SceneContext").AddComponent<SceneContext>();
                Build.MainCamera().gameObject.AddComponent<CameraZoomInOut>().orthoSizeLimits = new Vector2(2f, 10f);
            });
        }
    }
}
