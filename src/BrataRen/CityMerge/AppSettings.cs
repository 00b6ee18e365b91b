namespace BrataRen.CityMerge
{
    public static class AppSettings
    {
        /// <summary>
        /// Constants are compiled into the code that reads them.
        /// </summary>
        public const string version = "1.0.0";
        public const string buildNumber = "1";
    }
}
