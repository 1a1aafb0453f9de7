/*
 * An enemy that walks toward the nearest player and, once it is within one unit, stops and deals
 * damage on the server at most once per MeleeCooldown seconds.
 */
using System.Collections;
using Pathfinding;
using UnityEngine;

public class MeleeController : AIController
{
    [SerializeField] private float MeleeCooldown = 1f;
    private bool CanDoDamage = true;

    protected new void Awake()
    {
        base.Awake();
    }
    protected new void Start()
    {
        base.Start();
        UpdateTarget();
        _aiPath.canMove = true;
    }

    protected new void Update()
    {
        base.Update();
        // The target is chosen again every frame, so the enemy turns to whichever player is now
        // nearer.
        UpdateTarget();
        _aiDestinationSetter.target = _targetPlayerRef;
        if ((_targetPlayerRef.position - transform.position).magnitude < 1f)
        {
            _aiPath.canMove = false;
            TryToMakeDmg();
        }
        else
        {
            _aiPath.canMove = true;
        }
    }

    private IEnumerator StartMeleeCooldown()
    {
        yield return new WaitForSeconds(MeleeCooldown);
        CanDoDamage = true;
    }

    private void TryToMakeDmg()
    {
        if(!isServer) return;
        if (CanDoDamage)
        {
            // The flag is cleared before the damage and set again by the coroutine after the
            // cooldown, so 60 frames in range with a 1 second cooldown deal one hit.
            CanDoDamage = false;
            _targetPlayerRef.GetComponent<HealthSystem>().OnDmgTaken();
            StartCoroutine(StartMeleeCooldown());
        }
    }
}
