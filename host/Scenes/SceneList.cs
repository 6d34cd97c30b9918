// Every scene the host can build, registered with the engine stand-in by name.
using UnityEngine.Hosting;

namespace Host.Scenes
{
    public static class SceneList
    {
        /// <summary>The scene the app starts at.</summary>
        public const string First = HubScenes.App;

        /// <summary>The hub's scenes come first: the app's first scene is the build's scene 0.</summary>
        public static void RegisterAll()
        {
            HubScenes.Register();
            ISawZombieScenes.Register();
            CapsulesScenes.Register();
            FallingDangerScenes.Register();
            JumpingSkyScenes.Register();
            HexapipeScenes.Register();
        }
    }
}
