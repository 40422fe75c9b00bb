// Stand-in for Polyglot: a key-to-text table the host fills, and the component that shows a key's text.
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Polyglot
{
    public static class Localization
    {
        public static readonly Dictionary<string, string> Texts = new Dictionary<string, string>();

        public static string Get(string key) => Texts.TryGetValue(key, out var text) ? text : key;
    }

    public class LocalizedTextMeshProUGUI : MonoBehaviour
    {
        [SerializeField] private string key;

        public TextMeshProUGUI Text => GetComponent<TextMeshProUGUI>();

        /// <summary>While enabled, a new key sets the text to its localized text.</summary>
        public string Key
        {
            get => key;
            set
            {
                key = value;
                if (enabled)
                {
                    Text.text = Localization.Get(key);
                }
            }
        }
    }
}
