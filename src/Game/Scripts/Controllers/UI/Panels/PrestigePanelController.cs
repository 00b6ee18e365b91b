/*
 * Runs the prestige reset. The do-it button closes the panel and asks for confirmation through
 * WarningPanelController. On confirm, OnDoIt removes buildings, resets per-world currency,
 * experience and prestige values, clears grids, returns to the first world and shows an accept
 * panel. The controller also listens for level changes to enable the prestige button once the
 * first or second world reaches MaxLevel, and rebuilds the bonus text on each appearance. OnDoIt's
 * helpers index _worlds 0 to 2 and treat index 0 as the first world.
 */
using Game.Scripts.UI.InGamePanels;
using BrataRen.CityMerge;
using BrataRen.CityMerge.Data;
using BrataRen.CityMerge.Trackers;
using BrataRen.CityMerge.Tutorial;
using BrataRen.CityMerge.UI.Views;
using BrataRen.CityMerge.WorldArea;
using BrataRen.Framework.Logger;
using BrataRen.Framework.Services;
using BrataRen.Framework.UI;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using BrataRen.Framework.Services.Analytics;

namespace Game.Scripts.Controllers.UI.Panels
{
    public class PrestigePanelController : IUIController
    {
        private readonly GameDataContext _gameDataContext;
        private readonly UINavigationController _navigationController;
        private readonly DataProvider _dataProvider;
        private readonly World[] _worlds;
        private readonly PrestigePanelView _prestigePanelView;


        /// <summary>
        /// Public and static, so a change affects every instance and the check in OnLevelChanged.
        /// </summary>
        public static int MaxLevel = 20;

        public PrestigePanelController(GameDataContext gameDataContext, UINavigationController navigationController, DataProvider dataProvider, World[] worlds)
        {
            _gameDataContext = gameDataContext;
            _navigationController = navigationController;
            _dataProvider = dataProvider;
            _worlds = worlds;

            _prestigePanelView = navigationController.GetRegisteredView<PrestigePanelView>("prestige_panel");

            navigationController.RegisterController(this, "prestige_panel");
            
            _prestigePanelView.BindOnCloseButton(OnClose);
            _prestigePanelView.BindOnDoItButton(ShowWarningPopup);
            
            // Subscribed once per constructed controller, so each instance reacts to every level
            // change in any world.
            dataProvider.PlayerLevelChangeHandler += OnLevelChanged;
        }

        private void ShowWarningPopup()
        {
            OnClose();
            // Confirm runs OnDoIt; cancel does nothing, and the prestige panel stays closed either
            // way.
            WarningPanelController.Instance.Show("YOU SURE!", "This will reset your progress. Are you sure?", "Recreate!", OnDoIt, () => { });
        }

        private void OnDoIt()
        {
            OnClose();
            CleanBuildings();
            ClearPlayerData();
            CleanCells();
            GoGreenLand();
            ClearFullLandNotification();
            ShowPrestigeAcceptPanel();
            ClearStarterPackData();
            RestartGameTracker.SendEvent();
        }

        private void ClearStarterPackData()
        {
            // The starter pack button is shown again and its data reset, and the player data is
            // then persisted.
            _gameDataContext.UpdateStarterpackButtonActive(true);
            _dataProvider.GetSingleData<PlayerData>().StarterPackData.Reset();
            _dataProvider.GetSingleData<PlayerData>().IsShowStarterpack = false;
            _dataProvider.PersistPlayerData();
        }

        private void ClearFullLandNotification()
        {
            _gameDataContext.SetValue("ui.ingame.notification.greenland.full", false, WorldType.First);
            _gameDataContext.SetValue("ui.ingame.notification.sunset.full", false, WorldType.First);
            _gameDataContext.SetValue("ui.ingame.notification.winter.full", false, WorldType.First);
        }

        private void ShowPrestigeAcceptPanel()
        {
            _navigationController.PushView("prestige_accept_panel", false);
            // The prestige button is hidden right after a reset; OnLevelChanged sets the button
            // state again on the next level change.
            _worlds[0].MergeCityNavigationController.prestigeButton.gameObject.SetActive(false);
        }

        private void GoGreenLand()
        {
            _worlds[0].MergeCityNavigationController.GoGreenLand(false);
            _gameDataContext.UpdateGreenlandWorldButtons(false);
            _gameDataContext.UpdateSunsetWorldButtons(false);
            _gameDataContext.UpdateWinterWorldButtons(false);
        }

        private void ClearPlayerData()
        {
            // Read before any Exp is zeroed below. The value is clamped to 0..40 after subtracting
            // 15, so level 25 gives 10 and a multiplier of 1 + 0.15 = 1.15. Level 15 or lower
            // gives 1.05, and level 55 or higher caps it at 1.45.
            int originalLevel = _dataProvider.GetRealPlayerLevel(WorldType.First);
            originalLevel = Mathf.Clamp(originalLevel - 15, 0, 40);

            // The index is cast to WorldType, so WorldType values 0, 1 and 2 must name the three
            // worlds and NewWorldData must have at least three entries.
            for (var index = 0; index < 3; index++)
            {
                PlayerData.NewWorldData[index].Currency = 0;
                PlayerData.NewWorldData[index].Exp = 0;
                // Each world's prestige state rises by one, and the badges are updated with that
                // world's new state in turn.
                PlayerData.NewWorldData[index].PrestigeState += 1;
                PlayerData.NewWorldData[index].PrestigeBonus *= (1 + (5 + originalLevel) * 0.01);
                WorldType worldType = (WorldType)index;
                _gameDataContext.SetCurrPlayerExperience(0, worldType);
                _gameDataContext.SetCurrPlayerSoftCurrency(0, worldType);
                _gameDataContext.UpdatePrestigeBadges(PlayerData.NewWorldData[index].PrestigeState);
                // Sits inside the loop, so when present Init runs once per world.
                if (PlayerData.WinterChestData != null)
                    PlayerData.WinterChestData.Init();
            }

            PlayerData.TotalThirdWorldCurrency = 0;
            _dataProvider.RemoveAllPurchasedBuildings();
            _dataProvider.RemoveAllUnlockedBuildings();
            // Persisted after currency and buildings are cleared, before the other worlds are
            // deactivated.
            _dataProvider.PersistPlayerData();

            foreach (var world in _worlds)
            {
                if (world.Type == WorldType.First)
                {
                    continue;
                }

                world.IsActive = false;
                // Every world except First is deactivated and its activation handler is called
                // with 0 and that world's current level.
                world.OnActivateHandler(0, _dataProvider.GetRealPlayerLevel(world.Type), world.Type);
            }
        }

        private void CleanCells()
        {
            for (var index = 0; index < 3; index++)
            {
                var world = _worlds[index];
                world.GridController.ClearCells();
                world.GridController.UpdateSizeAndPositionInstant();
                
                // Index 0 keeps its active flag; the other two are deactivated after their grids
                // are cleared.
                if (index != 0)
                {
                    world.IsActive = false;
                }
            }
        }

        private void CleanBuildings()
        {
            for (var index = 0; index < 3; index++)
            {
                var world = _worlds[index];
                if (index == 1)
                {
                    // The second world's party house is flagged to abort before its entities are
                    // removed.
                    world.PartyHouseController.Abort = true;
                }
                // ToArray takes a snapshot, so the loops do not enumerate the live collection
                // while entities are removed.
                var worldEntities = _worlds[index].GetAllEntities().ToArray();
                foreach (var entity in worldEntities)
                {
                    world.WorldManager.RemoveEntity(entity, true);
                }
                
                // All entities are removed first, then destroyed in a second pass in reverse
                // order.
                for (int i = worldEntities.Length - 1; i >= 0; i--)
                {
                    world.WorldManager.DestroyEntity(worldEntities[i]);
                }

                
            }
        }

        private void OnClose()
        {
            _navigationController.CloseView(_prestigePanelView.viewId);
        }
        
        /// <summary>
        /// Looked up from the data provider on every access rather than cached.
        /// </summary>
        PlayerData PlayerData
        {
            get { return _dataProvider.GetSingleData<PlayerData>(); }
        }
        
        private void OnLevelChanged(int oldlevel, int level, WorldType worldtype)
        {
            var greenPlayerLevel = _dataProvider.GetRealPlayerLevel(WorldType.First);
            var sunsetPlayerLevel = _dataProvider.GetRealPlayerLevel(WorldType.Second);
            // With MaxLevel 20, a first-world level of 20 or a second-world level of 22 enables
            // the button; the third world is not checked, and the button value is set to false
            // when neither qualifies.
            var enable = greenPlayerLevel >= MaxLevel || sunsetPlayerLevel >= MaxLevel;
            _gameDataContext.SetValue("ui.button.world.prestige", enable, WorldType.First);
            if (enable)
            {
                var persistent =
                    ServiceLocator.Instance.GetService<IPersistencyService>();
                var state = persistent.GetBool("prestigeTutorial");
                // The button animates only while the "prestigeTutorial" flag is still unset.
                if (!state)
                {
                    _gameDataContext.UpdatePrestigeButtonAnimation(true);
                }
            }    
        }

        public void OnViewAppear()
        {
            int originalLevel = _dataProvider.GetRealPlayerLevel(WorldType.First);
            originalLevel = Mathf.Clamp(originalLevel - 15, 0, 40);
            // Uses the same clamp as ClearPlayerData. With PrestigeBonus 1 and level 25 the result
            // is 1 × 0.15 = 0.15, then 15 after × 100, still 15 after % 100, and "#.##" formats it
            // as "15".
            var bonus = PlayerData.NewWorldData[0].PrestigeBonus * ((5 + originalLevel) * 0.01);
            bonus *= 100.0;
            bonus %= 100.0;
            var infoText =
                $"- Keep <color=#98229B>badges</color>\n- Keep bought <color=#98229B>upgrades</color>\n- Receive <color=#98229B>{bonus.ToString("#.##")}%</color> permanent\nbonus production to <color=#98229B>All</color>\nlands (including events)\n- Receive a <color=#98229B>special badge</color>\n- Keep <color=#98229B>achievements</color>";
            // Rewritten on each appearance, so the text reflects the current level and bonus.
            _gameDataContext.SetValue("ui.popup.prestige.infotext", infoText, WorldType.First);
        }
        public void OnViewDisappear()
        {

        }
    }
}
