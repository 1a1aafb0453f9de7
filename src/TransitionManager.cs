/*
 * Plays a full-screen scene transition that persists across scene loads. A start animation covers
 * the screen and, in the loading variant, runs the queued action after one real-time second; an
 * end animation, played on Awake and by FinishTransition, hides the overlay after two real-time
 * seconds.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using System.Collections;

public class TransitionManager : MonoBehaviour
{
    [SerializeField] private Animator animator;
    [SerializeField] private GameObject transition;
    public static TransitionManager Instance;

    private UnityEvent loadEvent;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(this);

        StartCoroutine("EndTransition");
        loadEvent = new UnityEvent();
    }

    public void MakeTransition(UnityAction function)
    {
        loadEvent.AddListener(function);
        StartCoroutine("StartTransitionLoad");
    }

    public void FinishTransition()
    {
        StartCoroutine("EndTransition");
    }
    public void MakeTransition()
    {
        StartCoroutine("StartTransition");
    }

    IEnumerator StartTransition()
    {
        transition.SetActive(true);
        animator.SetTrigger("start"); // Playing animation
        // Realtime waits keep running even while Time.timeScale is 0.
        yield return new WaitForSecondsRealtime(1); // Waiting for transition
    }

    IEnumerator StartTransitionLoad()
    {
        transition.SetActive(true);
        animator.SetTrigger("start"); // Playing animation
        yield return new WaitForSecondsRealtime(1); // Waiting for transition
        loadEvent.Invoke();
        // Clearing the listeners makes each queued action run once; actions queued by calls within
        // the same second all run on the first invoke.
        loadEvent.RemoveAllListeners();
    }

    IEnumerator EndTransition()
    {
        animator.SetTrigger("end");
        yield return new WaitForSecondsRealtime(2);
        transition.SetActive(false);
    }
}
