namespace BrataRen.CityMerge
{
    /// <summary>
    /// A value type: copies are independent, and the default is (0, 0).
    /// </summary>
    public struct CityIntVector2
    {
        public int x;
        public int y;

        public CityIntVector2(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
    }
}
