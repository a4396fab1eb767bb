// The first scene: the company splash with its cat. Its animator's "logo" clip carries the events that
// make the cat jump and idle (then Connect loads); "fadeIn" ends by removing the splash.
using UnityEngine;
using Spine.Unity;
using static Host.Kit;

namespace Host
{
    public static class SplashScene
    {
        public static void Build()
        {
            Add<Camera>(Obj("Splash Camera")).tag = "MainCamera";
            var splash = Obj("Splash");
            var cat = Add<SkeletonAnimation>(Obj("Cat", splash.transform));
            Anim(splash,
                Clip("logo", 2f).On(1f, "CatHitGround").On(1.5f, "CatOnIdle"),
                Clip("fadeIn", 1f).On(1f, "Distroy"));
            Add<splashScreen>(splash, new { cat });
        }
    }
}
