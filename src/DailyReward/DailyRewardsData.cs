/*
 * Data types for daily rewards: DR_Data wraps an array of DR_Item entries, each dated by month and
 * day with a reward type, amount and BigPrize value; DR_Week groups an array of days under a
 * week-of-year number, with its big prize held as a separate item.
 */
using System;
using UnityEngine;

namespace DailyReward{
    [Serializable]
    public enum BigPrize
    {
        Day,
        Reward
    }

    [Serializable]
    public enum DR_Reward_Type
    {
        Coin,
        Magnet,
        Griffin,
        Shield,
        Key
    }

    [Serializable]
    public enum DailyRewardTaken
    {
        NotTaken,
        Taken,
        Video
    }

    [Serializable]
    public struct DR_Data
    {
        public DR_Item[] dailyRewards;
    }

    [Serializable]
    public struct DR_Item
    {
        public int month;

        public int day;

        public DR_Reward_Type type;

        public int amount;

        public BigPrize bigPrize;
    }

    public struct DR_Week
    {
        public int       weekOfYear;

        public DR_Item[] days;

        public DR_Item   bigPrize;
    }
}
