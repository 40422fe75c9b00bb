/*
 * Serializable texts and optional sprite that ModalView.Init puts into a dialog.
 */
using System;
using UnityEngine;

namespace ALVERIX.UI
{
    [Serializable]
    public class ModalViewData
    {
        public string Title;
        public string Message;
        public Sprite Image;
        public string ConfirmText;
    }
}
