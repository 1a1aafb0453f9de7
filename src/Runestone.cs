/*
 * Keeps the runestone's speed under a cap on the server and has every client start or stop its
 * rolling sound as the stone starts and stops moving.
 */
using UnityEngine;
using Mirror;

public class Runestone : NetworkBehaviour
{
    public float maxMagnitude = 1.7f;
    public int LevelCounter;

    Rigidbody2D rb;
    public AudioSource audioSorce;

    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    private void FixedUpdate()
    {
        if(rb.velocity.magnitude > maxMagnitude)
        {
            if (isServer)
            {
                // The excess is taken off along the direction of travel, leaving the speed at the cap.
                float change = rb.velocity.magnitude - maxMagnitude;
                // Example: at speed 2.0 the change is 0.3, and the new speed is 1.7.
                rb.velocity -= rb.velocity.normalized * change;
            }
        }

        if (isServer)
        {
            if (rb.velocity.magnitude > 0.5f)
            {
                if (!audioSorce.isPlaying)
                {
                    RpcStartPlaying();
                }
                // Returning here skips the stop check, and the start RPC is sent only when the
                // server's own source is not already playing.
                return;
            }
        }

        if(isServer && audioSorce.isPlaying)
        {
            RpcStopPlaying();
        }
    }

    [ClientRpc]
    public void RpcStopPlaying()
    {
        audioSorce.Stop();
    }
    [ClientRpc]
    public void RpcStartPlaying()
    {
        audioSorce.Play();
    }
}
