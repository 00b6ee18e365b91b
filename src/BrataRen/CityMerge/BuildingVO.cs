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
    }
}
