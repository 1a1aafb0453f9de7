/*
 * When a layer-6 object enters the trigger, the dragon camera takes priority, the bubble appears
 * 1.5 s later, and scene 1 loads 5 s after that.
 */
using Cinemachine;
using System.Collections;
using UnityEngine;

public class HardScriptTutorial : MonoBehaviour
{
    public CinemachineVirtualCamera dragon;
    public CinemachineVirtualCamera stone;
    public GameObject buble;
    public SceneLoader sceneLoader;
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.layer == 6)
        {
            dragon.Priority = 100;
            StartCoroutine("EndScene");
        }
    }
    IEnumerator EndScene()
    {
        // Realtime waits keep running even when timeScale is zero.
        yield return new WaitForSecondsRealtime(1.5f);
        buble.SetActive(true);
        yield return new WaitForSecondsRealtime(5f);
        sceneLoader.LoadScene(1);
    }
}
