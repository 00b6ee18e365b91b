using System.Linq;
using BrataRen.CityMerge.Data;
using BrataRen.CityMerge.Tutorial;
using BrataRen.CityMerge.UI;
using BrataRen.CityMerge.UI.Views;
using BrataRen.CityMerge.WorldArea;
using BrataRen.Framework.Services;
using BrataRen.Framework.UI;
using Game.Scripts.Controllers;
using Game.Scripts.Controllers.UI.Panels;
using Game.Scripts.UI.InGamePanels;
using UnityEngine;

namespace BrataRen.CityMerge
{
    /// <summary>
    /// The game's entry: boots the services, then creates the game's data, its worlds and its panel controllers.
    /// </summary>
    public class GameStart : MonoBehaviour
    {
        private void Start()
        {
            // The rest waits until the services report ready.
            CityMergeServices.Initialize(this.OnServicesReady);
        }

        private void OnServicesReady()
        {
            var dataProvider = ServiceLocator.Instance.GetService<DataProvider>();
            // The cast throws unless the scene's navigation controller is a
            // MergeCityNavigationController.
            var navigationController = (MergeCityNavigationController)FindObjectOfType<UINavigationController>();
            // Created before the worlds, which get it in Init, and before anything reads
            // GameDataContext.Instance.
            var gameDataContext = new GameDataContext();
            // Built in enum order, so Worlds can be indexed by (int)WorldType.
            var worlds = new[] { WorldType.First, WorldType.Second, WorldType.Third }.Select(worldType =>
            {
                var world = new GameObject(worldType + " world").AddComponent<World>();
                world.Init(worldType, navigationController, gameDataContext, dataProvider);
                return world;
            }).ToArray();
            // Set only after every world's Init, so Worlds is null while they run.
            gameDataContext.Worlds = worlds;
            var tutorialScriptLibrary = new TutorialScriptLibrary();

            new InfoPanelController(navigationController);
            new WarningPanelController(navigationController, gameDataContext);
            new SettingsPanelController(navigationController, gameDataContext) { TutorialScriptLibrary = tutorialScriptLibrary };
            new RateUsPanelController(navigationController);
            new DoubledPanelController(navigationController);
            new CurrShopRedirectPanelController(navigationController);
            new CurrencyShopPanelController(gameDataContext) { TutorialScriptLibrary = tutorialScriptLibrary };
            new RemoveAdsPanelController(navigationController, gameDataContext);
            new StarterPackPanelController(navigationController, gameDataContext, new StarterPackController());
            new ShopPanelController(gameDataContext, worlds);
            new PrestigePanelController(gameDataContext, navigationController, dataProvider, worlds);
            // One minute's gold of the first world.
            DiamondPanelController.Create(navigationController, gameDataContext)
                .Ready(gameDataContext.GetCurrentGoldPerSecond(WorldType.First) * 60);
            // Started last, once every panel controller exists.
            navigationController.GetRegisteredView<BottomPanelView>("bottom_panel").OnStart();
            Debug.Log("Game started");
        }
    }
}
