/*
 * A loader panel. ShowAsync waits the given delay, activates the object and, when fade is set,
 * raises the background's alpha each frame by the frame time over the fade duration until it is
 * opaque. HideAsync deactivates it at once.
 */
using System.Threading.Tasks;
using ALVERIX.Utils;
using Cysharp.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Syvovo.ScreenTransition
{
    /// <summary>
    /// Full-screen loader with a message; it shows after a delay, fading in when asked.
    /// </summary>
    public class FadeLoaderView : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _label;
        [SerializeField] private Image _background;
        [SerializeField] private float _fadeSeconds = 0.25f;

        public string Message
        {
            get => _label.text;
            set => _label.text = value;
        }

        public async UniTask ShowAsync(bool fade, int delayMilliseconds)
        {
            if (delayMilliseconds > 0)
            {
                await Task.Delay(delayMilliseconds);
            }

            gameObject.SetActive(true);

            // One step a frame, from transparent to opaque.
            for (float alpha = 0; fade && alpha < 1; alpha += Time.deltaTime / _fadeSeconds)
            {
                // Example: at 60 frames a second with 0.25 fade seconds, each step adds about
                // 0.067, so the fade takes about 15 frames.
                _background.SetAlpha(alpha);
                await Task.Yield();
            }

            // Sets full opacity when fade is off, and after the last step, which usually lands
            // short of or past 1.
            _background.SetAlpha(1);
        }

        public UniTask HideAsync()
        {
            // There is no fade on hide; the returned task is already complete.
            gameObject.SetActive(false);

            return UniTask.CompletedTask;
        }
    }
}
