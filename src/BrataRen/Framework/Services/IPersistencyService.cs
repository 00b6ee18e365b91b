/*
 * Key-value contract for flags and strings; GGApp registers PlayerPrefsPersistencyService under
 * it.
 */
namespace BrataRen.Framework.Services
{
    public interface IPersistencyService : IService
    {
        bool GetBool(string key, bool defaultValue = false);
        void SetBool(string key, bool value, bool saveNow);
        string GetString(string key);
        void SetString(string key, string value, bool saveNow);
        void DeleteAll();
    }
}
