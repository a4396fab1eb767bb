/*
 * Serializable tutorial text entry; ShowDesc marks done after showing it once.
 */
using UnityEngine;

namespace TutoDesc
{
    [System.Serializable]
    public class Desc
    {
        public Description name;
        public string text;
        public bool done = false;
        public string layer = "Sort animals";
    }
}
