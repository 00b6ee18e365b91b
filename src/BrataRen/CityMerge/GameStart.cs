using UnityEngine;

namespace BrataRen.CityMerge
{
    /// <summary>
    /// The game's entry: boots the services, then starts the game.
    /// </summary>
    public class GameStart : MonoBehaviour
    {
        private void Start()
        {
            CityMergeServices.Initialize(this.OnServicesReady);
        }

        private void OnServicesReady()
        {
            Debug.Log("Services initialized");
        }
    }
}
