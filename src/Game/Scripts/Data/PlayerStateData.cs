/*
 * Holds two pieces of player state, a winter chest state and a starter pack state with a loop
 * count, each with a method that sets it back to its starting values.
 */
namespace Game.Scripts.Data
{
    public enum WinterChestState
    {
        None,
        Gold
    }

    public class WinterChestData
    {
        public WinterChestState State;

        public void Init()
        {
            this.State = WinterChestState.None;
        }
    }

    public enum StarterPackState
    {
        Intro,
        LastChance,
        LastChanceCooldown
    }

    public class StarterPackData
    {
        public StarterPackState State;
        public int LoopCount;

        public void Reset()
        {
            this.State = StarterPackState.Intro;
            this.LoopCount = 0;
        }
    }
}
