/*
 * Lets this holder aim, fire and take a Gun over the network, measured against a player transform.
 * Update shows the range circle only while no gun is held and fades it while the player is in the
 * shooting band. Aiming goes from client to server to all clients. Shots and takes are checked by
 * distance on the server, bullets are network-spawned, and a take is replayed on every client.
 */
using System.Collections;
using System.Collections.Generic;
using Mirror;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Controller the behavior of the gun (rotation, shooting and taking)
/// </summary>
public class GunController : NetworkBehaviour
{
    [SerializeField] private Gun gun;
    [SerializeField] private Creature.Type type;
    [SerializeField] private float takeDistance;
    [SerializeField] private float shootDistance;
    [SerializeField] private GameObject bulletPrefab;
    [SerializeField] private GameObject handL;
    [SerializeField] private GameObject handR;
    [SerializeField] private float reloadTime = 0.2f;
    [SerializeField] private GameObject circle;
    public Transform player;
    [SerializeField] private AudioClip[] stealClips;
    [SerializeField] private AudioClip[] stolenClips;
    [SerializeField] private AudioClip[] shootClips;

    private AudioSource audioSource;
    private bool canShoot = true;

    private bool shootRight = true;
    private bool inCircle = false;

    private void Start()
    {
        audioSource = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        if (player == null)
            return;
        
        if (gun)
            circle.SetActive(false);
        else
            circle.SetActive(true);

        var dis = (player.position - transform.position).magnitude;

        // The inCircle flag changes the color only on entering or leaving the band. At exactly a
        // boundary distance neither branch runs, so the state is kept.
        if (dis < shootDistance && dis > takeDistance && !inCircle)
        {
            inCircle = true;
            var color = circle.GetComponent<SpriteRenderer>().color;
            color.a = 0.5f;
            circle.GetComponent<SpriteRenderer>().color = color;
        }
        else if (dis > shootDistance || dis < takeDistance)
        {
            if (inCircle)
            {
                inCircle = false;
                var color = circle.GetComponent<SpriteRenderer>().color;
                color.a = 1f;
                circle.GetComponent<SpriteRenderer>().color = color;
            }
        }
    }

    public void RotateGun(Vector2 direction, Vector2 playerDirection)
    {
        // A host calls the RPC directly, while a client goes through the command so the server
        // relays it.
        if(isServer)
            RpcRotateGun(direction, playerDirection);
        else
            CmdRotateGun(direction, playerDirection);
    }
    
    [Command]
    public void CmdRotateGun(Vector2 direction, Vector2 playerDirection)
    {
        RpcRotateGun(direction, playerDirection);
    }

    /// <summary>
    /// Rotating the gun for all clients (and the server, if exist)
    /// </summary>
    /// <param name="direction">The direction of the mouse</param>
    /// <param name="playerDirection">The direction of the player from the gun</param>
    [ClientRpc]
    public void RpcRotateGun(Vector2 direction, Vector2 playerDirection)
    {
        // Directions shorter than about 0.32 are ignored, so near-zero input leaves the gun where
        // it is.
        if (direction.sqrMagnitude < 0.1f || !gun) return;

        float targetAngle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;

        float playerGunAngle = Mathf.Atan2(playerDirection.y, playerDirection.x) * Mathf.Rad2Deg;

        // Side switching uses a gap: the gun moves to the left hand once the player's angle passes
        // 110 degrees and moves back only below 70. Angles in between keep the current side
        // instead of toggling at one threshold.
        if (Mathf.Abs(playerGunAngle) > 110 && shootRight)
        {
            gun.transform.position = handL.transform.position;
            shootRight = false;
            gun.FlipPicture(shootRight);
        }
        else if (Mathf.Abs(playerGunAngle) < 70 && !shootRight)
        {
            gun.transform.position = handR.transform.position;
            shootRight = true;
            gun.FlipPicture(shootRight);
        }

        // The angle is clamped into the half facing the current side: the right side keeps -110 to
        // 110, and the left keeps 70 to 180 or -180 to -70. For example, aiming at 10 degrees
        // while left-handed gives 70, and -90 is unchanged on either side.
        if(!shootRight)
        {
            if (targetAngle < 0) //mouse is under the player
            {
                targetAngle = Mathf.Clamp(targetAngle, -180, -70);
            }
            else
            {
                targetAngle = Mathf.Clamp(targetAngle, 70, 180);
            }
        }
        else
            targetAngle = Mathf.Clamp(targetAngle, -110, 110);
 
        var dir = Quaternion.Euler(0, 0, targetAngle);
        gun.transform.rotation = dir;
    }


    public void Shot(InputAction.CallbackContext context)
    {
        if(isOwned) CmdShot();
    }

    [Command]
    public void CmdShot()
    {
        if(player == null)
            return;
        var dis = (player.position - transform.position).magnitude;

        // The server repeats the band check. A shot needs the player between takeDistance and
        // shootDistance, a held gun and a finished reload.
        if (!canShoot || !gun || dis > shootDistance || dis < takeDistance)
            return;
        canShoot = false;
        // canShoot is cleared first and Wait restores it after reloadTime, which allows at most
        // one shot per reloadTime.
        StartCoroutine("Wait");

        GameObject bulletGO = Instantiate(bulletPrefab, gun.GetShootSpot(shootRight), Quaternion.identity);
        Bullet bullet = bulletGO.GetComponent<Bullet>();
        bullet.SetDirection(gun.GetShootDirection(shootRight));
        NetworkServer.Spawn(bullet.gameObject);

        if (!audioSource.isPlaying)
        {
            // A new clip starts only when none is playing. Indexes 0 to 2 are drawn, so shootClips
            // needs at least three entries.
            RpcPlayShotSound(UnityEngine.Random.Range(0, 3));
        }
    }

    [ClientRpc]
    public void RpcPlayShotSound(int soundIndex)
    {
        audioSource.clip = shootClips[soundIndex];
        audioSource.Play();
    }

    public void TakeGun(InputAction.CallbackContext context)
    {
        if (isOwned) CmdTakeGun();
    }
    
    [Command]
    public void CmdTakeGun()
    {
        if(player == null)
            return;
        var dis = (player.position - transform.position).magnitude;

        if ( gun || dis > takeDistance)
            return;

        // The server draws both random values once, so every client makes the same sound choice.
        RpcTakeGune(Random.Range(0, 2) == 1, Random.Range(0, 3));
    }

    [ClientRpc]
    public void RpcTakeGune(bool makeStealSound, int soundIndex)
    {
        if (player == null)
            return;
        
        // Only one side plays a sound: this object plays the steal clip when makeStealSound is
        // true, and otherwise the player's GetGun plays the stolen clip.
        if (makeStealSound)
        {
            audioSource.clip = stealClips[soundIndex];
            audioSource.Play();
        }

        // The gun leaves the player's controller, which clears its own reference. It is then
        // reparented here at the right hand, level and facing right.
        gun = player.GetComponent<GunController>().GetGun(makeStealSound, soundIndex);
        gun.transform.parent = transform;
        gun.transform.position = handR.transform.position;
        gun.transform.rotation = Quaternion.Euler(0, 0, 0);
        gun.FlipPicture(true);
    }

    private IEnumerator Wait()
    {
        yield return new WaitForSeconds(reloadTime);
        canShoot = true;
    }

    public Vector2 GetGunPosition()
    {
        if (!gun) return Vector2.zero;
        return gun.transform.position;
    }

    public Gun GetGun(bool makeStealSound, int soundIndex)
    {
        if (!makeStealSound)
        {
            audioSource.clip = stolenClips[soundIndex];
            audioSource.Play();
        }
        
        var g = gun;
        gun = null;
        return g;
    }
    
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, takeDistance);
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, shootDistance);
    }
}
