/*
 * Instantiates dialogs under the fader image, keeps them in a ViewManager list, and keeps this
 * object, and so the fader, active while any dialog is open. Each dialog is destroyed and removed
 * from the list when it hides.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ALVERIX.UI
{
    public class ModalViewManager : MonoBehaviour
    {
        [SerializeField] private ModalView _modalViewPrefab;
        [SerializeField] private Image _fader;

        private ViewManager _viewManager;

        public virtual ModalView Show(ModalViewData data)
        {
            if (_viewManager == null)
            {
                // Created lazily with an empty list; here it serves only as the collection of open
                // dialogs.
                _viewManager = new ViewManager(new View[] { });
            }

            gameObject.SetActive(true);

            var view = Instantiate(_modalViewPrefab, _fader.rectTransform);
            view.Init(data);

            _viewManager.Views.Add(view);

            // Hiding through either cancel or confirm leads here.
            view.OnHide += () => OnViewHide(view);

            return view;
        }

        private void OnViewHide(ModalView view)
        {
            Destroy(view.gameObject);
            
            _viewManager.Views.Remove(view);

            // With two dialogs open, closing one keeps the fader; closing the last one deactivates
            // it.
            var shouldStayActive = _viewManager.Views.Count > 0;
            gameObject.SetActive(shouldStayActive);
        }
    }
}
