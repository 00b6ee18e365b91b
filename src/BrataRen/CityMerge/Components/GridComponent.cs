/*
 * Entitas game component with an entity's grid footprint dimensions and its grid position.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

namespace BrataRen.CityMerge.Components
{
    [Game]
    public class GridComponent : IComponent
    {
        public CityIntVector2 dimensions;
        public CityIntVector2 gridPosition;
    }
}
