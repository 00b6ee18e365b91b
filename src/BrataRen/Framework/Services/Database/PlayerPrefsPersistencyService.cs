/*
 * IPersistencyService over Unity PlayerPrefs, storing bools as the ints 1 or 0.
 */
using UnityEngine;

namespace BrataRen.Framework.Services.Database
{
    /// <summary>
    /// Persistency on PlayerPrefs; values written without saveNow reach the disk with the next save.
    /// </summary>
    public class PlayerPrefsPersistencyService : IPersistencyService
    {
        public bool GetBool(string key, bool defaultValue = false)
        {
            // Any stored int other than 1 reads as false, so 2 gives false.
            return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
        }

        public void SetBool(string key, bool value, bool saveNow)
        {
            PlayerPrefs.SetInt(key, value ? 1 : 0);
            this.Save(saveNow);
        }

        public string GetString(string key)
        {
            // A missing key returns null.
            return PlayerPrefs.GetString(key, null);
        }

        public void SetString(string key, string value, bool saveNow)
        {
            PlayerPrefs.SetString(key, value);
            this.Save(saveNow);
        }

        public void DeleteAll()
        {
            // Unlike the setters, it takes no saveNow flag and does not call Save itself.
            PlayerPrefs.DeleteAll();
        }

        private void Save(bool saveNow)
        {
            if (saveNow)
            {
                PlayerPrefs.Save();
            }
        }
    }
}
