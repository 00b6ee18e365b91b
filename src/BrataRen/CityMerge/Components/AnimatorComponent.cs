/*
 * Entitas game component holding an entity's Unity Animator reference.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;
using UnityEngine;

namespace BrataRen.CityMerge.Components
{
    [Game]
    public class AnimatorComponent : IComponent
    {
        public Animator animator;   
    }
}
