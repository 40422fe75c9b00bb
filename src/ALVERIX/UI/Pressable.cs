/*
 * Button that adds a bounce animation from BouncePressEffect on top of normal button behaviour.
 * Pointer-down on a non-interactable button is ignored, so neither the button state nor the effect
 * reacts to it.
 */
using ALVERIX.UI.Effects;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ALVERIX.UI
{
    public class Pressable : Button
    {
        private BouncePressEffect _bouncePressEffect;

        protected override void Awake()
        {
            base.Awake();
            
            // The effect is bound to this object's transform, which is what it animates.
            _bouncePressEffect = new BouncePressEffect(transform);
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            if (!interactable)
            {
                return;
            }
            
            base.OnPointerDown(eventData);
            
            _bouncePressEffect.OnPointerDown(eventData);
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            // Unlike pointer-down, release is passed to the base and to the effect without an
            // interactable check.
            base.OnPointerUp(eventData);
            
            _bouncePressEffect.OnPointerUp(eventData);
        }
    }
}
