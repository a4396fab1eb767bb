/*
 * Serializable holder of the Friend entries, starting with an empty list.
 */
namespace LeaderBoardModel
{
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class LeaderBoard
    {
        public List<Friend> friends = new List<Friend>();
    }
}
