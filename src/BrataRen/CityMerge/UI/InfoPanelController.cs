/*
 * Drives the info popup through UINavigationController. The controller registers itself for
 * "info_panel", hooks the view's close button to CloseView, and collects close callbacks that fire
 * from OnViewDisappear. ErrorPanelController fills the popup's text through GameDataContext and
 * then pushes the same view.
 */
using System;
using BrataRen.CityMerge.UI.Views;
using BrataRen.Framework.UI;

namespace BrataRen.CityMerge.UI
{
    /// <summary>
    /// The info popup; handlers added while it shows run once when it closes.
    /// </summary>
    public class InfoPanelController : IUIController
    {
        private Action closeHandlers;

        public InfoPanelController(UINavigationController navigationController)
        {
            // Each new controller replaces the static Instance.
            Instance = this;
            navigationController.RegisterController(this, "info_panel");
            navigationController.GetRegisteredView<InfoPanelView>("info_panel").closeButton.onClick
                .AddListener(() => navigationController.CloseView("info_panel"));
        }

        public static InfoPanelController Instance { get; private set; }

        public void AddCloseEventHandler(Action handler)
        {
            this.closeHandlers += handler;
        }

        public void OnViewAppear()
        {
        }

        public void OnViewDisappear()
        {
            // Handlers are detached before they run, so a handler that adds another handler
            // schedules it for the next close, not this one.
            var handlers = this.closeHandlers;
            this.closeHandlers = null;
            handlers?.Invoke();
        }
    }

    public static class ErrorPanelController
    {
        public static void Show(UINavigationController navigationController, GameDataContext gameDataContext, bool failedToPlay = false)
        {
            gameDataContext.SetInfoPopup("SORRY!", failedToPlay ? "THE VIDEO FAILED\nTO PLAY" : "NO VIDEO AVAILABLE\nTRY AGAIN LATER", "off");
            navigationController.PushView("info_panel", false);
        }
    }
}
