/*
 * Entitas game component with a building's type, id, level and prefab path; the type serializes to
 * JSON as its enum name.
 */
namespace BrataRen.CityMerge.Components
{
	using Entitas;
	using Entitas.CodeGeneration.Attributes;
	using Newtonsoft.Json;
	using Newtonsoft.Json.Converters;
	using UnityEngine;

	[Game]
	public class BuildingComponent : IComponent
	{
		[JsonConverter(typeof(StringEnumConverter))]
		public BuildingType buildingType;

		public string id;

		public int level;

		public string prefabPath;
	}
}
