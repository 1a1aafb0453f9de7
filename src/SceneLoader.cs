/*
 * Wraps scene loads in an animated overlay: Awake plays the end animation and hides the overlay
 * after 2 s, while LoadScene shows it and loads after 1 s.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
    [SerializeField] Animator animator;
    [SerializeField] GameObject transition;
    int sceneId;

    void Awake()
    {
        StartCoroutine("EndTransition");
    }

    public void LoadScene(int sceneId)
    {
        // The coroutine takes no arguments, so the index travels through this field.
        this.sceneId = sceneId;
        StartCoroutine("StartTransition");
    }

    IEnumerator StartTransition()
    {
        transition.SetActive(true);
        animator.SetTrigger("start");
        // Realtime wait so the load still happens when timeScale is zero.
        yield return new WaitForSecondsRealtime(1f);

        SceneManager.LoadScene(sceneId);
        Time.timeScale = 1;
    }

    IEnumerator EndTransition()
    {
        animator.SetTrigger("end");
        yield return new WaitForSecondsRealtime(2f);
        transition.SetActive(false);
    }
}
