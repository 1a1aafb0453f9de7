// Stand-in for Cinemachine: a virtual camera with a priority; the highest one is the live view.
// Not its code.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineVirtualCamera : MonoBehaviour { public int Priority = 10; }
}
