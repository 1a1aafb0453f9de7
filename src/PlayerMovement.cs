/*
 * Sends the owning client's movement input to the server, which sanitizes it, drives the animator
 * and sets the rigidbody's velocity.
 */
using UnityEngine;
using Mirror;

public class PlayerMovement : NetworkBehaviour
{
    [SerializeField] private float speed = 10;

    private Rigidbody2D rb;
    private Animator animator;

    void Awake()
    {
        // Pobranie potrzebnych komponentów
        rb = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();
    }

    public void Move(Vector2 direction)
    {
        CmdMove(direction);
    }
    [Command]
    public void CmdMove(Vector2 direction)
    {
        // Ograniczenie wektora kierunku do długości 1
        if (float.IsNaN(direction.x) || float.IsNaN(direction.y) ||
            float.IsInfinity(direction.x) || float.IsInfinity(direction.y))
        {
            // Non-finite input becomes a stop instead of reaching the physics body.
            direction = Vector2.zero;
        }
        // Example: input (1, 1) has length about 1.41 and becomes about (0.71, 0.71), giving a
        // velocity near (7.1, 7.1) at speed 10.
        direction = Vector2.ClampMagnitude(direction, 1f);
        // Przekazanie parametrów do animatora
        animator.SetFloat("HorizontalVelocity", direction.x);
        animator.SetFloat("VerticalVelocity", direction.y);

        // Zmienienie velocity w rigidbody
        rb.velocity = new Vector2(direction.x * speed, direction.y * speed);
    }
}
