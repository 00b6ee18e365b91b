/*
 * Firebase service contract with no members; it only extends IService.
 */
namespace BrataRen.Framework.Services.Firebase
{
    public interface IFirebaseService : IService
    {
    }
}
