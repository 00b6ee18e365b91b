/*
 * User service contract; GetUserID returns a user id string.
 */
namespace BrataRen.Framework.Services.User
{
    public interface IUserService : IService
    {
        string GetUserID();
    }
}
