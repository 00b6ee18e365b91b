/*
 * Maps a building level and world type to a sprite stored in a ScriptableObject asset. The single
 * instance is loaded from Resources as "BuildingImageFactory" on first access and cached in a
 * static field. Each world type reads its own serialized sprite array, indexed directly by level.
 */
using BrataRen.Framework.Context;

namespace BrataRen.CityMerge
{
    using BrataRen.CityMerge;
    using UnityEngine;
    using BrataRen.Framework.Pooling;

    [CreateAssetMenu()]
    public class BuildingImageFactory : ScriptableObject
    {
        [SerializeField] Sprite[] buildingImageFirstWorld;
        [SerializeField] Sprite[] buildingImageSecondWorld;
        [SerializeField] Sprite[] buildingImageThirdWorld;
        private static BuildingImageFactory instance = null;

        private BuildingImageFactory()
        {

        }

        public static BuildingImageFactory Instance
        {
            get
            {
                // Loads only while the cache is null; if the asset is missing, Resources.Load
                // returns null, so the next access tries to load it again.
                return instance ?? (instance = Resources.Load<BuildingImageFactory>("BuildingImageFactory"));
            }
        }

        public Sprite GetBuildingImage(int buildingLevel, WorldArea.WorldType worldType)
        {
            Sprite selectedImage = null;

            // Level is a zero-based index with no bounds check, so a level at or past the array
            // length throws IndexOutOfRangeException; a world type outside the three cases returns
            // null.
            switch (worldType)
            {
                case WorldArea.WorldType.First:
                    selectedImage = buildingImageFirstWorld[buildingLevel];
                    break;
                case WorldArea.WorldType.Second:
                    selectedImage = buildingImageSecondWorld[buildingLevel];
                    break;
                case WorldArea.WorldType.Third:
                    selectedImage = buildingImageThirdWorld[buildingLevel];
                    break;
                default:
                    break;
            }

            return selectedImage;
        }

    }

}
