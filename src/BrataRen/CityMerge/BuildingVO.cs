using BrataRen.CityMerge.WorldArea;

namespace BrataRen.CityMerge
{
    public class BuildingVO
    {
        public string id;
        public BuildingType buildingType;
        public int level;
        public WorldType worldType;
        public string displayName;
        public double cost;
        /// <summary>
        /// Stays a single cell when the game data gives no dimensions.
        /// </summary>
        public CityIntVector2 dimensions = new CityIntVector2(1, 1);
    }
}
