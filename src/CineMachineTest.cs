using Cinemachine;
using UnityEngine;

/// <summary>
/// Holds a virtual camera reference set in the Inspector; Start and Update do nothing.
/// </summary>
public class CineMachineTest : MonoBehaviour
{
    [SerializeField] private CinemachineVirtualCamera cinemachine;
    private GameObject placeToGo;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
