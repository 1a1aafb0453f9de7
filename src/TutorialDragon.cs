/*
 * Plays the tutorial's closing dragon cutscene and then moves everyone to the main game scene. A
 * runestone entering its trigger switches to the dragon camera, disables both players' inputs,
 * plays sound and dialog over 7.5 real-time seconds, then on the server starts the loading
 * transition and sends an RPC so other clients show the transition too.
 */
using System.Collections;
using UnityEngine;
using Mirror;
using Cinemachine;


public class TutorialDragon : NetworkBehaviour
{
    public GameObject dialog;
    public CinemachineVirtualCamera dragonCamera;
    public CinemachineVirtualCamera stoneCamera;
    public PlayerInputs controler1, controler2;
    public AudioSource audioSource;

    CustomNetworkManager manager;

    CustomNetworkManager Manager
    {
        get
        {
            if (manager != null)
            {
                return manager;
            }

            return manager = NetworkManager.singleton as CustomNetworkManager;
        }
    }

    public void LoadeNextScene()
    {
        if (isServer)
        {
            TransitionManager.Instance.MakeTransition(ManagerLoad);
            RcpStartTransition();
        }
    }

    [ClientRpc]
    public void RcpStartTransition()
    {

        if (!isServer)
        {
            // The host skips this because its own loading transition is already running.
            TransitionManager.Instance.MakeTransition();
        }
    }

    public void ManagerLoad()
    {
        Manager.ServerChangeScene("GameScene");
    }

    public void DragonScene()
    {
        // Cinemachine shows the live virtual camera with the highest priority, so 10 over 0 makes
        // the dragon camera active.
        dragonCamera.Priority = 10;
        stoneCamera.Priority = 0;
        
        StartCoroutine("Scene");
    }

    IEnumerator Scene()
    {
        controler1.playerInput.Disable();
        controler2.playerInput.Disable();
        yield return new WaitForSecondsRealtime(1.5f);
        audioSource.Play();
        dialog.SetActive(true);
        yield return new WaitForSecondsRealtime(6);

        LoadeNextScene();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        Debug.Log("Collision Enter " + collision.name);
        if (collision.CompareTag("Runestone"))
        {
            DragonScene();
        }
    }


}
