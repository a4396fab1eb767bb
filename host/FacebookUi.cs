// The Facebook parts of the start screen and the map (login button, profile, friends, gifts).
using UnityEngine;

namespace Host
{
    public static class FacebookUi
    {
        public static void Connect(Transform canvas, GameObject fbbtn)
        {
        }

        /// <summary>Called by MapScene once the levels are built (the mapLevels are under canvas).</summary>
        public static void Map(Transform canvas)
        {
        }
    }
}
