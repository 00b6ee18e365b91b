/*
 * Runs one warning popup. The constructor finds the registered "warning_panel" view and hooks its
 * two buttons once. Show writes the title, text and confirm label into the data context under
 * fixed keys, keeps both actions in fields and pushes the view. The constructor must run before
 * Show, since the buttons and Instance are set up only there.
 */
using System;
using BrataRen.CityMerge;
using BrataRen.Framework.UI;
using UnityEngine.UI;

namespace Game.Scripts.UI.InGamePanels
{
    public class WarningPanelView : UIView
    {
        public Button confirmButton;
        public Button cancelButton;
    }

    /// <summary>
    /// Asks the player to confirm; each button closes the popup and runs its action.
    /// </summary>
    public class WarningPanelController
    {
        private readonly UINavigationController navigationController;
        private readonly GameDataContext gameDataContext;
        private Action onConfirm;
        private Action onCancel;

        public WarningPanelController(UINavigationController navigationController, GameDataContext gameDataContext)
        {
            Instance = this;
            this.navigationController = navigationController;
            this.gameDataContext = gameDataContext;
            var view = navigationController.GetRegisteredView<WarningPanelView>("warning_panel");
            // The listeners read the action fields at click time, so each Show replaces the
            // previous actions without adding listeners.
            view.confirmButton.onClick.AddListener(() => this.Close(this.onConfirm));
            view.cancelButton.onClick.AddListener(() => this.Close(this.onCancel));
        }

        public static WarningPanelController Instance { get; private set; }

        public void Show(string title, string text, string confirmText, Action confirm, Action cancel)
        {
            this.gameDataContext.SetValue("ui.popup.warning.title", title);
            this.gameDataContext.SetValue("ui.popup.warning.text", text);
            this.gameDataContext.SetValue("ui.popup.warning.confirm", confirmText);
            this.onConfirm = confirm;
            this.onCancel = cancel;
            this.navigationController.PushView("warning_panel", false);
        }

        private void Close(Action action)
        {
            // The view closes before the action runs, so an action that calls Show again leaves
            // the newly pushed popup open.
            this.navigationController.CloseView("warning_panel");
            action();
        }
    }
}
