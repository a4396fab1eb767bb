namespace LeaderBoardModel
{
    using System;
    using UnityEngine;

    /// <summary>
    /// A Facebook player as the lists and the map show them: who they are and how far they got.
    /// </summary>
    [Serializable]
    public class Friend
    {
        public string id;

        public string name;

        public Sprite picture;

        /// <summary>
        /// Map level where the picture stands: the level before the current one, at least 1.
        /// </summary>
        public int level;

        public int stars;

        public int bestTime;

        public int gems;

    }
}
