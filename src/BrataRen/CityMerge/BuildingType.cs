namespace BrataRen.CityMerge
{
    /// <summary>
    /// Written to JSON by name, so renaming a member breaks saved data.
    /// </summary>
    public enum BuildingType
    {
        Residential,
        Service,
        Commercial
    }
}
