/*
 * Entitas game component for soft-currency generation: the amount generated, its period, and the
 * next generation time.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

namespace BrataRen.CityMerge.Components
{
    [Game]
    public class SoftCurrencyGenerator : IComponent 
    {
        public float nextSoftCurrGenTime;
        public double softCurrencyGen;
        public float softCurrencyGenPeriod;
    }
}
