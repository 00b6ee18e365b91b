namespace BrataRen.CityMerge
{
    public enum FrozenHouseState
    {
        None,
        CoolDown,
        Freezing,
        Frozen
    }
}
