using System.Collections.Generic;
using UnityEngine;

namespace TutAction
{
    /// <summary>
    /// The tutorial steps of one level, in order; Tutorial.Init picks the entry whose index is the
    /// level number.
    /// </summary>
    [System.Serializable]
    public class TutoLevel
    {
        public int index;
        public List<Action> actions = new List<Action>();
    }
}
