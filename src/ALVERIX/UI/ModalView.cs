/*
 * Dialog view that Init fills with a title, a message, an optional image and a confirm label from
 * ModalViewData, and whose two buttons it wires. Cancel raises Canceled and then hides, while
 * confirm only hides. A caller therefore sees confirmation as OnHide without a preceding Canceled.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


namespace ALVERIX.UI
{
    public class ModalView : View
    {
        public event Action Canceled;

        [SerializeField] private Button _cancelButton;
        [SerializeField] private TextMeshProUGUI _title;
        [SerializeField] private TextMeshProUGUI _message;
        [SerializeField] private Image _image;
        [SerializeField] private TextMeshProUGUI _confirm;
        [SerializeField] private Button _confirmButton;

        public virtual void Init(ModalViewData data)
        {
            _title.text    = data.Title;
            _message.text  = data.Message;

            _image.sprite  = data.Image;
            // The image object is hidden when no sprite is given.
            _image.gameObject.SetActive(data.Image != null);

            _confirm.text = data.ConfirmText;

            _cancelButton.onClick.AddListener(OnCancelClicked);
            _confirmButton.onClick.AddListener(OnConfirmClicked);
        }

        private void OnCancelClicked()
        {
            // Canceled fires before Hide, so listeners receive it ahead of OnHide.
            Canceled?.Invoke();
            Hide();
        }

        private void OnConfirmClicked()
        {
            Hide();
        }
    }
}
