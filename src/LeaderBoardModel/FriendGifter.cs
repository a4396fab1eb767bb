/*
 * Serializable records for one friend's gifts or request, with counts and a date, plus a list
 * wrapper.
 */
namespace LeaderBoardModel
{
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class FriendGifter : Friend
    {
        public int gifts;

        public int requested;

        public int date;

    }

    [Serializable]
    public class FriendGifters
    {
        public List<FriendGifter> friends;
    }
}
