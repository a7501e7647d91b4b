/*
 * Button that, with Transition None, tweens its scale to 0.95 over 0.1 seconds on press and back
 * to 1 on release, using DOTween.
 */
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class ScaleButton : Button
{
    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);

        if (this.transition == Transition.None)
        {
            this.transform.DOScale(0.95f, 0.1f);
        }
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);

        if (this.transition == Transition.None)
        {
            this.transform.DOScale(1.0f, 0.1f);
        }
    }
}
