// Stand-in for the sign-in service: the user id is made once and kept in PlayerPrefs.
using System;
using UnityEngine;

namespace BrataRen.Framework.Services.User
{
    public class UserService : IUserService
    {
        public string GetUserID()
        {
            if (!PlayerPrefs.HasKey("user_id"))
            {
                PlayerPrefs.SetString("user_id", Guid.NewGuid().ToString("N"));
                PlayerPrefs.Save();
            }
            return PlayerPrefs.GetString("user_id");
        }
    }
}
