using UnityEngine;
public class Runeston : MonoBehaviour
{
    Rigidbody2D rb;
    public int LevelCounter;
    public float maxMagnitude = 1.7f;
    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
    }
    private void FixedUpdate()
    {
        if(rb.velocity.magnitude > maxMagnitude)
        {
            // The excess is taken off along the direction of travel, leaving the speed at the cap.
            float change = rb.velocity.magnitude - maxMagnitude;
            rb.velocity -= rb.velocity.normalized * change;
        }
    }
}
