/*
 * Entitas game component holding a party house's HavingFun flag.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;
using UnityEngine;

namespace BrataRen.CityMerge.Components
{
    [Game]
    public class PartyHouseComponent : IComponent
    {     
        public bool HavingFun;
    }
}
