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
            // Speed over the cap scales the loss, e.g. at 2.7 the excess 1 zeroes velocity
            // entirely; excess at or above 1 stops or reverses it.
            float i = rb.velocity.magnitude - maxMagnitude;
            rb.velocity -= rb.velocity * i;
        }
    }
}
