using System;
using ALVERIX.UI;
using UnityEngine;

namespace MelvoRio.CantWaitToLearn
{
	/// <summary>
	/// Shows a message in a modal and reports when the user closes it.
	/// </summary>
	public class NotificationDialog : MonoBehaviour
	{
		[SerializeField] private ModalViewManager _modalViewManager;
		[SerializeField] private string _confirmText = "OK";

		public void Show(string title, string message, Action onClosed)
		{
			var view = _modalViewManager.Show(new ModalViewData { Title = title, Message = message, ConfirmText = _confirmText });
			view.OnHide += () => onClosed?.Invoke();
		}
	}
}
