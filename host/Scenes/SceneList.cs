// Every scene the host can build, registered with the engine stand-in by name.
using UnityEngine.Hosting;

namespace Host.Scenes
{
    public static class SceneList
    {
        /// <summary>The scene the app starts at.</summary>
        public const string First = ISawZombieScenes.Menu;

        public static void RegisterAll()
        {
            ISawZombieScenes.Register();
            CapsulesScenes.Register();
        }
    }
}
