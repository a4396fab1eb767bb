// The Facebook parts of the start screen and the map (login button, profile, friends, gifts).
using UnityEngine;

namespace Host
{
    public static class FacebookUi
    {
        public static void Connect(Transform canvas, GameObject fbbtn)
        {
        }
    }
}
