/*
 * Records timestamped actions: Track keeps a growing list of Action entries, each holding the four
 * values passed to Track.Do.
 */
using System.Collections.Generic;

namespace ActionObj
{
    public class Action
    {
        public int t;
        public string p;
        public int n;
        public string o;

        public Action(int when, string what, int nbr = 0, string with = null)
        {
            t = when;
            p = what;
            n = nbr;
            o = with;
        }
    }

    public class Track
    {
        public List<Action> a;

        public Track()
        {
            a = new List<Action>();
        }

        /// <summary>
        /// Appends a new entry; nbr defaults to 1 here, although the Action constructor itself
        /// defaults it to 0.
        /// </summary>
        public void Do(int when, string what, int nbr = 1, string with = null)
        {
            a.Add(new Action(when, what, nbr, with));
        }
    }
}
