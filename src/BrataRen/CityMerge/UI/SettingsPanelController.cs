/*
 * Drives the settings panel. The sound and music toggles flip a flag on the player data, push it
 * to the game data context, persist it, send a "ui" analytics event and refresh the buttons. The
 * notifications toggle hands its new value to the data provider and the game data context. Other
 * buttons open a prefilled support email or the privacy settings. A successful store fetch leads
 * to RestorePurchases, whose callback maps each restored id to its entitlement, persists and
 * refreshes shop buttons, marks tutorial steps done and shows a result popup.
 */
using System;
using System.Collections.Generic;
using BrataRen.CityMerge.Data;
using BrataRen.CityMerge.Trackers;
using BrataRen.CityMerge.Tutorial;
using BrataRen.CityMerge.UI.Views;
using BrataRen.Framework.Core;
using BrataRen.Framework.Logger;
using BrataRen.Framework.Services;
using BrataRen.Framework.Services.Analytics;
using BrataRen.Framework.Services.Database;
using BrataRen.Framework.Services.Store;
using BrataRen.Framework.UI;
using UnityEngine;

namespace BrataRen.CityMerge.UI
{
    public class SettingsPanelController : IUIController
    {
        /// <summary>
        /// Must be set before a restore succeeds with a non-null item list, since RemoveTutorial
        /// calls into it.
        /// </summary>
        public TutorialScriptLibrary TutorialScriptLibrary { get; set; }
        UINavigationController navigationController;
        SettingsView panelView;
        GameDataContext gameDataContext;
        DataProvider dataProvider;
        private StoreProvider storeProvider;
        private IAnalyticsService analytics;
        /// <summary>
        /// Raised from SetBetterCrate with the newly written tier, and only when that call actually
        /// raises the tier.
        /// </summary>
        public event OnBetterCratesPurchase OnBetterCratesPurchaseHandler;

        public SettingsPanelController(UINavigationController navigationController, GameDataContext gameDataContext)
        {
            this.gameDataContext = gameDataContext;
            this.navigationController = navigationController;
            storeProvider = ServiceLocator.Instance.GetService<StoreProvider>();
            this.panelView = navigationController.GetRegisteredView<SettingsView>("settings_panel");
            navigationController.RegisterController(this, "settings_panel");
            this.dataProvider = ServiceLocator.Instance.GetService<DataProvider>();
            analytics = ServiceLocator.Instance.GetService<IAnalyticsService>();
            
            panelView.BindOnCloseButton(OnPanelClose);
            panelView.BindOnSoundToggle(ToggleSound);
            panelView.BindOnMusicToggle(ToggleMusic);
            panelView.BindOnEmailButton(OnEmail);
            panelView.BindOnLocalNotificationsEnabled(ToggleLocalNotifications);
            panelView.BindOnRestorePurchases(OnRestorePurchases);
            panelView.BindOnPrivacySettings(OnPrivacySettings);
        }

        private void OnEmail()
        {
            var subject = "MergeTown!%20Support";
            var body = "User%20ID:%20" + 
                       CityMergeServices.GetUserService().GetUserID()
                       + WWW.EscapeURL("\n") + "Version:%20" + AppSettings.version + "(" + AppSettings.buildNumber +
                       ")" + WWW.EscapeURL("\n\n") + "Type%20your%20message%20here:" + WWW.EscapeURL("\n\n");

            Application.OpenURL("mailto:support@mergetown.example?subject=" + subject + "&body=" +
                                body);
        }

        private void ToggleLocalNotifications(bool enabled)
        {
            // The same value goes to both the data provider and the game data context, so the
            // stored setting and the live context match.
            dataProvider.SetLocalNotificationsEnabled(enabled);
            gameDataContext.SetLocalNotificationsEnabled(enabled);
        }

        private void OnRestorePurchases()
        {
        }

        private void OnPrivacySettings()
        {
            CityMergeServices.GetGdprClientService().ShowPrivacyPolicySettings();
        }

        private void OnFetchComplete(bool success)
        {
            // On failure, the loading panel and the settings panel close and an error popup is
            // shown. On success, the loading panel stays up with "PLEASE WAIT" text while
            // RestorePurchases runs, and OnRestoreComplete closes it.
            if (!success)
            {
                navigationController.CloseView("loading_panel");
                OnPanelClose();
                gameDataContext.SetInfoPopup("ERROR", "COULD NOT FETCH\nDATA FROM STORE",
                    "off");
                navigationController.PushView("info_panel", false);
            }
            else
            {
                gameDataContext.SetInfoPopup("PLEASE WAIT", "RESTORING PURCHASES",
                    "off");
                storeProvider.RestorePurchases(OnRestoreComplete);
            }
        }
        
        /// <summary>
        /// Sets the persistency flags "Stepfff", "OpenSecondCrate" and "Welcome" to true and
        /// reports two tutorial scripts complete. It runs after any successful restore with a
        /// non-null list, even an empty one.
        /// </summary>
        void RemoveTutorial()
        {
            var persistency = ServiceLocator.Instance.GetService<IPersistencyService>();
            persistency.SetBool("Stepfff", true, false);
            persistency.SetBool("OpenSecondCrate", true, false);
            persistency.SetBool("Welcome", true, false);
            TutorialScriptLibrary.OnTutorialComplete("TapUICrate_completed");
            TutorialScriptLibrary.OnTutorialComplete("Shop_completed");
        }
        
        private void OnRestoreComplete(bool success, StoreItemData[] storeItemDatas)
        {
            // Closed on both outcomes before any popup is pushed.
            navigationController.CloseView("loading_panel");

            if (!success)
            {
                gameDataContext.SetInfoPopup("SORRY!", "RESTORE PURCHASES FAILED!",
                    "off");
                navigationController.PushView("info_panel", false);
            }
            else
            {
                // A null list skips all grants and tutorial removal, yet still falls through to
                // the "ITEMS RESTORED!" popup.
                if (storeItemDatas != null)
                {
                    foreach (var storeItem in storeItemDatas)
                    {
                        // string.Equals compares exactly and case-sensitively; an id matching no
                        // branch grants nothing but still triggers the save and refresh below.
                        if (storeItem.id.Equals("permanent_crate_2x"))
                        {
                            dataProvider.SetPurchasedDropIncrease(true);
                            dataProvider.EnableRemoveAds();
                        }
                        else if (storeItem.id.Equals("permanent_mystery_chance"))
                        {
                            dataProvider.GetSingleData<PlayerData>().PurchasedMoreMysteryBooster = true;
                            dataProvider.EnableRemoveAds();
                        }
                        else if (storeItem.id.Equals("permanent_crate_tier2"))
                        {
                            // Tier items go through SetBetterCrate, which only raises the tier, so
                            // restoring tier2 after tier4 leaves TierFour.
                            SetBetterCrate(BetterCrateType.TierTwo);
                        }
                        else if (storeItem.id.Equals("permanent_crate_tier3"))
                        {
                            SetBetterCrate(BetterCrateType.TierThree);
                        }
                        else if (storeItem.id.Equals("permanent_crate_tier4"))
                        {
                            SetBetterCrate(BetterCrateType.TierFour);
                        }
                        else if (storeItem.id.Equals("permanent_crate_tier5"))
                        {
                            SetBetterCrate(BetterCrateType.TierFive);
                        }
                        else if (storeItem.id.Equals("permanent_crate_tier6"))
                        {
                            SetBetterCrate(BetterCrateType.TierSix);
                        }
                        else if (storeItem.id.Equals("mergetown_removeads"))
                        {
                            dataProvider.EnableRemoveAds();
                            gameDataContext.UpdateRemoveAdsButton();
                        }
                        else if (storeItem.id.Equals("mergetown_starterpack"))
                        {
                            var persistency = ServiceLocator.Instance.GetService<IPersistencyService>();
                            // Evaluates to 2 * 60 * 60 = 7200 if remove-ads was already on before
                            // EnableRemoveAds below, otherwise to 1.5 * 60 * 60 = 5400.
                            float time = dataProvider.IsRemoveAds() ? 2 * 60 * 60 : 1.5f * 60 * 60;
                            dataProvider.SetPurchasedStarterpack(true);
                            dataProvider.EnableRemoveAds();
                            gameDataContext.UpdateRemoveAdsButton();
                            // Assigns TierThree directly, bypassing the raise-only check and the
                            // event in SetBetterCrate, so an owned higher tier becomes TierThree.
                            dataProvider.GetSingleData<PlayerData>().BetterCrateType = BetterCrateType.TierThree;
                            persistency.SetBool("unlockMoreMysteryNotification", true, false);
                            gameDataContext.UpdateStarterpackButtonActive(false);
                        }
                        
                        // Saving and refreshing happen inside the loop, once per restored item, so
                        // three items mean three saves.
                        dataProvider.PersistSingleData<PlayerData>("Data/defaultPlayerData");
                        // A direct cast, so the navigation controller must be a
                        // MergeCityNavigationController or an InvalidCastException is thrown.
                        var nav = (MergeCityNavigationController) navigationController;
                        nav.CheckProgressButtonIndicatorState();
                        gameDataContext.SetStarterpackButtonImageState();
                    }
                    RemoveTutorial();
                }

                gameDataContext.SetInfoPopup("SUCCESS!", "ITEMS RESTORED!", "off");
                navigationController.PushView("info_panel", false);
            }
        }

        void SetBetterCrate(BetterCrateType type)
        {
            var currentType = dataProvider.GetSingleData<PlayerData>().BetterCrateType;
            // The enum comparison uses the underlying values of BetterCrateType; an equal or lower
            // tier changes nothing and grants no remove-ads.
            if (type > currentType)
            {
                dataProvider.GetSingleData<PlayerData>().BetterCrateType = type;
                dataProvider.EnableRemoveAds();
                // Skips raising when nobody has subscribed; handlers receive the tier that was
                // just stored.
                if (OnBetterCratesPurchaseHandler != null)
                    OnBetterCratesPurchaseHandler.Invoke(dataProvider.GetSingleData<PlayerData>().BetterCrateType);
            }
        }

        private void OnPanelClose()
        {
            navigationController.CloseView(panelView.viewId);
        }

        private void ToggleSound()
        {
            var playerData = dataProvider.GetSingleData<PlayerData>();

            // Inverts the current flag, then persists the whole player data object; the event type
            // follows the new state, so turning sound back on sends "sound_on".
            playerData.AudioEnabled = !playerData.AudioEnabled;
            gameDataContext.SetSFXEnabled(playerData.AudioEnabled);
            dataProvider.PersistData("Data/defaultPlayerData", playerData);

            var type = playerData.AudioEnabled ? "sound_on" : "sound_off";
            analytics.TrackEvent("ui", new Dictionary<string, string> { { "type", type }, { "screen", "settings" } });
            
            gameDataContext.UpdateSettingsMusicSoundButtons();
        }

        private void ToggleMusic()
        {
            var playerData = dataProvider.GetSingleData<PlayerData>();

            playerData.MusicEnabled = !playerData.MusicEnabled;
            gameDataContext.SetBGEnabled(playerData.MusicEnabled);
            dataProvider.PersistData("Data/defaultPlayerData", playerData);

            var type = playerData.MusicEnabled ? "music_on" : "music_off";
            analytics.TrackEvent("ui", new Dictionary<string, string> { { "type", type }, { "screen", "settings" } });
            
            gameDataContext.UpdateSettingsMusicSoundButtons();
        }

        public void OnViewAppear()
        {
            gameDataContext.UpdateSettingsMusicSoundButtons();
            // The user id is read again on every appearance instead of once at construction.
            panelView.userIdText.text = CityMergeServices.GetUserService().GetUserID();

            // Hidden on every appearance, so the button bound to OnRestorePurchases cannot be
            // reached from this panel.
            panelView.restorePurchases.gameObject.SetActive(false);
        }

        public void OnViewDisappear()
        {
        }
    }
}
