/*
 * Entitas game component storing a mystery box's prefab path and crate id.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

namespace BrataRen.CityMerge.Components
{
    [Game]
    public class MysteryBoxComponent : IComponent
    {
        public string prefabPath;
        public string crateId;
    }
}
