/*
 * Creates Tag objects from a prefab under a container, keyed by a unique id, and forwards each
 * tag's click as its own TagClicked event. A duplicate id is logged and ignored. RemoveTag drops
 * one tag and ClearAll drops them all; both unsubscribe before destroying, so the manager stops
 * hearing those tags' clicks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ALVERIX.UI
{
    public class TagManager : MonoBehaviour
    {
        [SerializeField] private RectTransform _tagsContainer;
        [SerializeField] private Tag _tagPrefab;

        /// <summary>
        /// Holds one tag per id, and is the only record of the tags this manager has created.
        /// </summary>
        private readonly Dictionary<string, Tag> _tags = new Dictionary<string, Tag>();
        
        public event Action<string> TagClicked;

        public IEnumerable<Tag> Tags => _tags.Values;

        public void AddTag(string id, string text, bool localize = false, string prefix = null)
        {
            // Adding an id that already exists keeps the first tag and its text unchanged.
            if (_tags.ContainsKey(id))
            {
                Debug.LogError($"Tag with such id already exists: {id}. Skipping.");
                
                return;
            }

            var tag = Instantiate(_tagPrefab, _tagsContainer);
            _tags.Add(id, tag);
            
            _tags[id].Init(id, text, localize, prefix);

            tag.TagClicked += OnTagClicked;
        }
        
        public void RemoveTag(string id)
        {
            // An unknown id is ignored without logging.
            if (_tags.ContainsKey(id))
            {
                var tag = _tags[id];

                tag.TagClicked -= OnTagClicked;
                    
                Destroy(tag.gameObject);
                _tags.Remove(id);
            }
        }
        
        public void ClearAll()
        {
            foreach (var tag in _tags)
            {
                var tagObject = tag.Value;

                tagObject.TagClicked -= OnTagClicked;
                
                Destroy(tagObject.gameObject);
            }
            
            // Cleared only after the loop, because removing entries while enumerating a Dictionary
            // throws.
            _tags.Clear();
        }

        private void OnTagClicked(string id)
        {
            TagClicked?.Invoke(id);
        }
    }
}
