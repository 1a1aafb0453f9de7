/*
 * Exposes a public method that destroys the GameObject carrying this component.
 */
using UnityEngine;

public class DestroyDialogue : MonoBehaviour
{
    public void Destroy()
    {
        Destroy(gameObject);
    }
}
