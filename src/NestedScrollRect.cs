/*
 * Forwards drag events received on this object to another ScrollRect, set in the inspector or
 * through SetScrollRect, so dragging inside a nested view can also move that ScrollRect. When the
 * other ScrollRect has a CenterOnChild component, drags go to it instead. At drag end the swipe
 * direction decides what happens. A mostly vertical swipe just ends the other ScrollRect's drag
 * and returns. Any other swipe ends the drag through CenterOnChild when present, then re-enables
 * both ScrollRects.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class NestedScrollRect : MonoBehaviour,
    IBeginDragHandler, IDragHandler, IEndDragHandler {
    public ScrollRect anotherScrollRect;
    private ScrollRect thisScrollRect;
    public bool thisIsUpAndDown = true;

	Vector2 mDirectionSwipe;
	float mSwipeMagnitude;


    void Awake()
    {
        thisScrollRect = GetComponent<ScrollRect>();
    }

    public void SetScrollRect(ScrollRect sr)
    {
        anotherScrollRect = sr;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // With no other ScrollRect set, all three handlers do nothing.
        if (anotherScrollRect == null)
        {
            return;
        }
        anotherScrollRect.OnBeginDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (anotherScrollRect == null)
        {
            return;
        }


			// Every drag event resets the threshold to 0.5 and takes the swipe start from the
			// press position, which OnEndDrag measures against.
			mSwipeMagnitude = 0.5f;
			mDirectionSwipe = eventData.pressPosition;


        // Drag movement is forwarded only while the other ScrollRect is enabled.
        if (anotherScrollRect.enabled)
        {
			var item = anotherScrollRect.GetComponent<CenterOnChild>();
			if ( item!= null)
			{
				item.OnDrag (eventData);
			}
			else
			{
				anotherScrollRect.OnDrag(eventData);
			}

        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (anotherScrollRect == null)
        {
            return;
        }

		// If the swipe direction is mostly vertical (cosine with up or down above 0.5, within
		// about 60 degrees), the end event goes only to the other ScrollRect. The threshold is then raised to that
		// cosine until the next drag resets it.
		Vector2 vec = eventData.position - mDirectionSwipe;

		float dot = Vector3.Dot (vec.normalized, Vector3.up);
		if (dot > mSwipeMagnitude)
		{
			mSwipeMagnitude = dot;
			anotherScrollRect.OnEndDrag(eventData);
			return;
		}
		else
		{
			dot = Vector3.Dot (vec.normalized, Vector3.down);
			if (dot > mSwipeMagnitude)
			{
				mSwipeMagnitude = dot;
				anotherScrollRect.OnEndDrag(eventData);
				return;
			}
			else
			{
				// The horizontal checks only raise the threshold; a mostly horizontal swipe then
				// falls through to the shared end handling below.
				dot = Vector3.Dot (vec.normalized, Vector3.left);
				if (dot > mSwipeMagnitude)
				{
					mSwipeMagnitude = dot;
				}

				dot = Vector3.Dot (vec.normalized, Vector3.right);
				if (dot > mSwipeMagnitude)
				{
					mSwipeMagnitude = dot;
				}
			}
		}

		var item = anotherScrollRect.GetComponent<CenterOnChild>();
		if ( item!= null)
		{
			item.OnDrag (eventData);
		}
		else
		{
			anotherScrollRect.OnEndDrag(eventData);
		}

		if (item != null)
		{
			item.OnEndDrag (eventData);
		}


		// Reached only by swipes that are not mostly vertical.
		anotherScrollRect.enabled = true;
		thisScrollRect.enabled = true;
    }
}
