/*
 * Holds the controls of the settings panel for its controller to wire up; unlike the rate-us and
 * remove-ads views, its Bind methods add only the given callback, with no click sound.
 */
using BrataRen.CityMerge.Audio;
using BrataRen.Framework.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BrataRen.CityMerge.UI.Views
{
    public class SettingsView : UIView
    {
        public Button SoundToggler;
        public Button MusicToggler;
        public Button Close;
        /// <summary>
        /// Kept as a field so the controller can hide it each time the panel appears.
        /// </summary>
        public Button restorePurchases;
        public Button EmailButton;
        public Button privacySettingsButton;
        /// <summary>
        /// Bound through onValueChanged, so the callback receives the new bool and also fires when
        /// isOn is set from code.
        /// </summary>
        public Toggle localNotificationsToggle;
        /// <summary>
        /// The controller writes the user id here on every appearance.
        /// </summary>
        public TextMeshProUGUI userIdText;

        public void BindOnSoundToggle(UnityEngine.Events.UnityAction callback)
        {
            SoundToggler.onClick.AddListener(callback);
        }

        public void BindOnMusicToggle(UnityEngine.Events.UnityAction callback)
        {
            MusicToggler.onClick.AddListener(callback);
        }

        public void BindOnCloseButton(UnityEngine.Events.UnityAction callback)
        {
            Close.onClick.AddListener(callback);
        }

        public void BindOnRestorePurchases(UnityEngine.Events.UnityAction callback)
        {
            restorePurchases.onClick.AddListener(callback);
        }

        public void BindOnPrivacySettings(UnityEngine.Events.UnityAction callback)
        {
            privacySettingsButton.onClick.AddListener(callback);
        }

        public void BindOnEmailButton(UnityEngine.Events.UnityAction callback)
        {
            EmailButton.onClick.AddListener(callback);
        }

        public void BindOnLocalNotificationsEnabled(UnityEngine.Events.UnityAction<bool> callback)
        {
            localNotificationsToggle.onValueChanged.AddListener(callback);
        }
    }
}
