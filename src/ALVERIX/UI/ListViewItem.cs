/*
 * Base component for list entries that exposes the entry's Toggle, its toggle group, and a
 * SearchKey that subclasses override for ListViewSearch filtering.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

namespace ALVERIX.UI
{
    public class ListViewItem : MonoBehaviour
    {
        [SerializeField] private Toggle _toggle;

        public Toggle Toggle => _toggle;

        public ToggleGroup ToggleGroup
        {
            get => _toggle.group;
            set => _toggle.group = value;
        }
        
        /// <summary>
        /// The base getter throws, so any item type used with a search must override it.
        /// </summary>
        public virtual string SearchKey => throw new NotImplementedException($"{nameof(SearchKey)}");
    }
}
