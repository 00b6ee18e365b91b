/*
 * Bottom bar view that shows the crate for the active world, the winter chest button and a pointer
 * hinting at the progress button. OnStart shows the main buttons, hides the pointer, subscribes to
 * the static World.WorldChangeEventHandler and sets the initial crate. OnWorldChange keeps crate
 * and chest visibility in step with World.ActiveWorld, and OnDestroy unsubscribes. Update shows
 * the pointer again once five seconds pass without a tap, while the game data reports that crates
 * are not at maximum.
 */
using BrataRen.Framework.UI;
using UnityEngine;
using UnityEngine.UI;
using BrataRen.CityMerge.WorldArea;
using BrataRen.Framework.DataBinding.Core;
using Game.Scripts.Controllers.UI.Panels;
using Game.Scripts.Data;
using BrataRen.CityMerge.Data;
using BrataRen.Framework.Services;

namespace BrataRen.CityMerge.UI.Views
{
    public class BottomPanelView: UIView
    {
        public GameObject cratePointer;
        public Button progressBarButton;
        public GameObject crate;
        public GameObject sunsetCrate;
        public GameObject winterCrate;
        public GameObject achievementButton;
        public Button winterChestButton;
        public GameObject SettingsButton;
        public GameObject ShopButton;

        /// <summary>
        /// Time.time of the last completed tap animation; it starts at 0, so the pointer can appear
        /// five seconds into the game.
        /// </summary>
        private float lastTapTime;
        private bool _lastAchievementButtonState;

        public BottomPanelView()
        {
            this.IsClosable = false;
        }

        private void ActivateUi(bool value)
        {
            progressBarButton.gameObject.SetActive(value);
            SettingsButton.SetActive(value);
            ShopButton.SetActive(value);
        }

        public void OnStart()
        {
            ActivateUi(true);
            this.cratePointer.SetActive(false);
            // The tap effect listener is added here; BindOnProgressClickedHandler adds further
            // listeners to the same button.
            this.progressBarButton.onClick.AddListener(OnClickForEffect);

            // This is a static event, so OnDestroy removes the handler again to stop it calling
            // this view after the view is destroyed.
            World.WorldChangeEventHandler += OnWorldChange;
            crate.SetActive(true);
            sunsetCrate.SetActive(false);
            winterCrate.SetActive(false);

            var dataProvider = ServiceLocator.Instance.GetService<BrataRen.CityMerge.Data.DataProvider>();
            var playerData = dataProvider.GetSingleData<PlayerData>("Data/defaultPlayerData");
            var chestData = playerData.WinterChestData;

            // The winter chest button is shown only in the third world and only while the chest
            // state is not Gold.
            winterChestButton.gameObject.SetActive(World.ActiveWorld == WorldType.Third &&
                chestData.State != WinterChestState.Gold);
        }

        private void OnWorldChange(WorldType oldtype)
        {
            crate.SetActive(World.ActiveWorld == WorldType.First);
            sunsetCrate.SetActive(World.ActiveWorld == WorldType.Second);
            winterCrate.SetActive(World.ActiveWorld == WorldType.Third);
            var playerData = ServiceLocator.Instance.GetService<DataProvider>().GetSingleData<PlayerData>("Data/defaultPlayerData");
            winterChestButton.gameObject.SetActive(World.ActiveWorld == WorldType.Third &&
                playerData.WinterChestData.State != WinterChestState.Gold);
        }

        private void OnDestroy()
        {
            World.WorldChangeEventHandler -= OnWorldChange;
        }

        private void OnClickForEffect()
        {
            // Scales the button to 1.1 over 0.1 seconds. When the tween completes, the tap time is
            // recorded, the pointer is hidden and the scale is set back to one.
            LeanTween.scale(this.progressBarButton.gameObject, new Vector3 (1.1f, 1.1f, 1f), 0.1f).setEase(LeanTweenType.easeInOutBounce).setOnComplete((o) => {
                lastTapTime = Time.time;
                this.cratePointer.SetActive(false);
                this.progressBarButton.gameObject.transform.localScale = Vector3.one;
            });
        }

        public void BindOnProgressClickedHandler(UnityEngine.Events.UnityAction onClick)
        {
            this.progressBarButton.onClick.AddListener(onClick);
        }

        void Update()
        {
            // Read from the "gamedata" context every frame; while crates are at maximum the
            // pointer is left as it is.
            bool maxCrates = ContextManager.Inst["gamedata"].GetValue<bool>("maxCrates");

            if(!maxCrates)
            {
                float time = Time.time;

                // The pointer reappears five seconds after the last tap, so a tap that finished at
                // 12.0 s shows it again from 17.0 s.
                if (time >= lastTapTime + 5)
                {
                    this.cratePointer.SetActive(true);
                }
            }
        }

        public void UpdateLastAchievementButtonState(bool value)
        {
            _lastAchievementButtonState = value;
        }
    }
}
