/*
 * Base behaviour for networked enemies: it finds the two tagged players, picks the nearer one as
 * target, faces its sprite toward it and sets the animator to the Blue or Orange controller. Awake
 * caches the components and Start needs both players to exist, so subclasses must call these base
 * methods before they use the cached fields. The target and the animator type are chosen where the
 * code runs and sent to clients through ClientRpc calls.
 */
using Mirror;
using Pathfinding;
using UnityEngine;

/// <summary>
/// Only the enum is used: ChangeAnimator picks Blue or Orange, and Player marks bullets that
/// hurt the players.
/// </summary>
public class Creature
{
    public enum Type { Player, Blue, Orange }
}

public class AIController : NetworkBehaviour
{
    [SerializeField] private RuntimeAnimatorController _blueAnimator;
    [SerializeField] private RuntimeAnimatorController _orangeAnimator;
    /// <summary>
    /// This is serialized but public; when it is false, ChangeAnimator keeps the Type that is
    /// already set.
    /// </summary>
    [SerializeField] public bool RandomizeOnStart = true;

    public Creature.Type Type;
    protected AIPath _aiPath;
    protected AIDestinationSetter _aiDestinationSetter;
    protected Transform _player1Ref;
    protected Transform _player2Ref;
    protected Transform _targetPlayerRef;
    protected Animator _animator;
    protected SpriteRenderer _spriteRenderer;

    protected void Awake()
    {
        _aiPath = GetComponent<AIPath>();
        _aiDestinationSetter = GetComponent<AIDestinationSetter>();
        _animator = GetComponent<Animator>();
        _spriteRenderer = GetComponent<SpriteRenderer>();
    }

    protected void Start()
    {
        // Start throws if no object carries either tag when it runs.
        _player1Ref = GameObject.FindGameObjectWithTag("Player1").transform;
        _player2Ref = GameObject.FindGameObjectWithTag("Player2").transform;
        _targetPlayerRef = GetClosestPlayer();
    }

    protected void Update()
    {
        if (_targetPlayerRef)
        {
            _spriteRenderer.flipX = TargetIsOnRight();
        }
    }

    public void ChangeAnimator()
    {
        Creature.Type finalType = Type;
        if (RandomizeOnStart)
        {
            Debug.Log("Change type");
            // Random value above 0.5 gives Blue, otherwise Orange; Player is never
            // chosen.
            finalType = Random.Range(0f, 1f) > 0.5f ? Creature.Type.Blue : Creature.Type.Orange;
        }

        RcpChangeAnimator(finalType);
    }

    [ClientRpc]
    public void RcpChangeAnimator(Creature.Type type)
    {
        Type = type;
        // Any type other than Blue, including Player, gets the orange controller.
        if (Type == Creature.Type.Blue)
        {
            _animator.runtimeAnimatorController = _blueAnimator;
        }
        else
        {
            _animator.runtimeAnimatorController = _orangeAnimator;
        }
    }

    private bool TargetIsOnRight()
    {
        return _targetPlayerRef.position.x < transform.position.x;
    }

    protected void UpdateTarget()
    {
        // Only the server picks the target; clients receive the chosen Transform through
        // RpcUpdateTarget.
        if (isServer)
            RpcUpdateTarget(GetClosestPlayer());
    }

    [ClientRpc]
    public void RpcUpdateTarget(Transform player)
    {
        _targetPlayerRef = player;
    }

    protected Transform GetClosestPlayer()
    {
        float distanceWithPlayer1 = Vector2.Distance(_player1Ref.position, transform.position);
        float distanceWithPlayer2 = Vector2.Distance(_player2Ref.position, transform.position);

        // A tie goes to player 2: if both distances are 3, the strict comparison fails and
        // _player2Ref is returned.
        if (distanceWithPlayer1 < distanceWithPlayer2)
        {
            return _player1Ref;
        }

        return _player2Ref;
    }
}
