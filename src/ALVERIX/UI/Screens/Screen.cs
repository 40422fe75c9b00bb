/*
 * Base for full screens: a View whose optional back button is wired in Awake to OnBackClicked,
 * which subclasses override along with Init.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ALVERIX.UI.Screens
{
    public abstract class Screen : View
    {
        [SerializeField] protected Button BackButton;

        public virtual void Init() { }
        
        protected virtual async void Awake()
        {
            // Screens without a back button skip the wiring.
            if (BackButton != null)
            {
                BackButton.onClick.AddListener(OnBackClicked);
            }
        }

        protected virtual void OnBackClicked() { }
    }
}
