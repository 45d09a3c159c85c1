/*
 * Binds each scene to the method that builds its objects; Program calls Register before its first
 * "load 0", so scene 0 is known by then.
 */
using UnityEngine.SceneManagement;

namespace Example
{
    /// <summary>The scenes the host can load: by build index, as the scripts load them, and by name.</summary>
    public static class Scenes
    {
        public static void Register()
        {
            SceneManager.Register(0, "Loading", LoadingScene.Build);
            SceneManager.Register(1, "Menu", MenuScene.Build);
            SceneManager.Register(2, "Range", RangeScene.Build);
            // Every scene from here passes -1 in place of a build index, so each is told apart by
            // its name alone.
            SceneManager.Register(-1, "Arcade", ArcadeScene.Build);
            SceneManager.Register(-1, "Bazooka", BazookaScene.Build);
            SceneManager.Register(-1, "MP7", MP7Scene.Build);
            SceneManager.Register(-1, "Shotgun", ShotgunScene.Build);
            SceneManager.Register(-1, "MachineGun", MachineGunScene.Build);
            SceneManager.Register(-1, "Revolver", RevolverScene.Build);
            SceneManager.Register(-1, "RevolverSingle", RevolverScene.BuildSingle);
        }
    }
}
