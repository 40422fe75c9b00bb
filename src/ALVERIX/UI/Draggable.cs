/*
 * Lets a UI element be dragged with the pointer and snaps it back to its starting anchored
 * position when the drag ends. Raycasts on its Image are off during the drag, so pointer events
 * reach whatever lies underneath.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


namespace ALVERIX.UI
{
    public class Draggable : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
    {
        private RectTransform rectTransform;
        private Image         thisImage;
        private Canvas        canvas;

        private Vector2 startPos;

        void Awake()
        {
            rectTransform = GetComponent<RectTransform>();
            thisImage     = GetComponent<Image>();
            canvas        = GetComponentInParent<Canvas>();

            // Captured once in Awake; if other code moves the element later, the new position does
            // not become the return point.
            startPos = rectTransform.anchoredPosition;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            thisImage.raycastTarget = false;
        }

        public void OnDrag(PointerEventData eventData)
        {
            // The pointer delta is in screen pixels, and dividing by the canvas scale factor turns
            // it into canvas units. For example, a 20 px move at scale 2 shifts the element by 10.
            rectTransform.anchoredPosition += eventData.delta / canvas.scaleFactor;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            rectTransform.anchoredPosition = startPos;
            thisImage.raycastTarget        = true;
        }
    }
}
