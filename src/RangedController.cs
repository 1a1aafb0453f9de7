/*
 * A ranged enemy run as a two-state machine: in Run it chases the nearest player until the
 * pathfinder reports that it has reached it, then it switches to Shoot and stops moving. In Shoot
 * it fires the Shoot animation trigger under a cooldown, and it goes back to Run once the target
 * is beyond StopShootingRadius while no shot is in progress. IsShooting gates both the firing and
 * the change of state.
 */
using System.Collections;
using Mirror;
using Pathfinding;
using UnityEngine;

public class RangedController : AIController
{
    public enum RangedStates : short { Run, Shoot }
    
    [SerializeField] private float StopShootingRadius = 5f;
    [SerializeField] private float ShootingCooldown = 1f;
    [SerializeField] private GameObject Bullet;
    [SerializeField] private Sprite bulletImage;
    
    private bool IsShooting;
    private RangedStates _currentState;
    public RangedStates CurrentState => _currentState;

    protected new void Awake()
    {
        base.Awake();
    }
    protected new void Start()
    {
        base.Start();
        UpdateTarget();
        SwitchToRunState();
    }

    protected new void Update()
    {
        base.Update();
        UpdateTarget();
        switch (_currentState)
        {
            case RangedStates.Run:
                DoRunState();
                break;
            case RangedStates.Shoot:
                DoShootState();
                break;
        }
    }

    private void DoRunState()
    {
        _aiDestinationSetter.target = _targetPlayerRef;
        if (_aiPath.reachedDestination)
        {
            SwitchToShootState();
            return;
        }
        
    }
    
    public void OnShootAnimationEnded() => IsShooting = false;
    private void DoShootState()
    {
        // With the default radius of 5, a target 6 units away sends the enemy back to Run, while a
        // target 4 units away keeps it shooting.
        if (!IsShooting && Vector2.Distance(_targetPlayerRef.position, transform.position) > StopShootingRadius)
        {
            SwitchToRunState();
            return;
        }
        
        // IsShooting is cleared by the cooldown coroutine or by OnShootAnimationEnded, whichever
        // comes first.
        if (!IsShooting)
        {
            IsShooting = true;
            _animator.SetTrigger("Shoot");
            StartCoroutine(DoShootCooldown());
        }
    }

    //States
    private void SwitchToRunState()
    {
        _currentState = RangedStates.Run;
        _animator.SetTrigger("Run");
        _aiDestinationSetter.target = _targetPlayerRef;
        _aiPath.canMove = true;
    }

    private void SwitchToShootState()
    {
        _currentState = RangedStates.Shoot;
        _aiPath.canMove = false;
    }

    private void Shoot()
    {
        if(!isServer) return;
        
        GameObject bullet = Instantiate(Bullet, transform.position, Quaternion.identity);
        // Only x and y are used, so a difference in z does not tilt the direction; normalizing
        // turns a target offset of (3, 4) into (0.6, 0.8).
        var des = new Vector2(_targetPlayerRef.position.x, _targetPlayerRef.transform.position.y) - 
                  new Vector2(transform.position.x, transform.position.y);
        bullet.GetComponent<Bullet>().SetDirection(des.normalized);
        // Spawning on the server sends the bullet to the clients.
        NetworkServer.Spawn(bullet, null);
    }

    protected void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(transform.position, StopShootingRadius);
    }

    private IEnumerator DoShootCooldown()
    {
        yield return new WaitForSeconds(ShootingCooldown);
        IsShooting = false;
    }
}
