/*
 * Makes a press-and-release button that sits inside a ScrollRect. Drag events are forwarded to
 * passToMonoBehaviour, so dragging across the button scrolls the list. A press shrinks the button
 * to 90%, and a click or pointer exit restores its scale. onClick fires only when the press
 * travelled no more than 10 pixels.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class SuperButton : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler, IPointerDownHandler, IPointerExitHandler
{
    public UnityEvent onClick;

    public UnityEngine.UI.ScrollRect passToMonoBehaviour;

    private bool dragStarted;

    private Vector2 startPos;
    private float draggedDist;

    private Vector3 scale;

    void Awake()
    {
        scale = transform.localScale;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // The scale is re-read on every press that does not find the button still shrunk, so a
        // later scale change is restored correctly. The press shrinks the button to 90%.
        if (transform.localScale != 0.9f * scale)
            scale = transform.localScale;
        transform.localScale = 0.9f * scale;
        startPos = eventData.position;
        draggedDist = 0;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        passToMonoBehaviour.OnBeginDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        // The full path length is summed, so dragging away and back still counts as movement.
        draggedDist += eventData.delta.magnitude;
        passToMonoBehaviour.OnDrag(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        passToMonoBehaviour.OnEndDrag(eventData);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        transform.localScale = scale;
        // Both the path and the net displacement must stay within 10 pixels. For example, moving
        // out 6 pixels and back gives a net of 0 but a path of 12, so no click fires.
        if (draggedDist > 10 || (eventData.position - startPos).magnitude > 10)
        {
            return;
        }

        if (onClick != null)
        {
            onClick.Invoke();
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        transform.localScale = scale;
    }
}
