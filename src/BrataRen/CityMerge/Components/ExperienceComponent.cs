/*
 * Entitas game component holding an entity's experience gain amount.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

namespace BrataRen.CityMerge.Components
{
    [Game]
    public class ExperienceComponent : IComponent
    {
        public int expGain;
    }
}
