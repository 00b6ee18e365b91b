/*
 * Keeps a running total per achievement type and world in one shared instance; each Update adds
 * its amount to that pair's total and logs the result.
 */
using System.Collections.Generic;
using BrataRen.CityMerge.WorldArea;
using Game.Scripts.Data.GAchievement;
using UnityEngine;

namespace Game.Scripts.Data.GAchievement
{
    public enum AchievementType
    {
        Buy
    }
}

namespace Game.Scripts.Controllers.GAchievement
{
    public class AchievementManager
    {
        private readonly Dictionary<(AchievementType, WorldType), int> progress = new Dictionary<(AchievementType, WorldType), int>();

        public static AchievementManager Instance { get; } = new AchievementManager();

        public void Update(AchievementType type, WorldType worldType, int amount)
        {
            // A pair not seen before reads as 0, so a first Update of 3 stores 3, and a negative
            // amount lowers the total.
            this.progress.TryGetValue((type, worldType), out var count);
            this.progress[(type, worldType)] = count + amount;
            Debug.Log($"Achievement {type} in the {worldType} world: {count + amount}");
        }
    }
}
