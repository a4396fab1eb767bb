/*
 * One serializable tutorial step: its action, UI-hand flag and completion flag.
 */
using UnityEngine;

namespace TutAction
{
    [System.Serializable]
    public class Action
    {
        public ActionType name;
        public bool inUI;
        public bool done = false;
    }
}
