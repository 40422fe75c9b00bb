using System;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace ALVERIX.UI
{
    /// <summary>
    /// Base for visibility-switching views; the tasks already complete here, but overrides may
    /// animate.
    /// </summary>
    public abstract class View : MonoBehaviour
    {
        /// <summary>
        /// Triggered when view is visible 
        /// </summary>
        public event Action OnShow;

        /// <summary>
        /// Triggered when view is no longer visible 
        /// </summary>
        public event Action OnHide;

        public virtual UniTask Hide()
        {
            gameObject.SetActive(false);

            // Fires after deactivation; subscribers see the view as already inactive.
            OnHide?.Invoke();
            
            return UniTask.CompletedTask;
        }

        public virtual UniTask Show()
        {
            gameObject.SetActive(true);

            OnShow?.Invoke();
       
            return UniTask.CompletedTask;
        }
    }
}
