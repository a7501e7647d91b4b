using UnityEngine;

/// <summary>
/// Rotates about the view axis by m_speed degrees each frame, so the turning speed depends on frame
/// rate.
/// </summary>
public class RotateEffect : MonoBehaviour
{
    [SerializeField]
    private float m_speed;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        transform.Rotate(Vector3.back * m_speed);
    }
}
