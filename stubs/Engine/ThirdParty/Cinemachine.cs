// Stands in for Cinemachine: the brain component on the main camera, which the app only binds to a
// timeline track or disables. It moves nothing.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineBrain : MonoBehaviour
    {
    }
}
