/*
 * While the left mouse button is held, casts a ray each frame from the main camera through the
 * cursor and draws a debug line to whatever collider it hits.
 */
using UnityEngine;

public class TestScreenToWorld : MonoBehaviour
{
    private Camera _currentCamera;
    private Transform _target;
    Ray ray2;
    RaycastHit hit2;
    // Use this for initialization
    void Awake()
    {
        _currentCamera = Camera.main;
        _target = transform;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButton(0))
        {
            ray2 = _currentCamera.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray2, out hit2))
                Debug.DrawLine(ray2.origin, hit2.point);
        }
    }

}
