/*
 * Snaps a ScrollRect, which must be on the same GameObject, so that one child of its content sits
 * at the viewport's centre, tweening normalizedPosition with DOTween. OnDrag records where the
 * pointer went down, OnEndDrag turns the swipe into a one-step index change clamped to the
 * children, and CenterOnItem performs the tween. When the tween completes, m_moveIndex is resynced
 * to the target and a "center_object" event is dispatched.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.EventSystems;

public class CenterOnChild : MonoBehaviour, IEndDragHandler,IDragHandler {

    public delegate void OnCenterHandler(GameObject centerChild);
    public  event OnCenterHandler OnCenter;

    private const string TAG = "xyz debug Unity CenterOnChild ";

	private ScrollRect mScrollView;
	private Transform mContainer;
	private List<float> mChildrenPos;
	private float mTargetPos;
	private bool mCentering;
	private Vector2 mDirectionSwipe;
    private float mSwipeMagnitude;
    /// <summary>
    /// Index of the child currently targeted; swipes move it by one and each finished tween resets
    /// it.
    /// </summary>
    private int m_moveIndex = 0;

    [SerializeField]
    private RectTransform contentTransform;
    [SerializeField]
    private RectTransform viewPointTransform;
    private RectTransform mCenterTrans;

    public float centerSpeed = 9f;


    void Awake()
    {
        mChildrenPos = new List<float>();
        mScrollView = this.GetComponent<ScrollRect>();
        if (mScrollView == null)
        {
            LogUtils.e(TAG, "CenterOnChild: No ScrollRect");
            return;
        }

        mContainer = mScrollView.content;

    }
    public void OnValueChange()
    {

    }

    public void CenterOnItem(RectTransform target)
    {
        CenterOnItem(target, 0.5f);
    }

    public void CenterOnItem(RectTransform target,float duration)
    {
        if(target == null)
        {
            return;
        }
        Vector3 center = GetWorldPointInWidget(mScrollView.GetComponent<RectTransform>(), GetWidgetWorldPoint(target));
        Vector3 vp = GetWorldPointInWidget(mScrollView.GetComponent<RectTransform>(), GetWidgetWorldPoint(viewPointTransform));
        Vector3 dis = vp - center;
        dis.z = 0;

        // Turns the offset between the viewport and target centres into normalized units by
        // dividing by the scrollable range; e.g. content 1000 wide, viewport 200, target 160 right
        // of centre gives -160/800 = -0.2, so a current x of 0.3 becomes 0.5.
        var tp = new Vector2(dis.x / (contentTransform.rect.width - viewPointTransform.rect.width), dis.y / (contentTransform.rect.height - viewPointTransform.rect.height));
        tp = mScrollView.normalizedPosition - tp;
        // Clamping keeps the position in range, so items near either end stop short of the exact
        // centre.
        tp.x = Mathf.Clamp01(tp.x);
        tp.y = Mathf.Clamp01(tp.y);

        mCenterTrans = target;

        DOTween.To(() => mScrollView.normalizedPosition, x => mScrollView.normalizedPosition = x, tp, duration).OnComplete(()=> {
            // A target deactivated during the tween leaves the index and event untouched.
            if (!target.gameObject.activeSelf)
                return;

            // The index is matched by name, so the first child sharing the target's name wins.
            m_moveIndex = GetGameObjectIndex(target.gameObject);
            EventDispatcher.Instance.Dispatch<GameObject>("center_object", target.gameObject);
        });
    }

    void LateUpdate()
    {
        if(contentTransform != null)
        {
            Vector2 curV = contentTransform.anchoredPosition;
            curV.Set(contentTransform.anchoredPosition.x, 0);
        }
    }

    private Vector3 GetWidgetWorldPoint(RectTransform target)
    {
        // Shifts from the pivot to the rect's geometric centre; e.g. pivot (0,0) and size 100x50
        // give offset (50,25).
        var offset = new Vector3((0.5f - target.pivot.x) * target.rect.size.x, (0.5f - target.pivot.y) * target.rect.size.y, 0f);
        var localPos = target.localPosition + offset;
        return target.parent.TransformPoint(localPos);
    }

    private Vector3 GetWorldPointInWidget(RectTransform target, Vector3 worldPoint)
    {
        return target.InverseTransformPoint(worldPoint);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        Vector2 vectorDis = eventData.position - mDirectionSwipe;
       
        // A horizontal move of 20 pixels or less counts as no swipe and re-centres the current
        // item, which does nothing if none has been centred yet.
        if (Mathf.Abs(vectorDis.x) <= 20f)
        {
            LogUtils.d(TAG, "OnEndDragxxxxx--->" + vectorDis);
            CenterOnItem(mCenterTrans);
            return;
        }

        LogUtils.d(TAG, "OnEndDrag--->" + vectorDis);

        // The left dot product is positive only when x is negative; with the magnitude reset to
        // zero, a swipe of (-100,0) advances the index and the right-hand check then fails.
        float magnitude = Vector3.Dot(vectorDis.normalized, Vector3.left);
        if (magnitude >= mSwipeMagnitude)
        {
            mSwipeMagnitude = magnitude;
            ++m_moveIndex;
        }

        magnitude = Vector3.Dot(vectorDis.normalized, Vector3.right);
        if (magnitude > mSwipeMagnitude)
        {
            mSwipeMagnitude = magnitude;
            --m_moveIndex;
        }

        // Keeps the index between the first and last child.
        if (m_moveIndex <= 0)
        {
            m_moveIndex = 0;
        }

        if(m_moveIndex >= mContainer.childCount - 1)
        {
            m_moveIndex = mContainer.childCount - 1;
        }

        GameObject go = mContainer.GetChild(m_moveIndex).gameObject;

        mCenterTrans = go.GetComponent<RectTransform>();
        CenterOnItem(mCenterTrans);
    }

    private int GetGameObjectIndex(GameObject go)
    {
        int count = mContainer.childCount;
        for(int i = 0; i < count; i++)
        {
            if(mContainer.GetChild(i).gameObject.name == go.name)
            {
                return i;
            }
        }
        return -1;
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Runs on every drag frame, so each swipe's comparison in OnEndDrag starts from zero.
        mSwipeMagnitude = 0f;
        mDirectionSwipe = eventData.pressPosition;
       
    }
}
