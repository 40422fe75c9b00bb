/*
 * Scales a transform to nine tenths of its size while a pointer is held on it, and restores the
 * scale saved at press time on release. The pressed flag makes a second press or a stray release
 * do nothing, so the saved scale is never replaced by one that is already shrunk.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace ALVERIX.UI.Effects
{
    /// <summary>
    /// Shrinks the transform while pressed; the release brings back the scale it had before.
    /// </summary>
    public class BouncePressEffect
    {
        private const float PressedScale = 0.9f;

        private readonly Transform _transform;
        private Vector3 _restScale;
        private bool _isPressed;

        public BouncePressEffect(Transform transform)
        {
            _transform = transform;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (_isPressed)
            {
                return;
            }

            _isPressed = true;
            _restScale = _transform.localScale;
            // Example: a rest scale of (2, 2, 1) becomes (1.8, 1.8, 0.9) while pressed.
            _transform.localScale = _restScale * PressedScale;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (!_isPressed)
            {
                return;
            }

            _isPressed = false;
            _transform.localScale = _restScale;
        }
    }
}
