/*
 * Base for lists whose subclasses call CreateItem to instantiate the item prefab into a content
 * container; the list tracks those items and an optional separator child under each. When a
 * ListViewSearch is assigned, Awake hands it the Items list, and each SearchChanged event reruns
 * separator visibility. That pass hides the separator of the last visible item, or of the first
 * when the order is reversed. ClearAll destroys all items and separators and resets the search.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

namespace ALVERIX.UI
{
    public abstract class ListView<T> : MonoBehaviour where T : ListViewItem
    {
        /// <summary>
        /// Runs alongside Items; each separator is a child of an item object rather than of the
        /// container.
        /// </summary>
        private readonly List<GameObject> _separators = new List<GameObject>();

        [SerializeField] protected ToggleGroup _toggleGroup;

        [SerializeField] private ListViewItem      _listItemPrefab;
        [SerializeField] private   RectTransform      _contentContainer;
        [SerializeField] private   ListViewSearch     _search;
        [SerializeField] private   GameObject         _separatorTemplate;

        public List<T> Items { get; } = new List<T>();
        
        protected ToggleGroup ToggleGroup => _toggleGroup;
        
        
        public virtual void Show()
        {
            gameObject.SetActive(true);
        }

        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }

        public virtual void ClearAll()
        {
            foreach (var item in Items)
            {
                Destroy(item.gameObject);
            }

            Items.Clear();

            foreach (var separator in _separators)
            {
                Destroy(separator);
            }

            _separators.Clear();

            if (_search != null)
            {
                _search.Clear();
            }
        }

        /// <summary>
        /// Turning toggles off also unchecks every item, so no selection survives; turning them on
        /// leaves each isOn value as it was.
        /// </summary>
        public void IsToggleEnabled(bool value)
        {
            foreach (var item in Items)
            {
                item.Toggle.interactable = value;

                if (!value)
                {
                    item.Toggle.isOn = false;
                }
            }
        }

        protected virtual T CreateItem(bool addSeparator = false)
        {
            // Items go under _contentContainer when it is assigned, otherwise under this object's
            // own transform.
            var container = _contentContainer == null ? transform : _contentContainer;

            T item = Instantiate(_listItemPrefab, container) as T;
            
            if (_toggleGroup != null)
            {
                item.ToggleGroup = _toggleGroup;
            }

            // New items start with non-interactive toggles until IsToggleEnabled(true) is called.
            item.Toggle.interactable = false;

            Items.Add(item);

            if (_separatorTemplate)
            {
                // The separator is added as the item's last child, which OnSearchChanged relies on
                // when it hides a separator through GetChild(childCount - 1).
                var separator = Instantiate(_separatorTemplate, item.gameObject.transform);

                separator.SetActive(true);
                _separators.Add(separator);

                // The separator is first activated, then given its final visibility from the
                // caller's addSeparator flag.
                separator.SetActive(addSeparator);
            }

            return item;
        }

        protected virtual void Awake()
        {
            if (_search != null)
            {
                // The search receives the live Items list, so items created later are searched as
                // well.
                _search.Init(Items);
                _search.SearchChanged += OnSearchChanged;
            }
        }

        private void OnSearchChanged(bool isReverse)
        {
            if (_separatorTemplate == null)
            {
                return;
            }

            // All separators are made visible again before exactly one is hidden below.
            foreach (var separator in _separators)
            {
                separator.SetActive(true);
            }

            var activeItems = Items.Where(obj => obj.gameObject.activeInHierarchy);

            if (activeItems.Count() > 0)
            {
                // With the layout reversed, the first item in Items is drawn at the bottom, so its
                // separator is the trailing one. For example, visible items A, B, C shown reversed
                // as C, B, A hide A's separator.
                var firstOrLastChild = isReverse ? activeItems.First().gameObject.transform : activeItems.Last().gameObject.transform;
                firstOrLastChild.GetChild(firstOrLastChild.childCount - 1).gameObject.SetActive(false);
            }
        }
    }
}
