// The scenes of the game, each built in code by its builder (scene files are not part of the code).
using UnityEngine;

namespace Host
{
    public static class Scenes
    {
        public static void Register()
        {
            Engine.RegisterScene("Splash", SplashScene.Build);
            Engine.RegisterScene("Connect", ConnectScene.Build);
            Engine.RegisterScene("Map", MapScene.Build);
            Engine.RegisterScene("Game", GameScene.Build);
        }
    }
}
