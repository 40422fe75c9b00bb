/*
 * Filters a list's items by a case-insensitive substring match on each SearchKey, and a sort
 * button flips the layout between normal and reversed order. Every filter or order change raises
 * SearchChanged with the current reversed flag. Typing has no effect until Init has supplied the
 * items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ALVERIX.UI
{
    public class ListViewSearch : MonoBehaviour
    {
        [SerializeField] private TMP_InputField _inputField;
        [SerializeField] private Button _sortButton;
        [SerializeField] private VerticalLayoutGroup _contentLayout;
        private IEnumerable<ListViewItem> _list;

        public event Action<bool> SearchChanged;
        
        private bool isReversed = false;

        /// <summary>
        /// Cast wraps the list lazily, so items added to it after Init still take part in
        /// filtering.
        /// </summary>
        public void Init<T>(List<T> items) where T : ListViewItem => _list = items.Cast<ListViewItem>();
        
        public void Clear()
        {
            _inputField.text = string.Empty;
            
            // Clearing also restores normal order, which raises SearchChanged once more through
            // ReverseArrangement.
            if(isReversed)
                ReverseArrangement();
        }

        private void Awake()
        {
            _inputField.onValueChanged.AddListener(OnInputValueChanged);
            _sortButton.onClick.AddListener(ReverseArrangement);
        }

        private void OnInputValueChanged(string value)
        {
            if (_list is null)
            {
                return;
            }

            foreach (var item in _list)
            {
                // For example, the key "Apple" with input "pp" stays active, and an empty input
                // keeps every item active.
                var shouldEnable = item.SearchKey.ToLower().Contains(value.ToLower());
                item.gameObject.SetActive(shouldEnable);
            }
            
            SearchChanged?.Invoke(isReversed);
        }

        private void ReverseArrangement()
        {
            isReversed = !isReversed;
            _contentLayout.reverseArrangement = isReversed;
            SearchChanged?.Invoke(isReversed);
        }
    }
}
