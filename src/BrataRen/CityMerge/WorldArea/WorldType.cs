/*
 * Lands of the game; each ordinal indexes worldUnlockLevels in World.
 */
namespace BrataRen.CityMerge.WorldArea
{
    public enum WorldType
    {
        First,
        Second,
        Third
    }
}
