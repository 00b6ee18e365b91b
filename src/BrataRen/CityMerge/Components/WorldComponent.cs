/*
 * Entitas game component tagging an entity with its world type.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

namespace BrataRen.CityMerge.Components
{
    [Game]
    public class WorldComponent : IComponent
    {
        public WorldArea.WorldType WorldType;
    }
}
