/*
 * Entitas game component for a crate: its id, prefab path, the building data it carries, and
 * whether it was purchased.
 */
namespace BrataRen.CityMerge.Components
{
	using Entitas;
	using Entitas.CodeGeneration.Attributes;
	using Newtonsoft.Json;
	using Newtonsoft.Json.Converters;
	using UnityEngine;

	[Game]
	public class CrateComponent : IComponent
	{
		public string crateId;

		public string cratePrefabPath;
		
		public BuildingVO buildingData;
        
		public bool wasPurchased;
	}
}
