/*
 * Base for views tied to a data object of type T; clicking the assigned button raises Selected
 * with the current Data. The listener is added in Awake, and OnDestroy removes all listeners from
 * the button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


namespace ALVERIX.UI
{
    public abstract class SelectableView<T> : MonoBehaviour
    {
        [SerializeField] protected Button Button;

        public T Data { get; set; }

        public event Action<T> Selected;


        protected virtual void Awake()
        {
            if (Button)
            {
                Button.onClick.AddListener(OnViewSelected);
            }
        }

        protected virtual void OnDestroy()
        {
            if (Button)
            {
                // RemoveAllListeners also drops listeners that other code added to this button.
                Button.onClick.RemoveAllListeners();
            }
        }


        protected virtual void OnViewSelected()
        {
            Selected?.Invoke(Data);
        }
    }
}
