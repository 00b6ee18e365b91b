/*
 * Entitas component with a shake wait time (default 1) and the next shake time.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;
using UnityEngine;

namespace BrataRen.CityMerge.Components
{
    [Game]
    public class ShakeComponent : IComponent 
    {
        public float shakeWaitTime = 1;
        public float nextShakeTime;
    }
}
