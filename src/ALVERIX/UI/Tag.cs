/*
 * Label chip with an id whose Init shows either plain text or a Polyglot localization key,
 * optionally with a prefix. A click on its button raises TagClicked with the id.
 */
using System;
using Polyglot;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ALVERIX.UI
{
    public class Tag : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _label;
        [SerializeField] private LocalizedTextMeshProUGUI _localizedLabel;
        [SerializeField] private Button _button;
        private string _id;

        public event Action<string> TagClicked;

        public Button Button => _button;

        public void Init(string id, string text, bool localize = false, string prefix = null)
        {
            _id = id;

            // The localized component runs only when localization is requested; otherwise the
            // plain label carries the text.
            _localizedLabel.enabled = localize;
            
            if (localize)
            {
                _localizedLabel.Key = text;
            }
            else
            {
                _label.text = text;
            }

            if(prefix != null)
            {
                if(localize)
                {
                    // With a prefix, the localized component is disabled after the key is set, and
                    // the prefix is prepended to whatever text the localized label currently
                    // shows.
                    _localizedLabel.enabled = false;
                    _localizedLabel.Text.text = prefix + _localizedLabel.Text.text; 
                }
                else
                {
                    // For example, the prefix "#" with the text "math" shows "#math".
                    _label.text = prefix + _label.text;
                }
            }
        }
        void OnTagClicked()
        {
            TagClicked?.Invoke(_id);
        }

        private void Awake()
        {
            _button.onClick.AddListener(OnTagClicked);
        }

        private void OnDestroy()
        {
            _button.onClick.RemoveAllListeners();
        }
    }
}
