// Stand-in for TextMeshPro: a label's text and an input field's text; nothing is drawn.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        [SerializeField] private string m_text;

        public virtual string text
        {
            get => m_text;
            set => m_text = value;
        }
    }

    public class TMP_InputField : Selectable
    {
        [SerializeField] private string m_Text = string.Empty;

        public UnityEvent<string> onValueChanged { get; } = new UnityEvent<string>();

        /// <summary>A new value raises onValueChanged.</summary>
        public string text
        {
            get => m_Text;
            set
            {
                if (m_Text != value)
                {
                    m_Text = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }
}
