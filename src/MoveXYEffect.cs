/*
 * Bobs a UI element up and down around the anchored Y position it has at Awake, moving m_speed
 * units per second while started. SetPlayEffect(false), StopEffect and disabling the component all
 * snap it back to that recorded position.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class MoveXYEffect : MonoBehaviour
{
	[SerializeField] private float m_speed = 1;
	[SerializeField] private float m_end = 1;
	RectTransform mTrans;
	Vector2 mPos;
	private bool isReachTop;
	private bool isStop;
	private float m_originalYPos;

	void Awake()
	{
		mTrans = transform.GetComponent<RectTransform>();
		mPos = mTrans.anchoredPosition;
		isStop = true;
		m_originalYPos = mPos.y;

	}

	void Start ()
	{

	}

    /// <summary>
    /// Disabling stops the motion and restores the start position, so the element reappears at
    /// rest.
    /// </summary>
    private void OnDisable(){
        StopEffect();
    }

    void Update()
	{
		if (isStop)
			return;

		// It turns downward once Y reaches m_end above the start and upward once it drops below
		// m_end under it. Example: with start 0 and m_end 1 it oscillates between about -1 and 1.
		if ( mTrans.anchoredPosition.y >= m_end + m_originalYPos)
		{
			isReachTop = true;
		}

		if (mTrans.anchoredPosition.y < - m_end + m_originalYPos)
		{
			isReachTop = false;
		}

		if (isReachTop)
		{
			mTrans.anchoredPosition -= new Vector2(0, Time.deltaTime * m_speed);
		}
		else
		{
			mTrans.anchoredPosition += new Vector2(0, Time.deltaTime * m_speed);
		}

	}

	public void StopEffect()
	{
		mTrans.anchoredPosition = mPos;
		isStop = true;
	}

	public void StartEffect ()
	{
		isStop = false;
	}
    public void SetPlayEffect(bool isPlay){
        isStop = !isPlay;
        if (isStop)
        {
            mTrans.anchoredPosition = mPos;
        }
    }
}
