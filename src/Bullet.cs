/*
 * A projectile driven by the server: the server moves it along a set direction, counts down its
 * lifetime and destroys it when it hits a wall or makes a valid hit. Its type decides what it can
 * damage: enemies only of the same colour, and players only when type is Player.
 */
using Mirror;
using UnityEngine;

public class Bullet : NetworkBehaviour
{
    [SerializeField] private float speed = 1f;
    [SerializeField] private float durability = 4f;
    public Creature.Type type = Creature.Type.Blue;

    private Rigidbody2D rb;
    private Vector2 direction;
    /// <summary>
    /// This is cleared on the first hit so that a second trigger in the same step cannot deal
    /// damage twice.
    /// </summary>
    private bool canDoDmg = true;

    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    void FixedUpdate()
    {
        if (isServer)
        {
            rb.velocity = direction * speed * Time.fixedDeltaTime;
            
            // Lifetime in seconds: the default of 4 lasts about 200 physics steps at a step of
            // 0.02.
            durability -= Time.fixedDeltaTime;
            if (durability <= 0)
            {
                NetworkServer.Destroy(gameObject);
            }
        }
        
    }

    public void SetDirection(Vector2 direction)
    {
        this.direction = direction;
    }

    public void DestroyBullet()
    {
        canDoDmg = false;
        if (isServer)
        {
            NetworkServer.Destroy(gameObject);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (!canDoDmg || !isServer) return;

        // A layer 3 wall ends the bullet before it can hit anything else.
        if (collision.gameObject.layer == 3)
        {
            DestroyBullet();
            return;
        }

        if (collision.gameObject.tag == "DamageAbleEnemy")
        {
            // When the colours differ, the bullet stays alive and passes through.
            if (type != collision.transform.parent.GetComponent<AIController>().Type)
            {
                return;
            }
            
            canDoDmg = false;

            collision.transform.parent.GetComponent<HealthSystem>().OnDmgTaken();
            NetworkServer.Destroy(gameObject);
        }
        
        else if (collision.gameObject.tag == "DamageAblePlayer" && type == Creature.Type.Player)
        {
            canDoDmg = false;
            
            // The player hurtbox sits two levels below the object that holds HealthSystem.
            collision.transform.parent.parent.GetComponent<HealthSystem>().OnDmgTaken();
            NetworkServer.Destroy(gameObject);
        }
        
        else if (collision.gameObject.tag == "TutorialEnemy")
        {
            if (type != collision.transform.parent.GetComponent<TutorialEnemy>().Type)
            {
                return;
            }
            
            canDoDmg = false;

            collision.transform.parent.GetComponent<HealthSystem>().OnDmgTaken();
            NetworkServer.Destroy(gameObject);
        }
    }
}
