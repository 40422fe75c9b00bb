using System.Collections.Generic;
using System.Linq;
using ALVERIX.Utils;
using UnityEngine;
using Zenject;


namespace ALVERIX.UI
{
    /// <summary>
    /// Deactivates all views at Start! Beware if your views relaying on it or their children awake functions.
    /// </summary>
    public class ViewManager
    {
        private View _activeView;

        public List<View> Views { get; }

        /// <summary>
        /// Prefabs will be processed and deactivated with this constructor.
        /// </summary>
        public ViewManager(IEnumerable<View> prefabs, RectTransform container)
        {
            Views = new List<View>();
            
            foreach (var prefab in prefabs)
            {
                // Plain instantiation, so injected fields on the views are not filled.
                Views.Add(Object.Instantiate(prefab, container));
            }

            DeactivateAll();
        }

        [Inject]
        public ViewManager(IEnumerable<View> prefabs, RectTransform container, DiContainer diContainer)
        {
            Views = new List<View>();
            
            foreach (var prefab in prefabs)
            {
                // Instantiation through the container so the views receive their injections.
                var view = diContainer.InstantiatePrefab(prefab, container).GetComponent<View>();

                Views.Add(view);
            }

            DeactivateAll();
        }
        
        /// <summary>
        /// Provide pre-instantiated and correctly disabled views with this constructor.
        /// Make sure all views are hidden and deactivated!
        /// </summary>
        public ViewManager(IEnumerable<View> views)
        {
            Views = views.ToList();
            
            DeactivateAll();
        }
        
        public T Select<T>() where T : View
        {
            // Returns the first view whose type is or derives from T, or null if none.
            return Views.FirstOfType<T>();
        }

        /// <summary>
        /// Call this method to show selected view.
        /// Only 1 view can be visible at the same time.
        /// </summary>
        /// <returns>Returns visible view</returns>
        public T Show<T>() where T : View
        {
            // Exact type match: showing the current view again does nothing and does not fire
            // OnShow.
            if (_activeView && _activeView.GetType() == typeof(T)) return _activeView as T;

            if (_activeView != null)
            {
                // The returned tasks are not awaited, so hide and show overlap if either animates.
                _activeView.Hide();
            }
            
            _activeView = Select<T>();
            // Throws when no view of type T exists, leaving no view marked active.
            _activeView.Show();

            return _activeView as T;
        }

        public void Show<T>(T view) where T : View
        {
            // The argument is ignored; the first view of type T is shown.
            Show<T>();
        }
        
        public void HideActiveView()
        {
            if (_activeView != null)
            {
                _activeView.Hide();
                _activeView = null;
            }
        }

        private void DeactivateAll()
        {
            // Deactivates without calling Hide, so OnHide does not fire here.
            Views?.ForEach(view => view.gameObject.SetActive(false));
        }
    }
}
