/*
 * Switches between three Cinemachine cameras by priority, where the highest priority is live, and
 * plays short dragon scenes that lock both players' input, play a clip and show the dialogs.
 * Dragon1Scene runs Scene2 and Dragon2Scene runs Scene1.
 */
using System.Collections;
using Cinemachine;
using UnityEngine;

public class CameraControler : MonoBehaviour
{
    public CinemachineVirtualCamera dragon1;
    public CinemachineVirtualCamera dragon2;
    public CinemachineVirtualCamera stone;
    public GameObject dialogs;

    public PlayerInputs controler1;
    public PlayerInputs controler2;

    public AudioClip dragonClip1;
    public AudioClip dragonClip2;

    public AudioSource audioSource;
    public void Dragon1Scene(int i)
    {
        dragon1.Priority = 10;
        dragon2.Priority = 0;
        stone.Priority = 0;
        // The coroutine is started by name, so renaming it breaks this call without a compile
        // error.
        StartCoroutine("Scene2");
    }
    public void Dragon2Scene(int i)
    {
        dragon1.Priority = 0;
        dragon2.Priority = 10;
        stone.Priority = 0;
        StartCoroutine("Scene1");
    }
    public void StoneScene()
    {
        dragon1.Priority = 0;
        dragon2.Priority = 0;
        stone.Priority = 10;
    }

    
    private IEnumerator Scene1()
    {
        controler1.playerInput.Disable();
        controler2.playerInput.Disable();

        // Realtime waits keep counting even when Time.timeScale is zero.
        yield return new WaitForSecondsRealtime(1.5f);

            audioSource.clip = dragonClip1;
            audioSource.Play();

            dialogs.SetActive(true);

        yield return new WaitForSecondsRealtime(5);

        controler1.playerInput.Enable();
        controler2.playerInput.Enable();

        dialogs.SetActive(false);

        StoneScene();


    }

    private IEnumerator Scene2()
    {
        controler1.playerInput.Disable();
        controler2.playerInput.Disable();

        yield return new WaitForSecondsRealtime(1.5f);
        
        audioSource.clip = dragonClip2;
        audioSource.Play();

        // Unlike Scene1, this leaves input disabled and the dialogs shown, and the dragon camera
        // stays live.
        dialogs.SetActive(true);
    }
    
}
