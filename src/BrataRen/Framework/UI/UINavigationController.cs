/*
 * Views are found by viewId in the serialized views list. PushView activates a view and calls
 * OnViewAppear on its registered controller, and CloseView deactivates it and calls
 * OnViewDisappear. A view does not need a registered controller.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BrataRen.Framework.UI
{
    public interface IUIController
    {
        void OnViewAppear();
        void OnViewDisappear();
    }

    public class UIView : MonoBehaviour
    {
        public string viewId;

        public bool IsClosable { get; set; } = true;

        protected virtual void Awake()
        {
        }
    }

    /// <summary>
    /// Shows and hides the scene's views and tells their controllers.
    /// </summary>
    public class UINavigationController : MonoBehaviour
    {
        public List<UIView> views = new List<UIView>();
        private readonly Dictionary<string, IUIController> controllers = new Dictionary<string, IUIController>();

        public T GetRegisteredView<T>(string viewId) where T : UIView
        {
            // Throws InvalidOperationException when no view of type T has that id.
            return this.views.OfType<T>().First(v => v.viewId == viewId);
        }

        public void RegisterController(IUIController controller, string viewId)
        {
            // A second registration for the same id replaces the first.
            this.controllers[viewId] = controller;
        }

        public void PushView(string viewId, bool animated = true)
        {
            this.views.First(v => v.viewId == viewId).gameObject.SetActive(true);
            if (this.controllers.TryGetValue(viewId, out var controller))
            {
                // Runs on every push, even when the view was already active.
                controller.OnViewAppear();
            }
        }

        public void CloseView(string viewId)
        {
            var view = this.views.First(v => v.viewId == viewId);
            // Closing an inactive view does nothing, so OnViewDisappear runs once per actual
            // close.
            if (!view.gameObject.activeSelf)
            {
                return;
            }
            view.gameObject.SetActive(false);
            if (this.controllers.TryGetValue(viewId, out var controller))
            {
                controller.OnViewDisappear();
            }
        }
    }
}
