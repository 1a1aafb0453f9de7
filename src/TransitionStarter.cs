/*
 * Each instance, on Start, tells the transition overlay to play its closing animation.
 */
using UnityEngine;
using Mirror;

public class TransitionStarter : NetworkBehaviour
{
    void Start()
    {
        TransitionManager.Instance.FinishTransition();
    }

}
