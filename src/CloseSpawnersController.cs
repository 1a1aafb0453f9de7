/*
 * On the server, picks the EnemySpawner objects whose centers sit in a rectangular ring around
 * this object and spawns enemies from them on a timer. Start gathers every spawner in the scene
 * once. Two coroutines then share _activeSpawners: one rebuilds it every
 * _updateCurrentSpawnersTimer seconds, and the other spawns one enemy every _spawnTimer seconds.
 * Enemies are parented under one holder object, whose children are what the cap, KillAllEnemies
 * and StopAllAIPathFollows act on.
 */
using System.Collections;
using System.Collections.Generic;
using Mirror;
using UnityEngine;

public class CloseSpawnersController : NetworkBehaviour
{
    [SerializeField] private int _maxEnemies = 64;
    [SerializeField] private float _minWidth = 7f;
    [SerializeField] private float _minHeight = 7f;
    [SerializeField] private float _maxWidth = 10f;
    [SerializeField] private float _maxHeight = 10f;
    [SerializeField] public float _spawnTimer = 3.3f;
    [SerializeField] private float _updateCurrentSpawnersTimer = 5f;
    
    private GameObject _parentObject;
    private List<EnemySpawner> _activeSpawners = new List<EnemySpawner>();
    public bool Pause = false;
    private EnemySpawner[] _spawners;

    private void Awake()
    {
        _parentObject = new GameObject("Enemies");
    }

    void Start()
    {
        // Only the server finds spawners and starts the coroutines, so on clients _spawners stays
        // null.
        if(!isServer) return;
        _spawners = FindObjectsOfType<EnemySpawner>();
        UpdateAllCloseSpawners();
        StartCoroutine(SpawnFromRandomSpawnerPeriodically());
        StartCoroutine(UpdateCurrentSpawnersPeriodically());
    }

    private IEnumerator UpdateCurrentSpawnersPeriodically()
    {
        yield return new WaitForSeconds(_updateCurrentSpawnersTimer);
        if (!Pause)
            UpdateAllCloseSpawners();
        StartCoroutine(UpdateCurrentSpawnersPeriodically());
    }

    private IEnumerator SpawnFromRandomSpawnerPeriodically()
    {
        // The checks come before the wait, so the first spawn can happen right after Start. An
        // empty active list or a full holder skips this tick, but the loop keeps going.
        if (!Pause 
            && _activeSpawners.Count > 0 
            && _parentObject.transform.childCount < _maxEnemies)SpawnOneEnemyFromRandomSpawner();
        
        yield return new WaitForSeconds(_spawnTimer);
        StartCoroutine(SpawnFromRandomSpawnerPeriodically());
    }

    private void UpdateAllCloseSpawners()
    {
        _activeSpawners.Clear();
        foreach (var spawner in _spawners)
        {
            // A spawner is active when its center lies inside the outer _maxWidth by _maxHeight
            // box around this object but outside the inner _min box. With defaults (half sizes 5
            // and 3.5), offset (1, 4) is active, (1, 2) lies in the inner box and is skipped, and
            // (4.2, 4.2) passes as a corner.
            Vector3 diff = transform.position - spawner.GetCenter();
            if (
                (Mathf.Abs(diff.x) < _maxWidth * 0.5f && IsInY(diff.y)) ||
                (Mathf.Abs(diff.y) < _maxHeight * 0.5f && IsInX(diff.x)))
            {
                _activeSpawners.Add(spawner);
            }
        }
    }

    private bool IsInX(float x)
    {
        return Mathf.Abs(x) > _minWidth * 0.5f && Mathf.Abs(x) < _maxWidth * 0.5f;
    }

    private bool IsInY(float y)
    {
        return Mathf.Abs(y) > _minHeight * 0.5f && Mathf.Abs(y) < _maxHeight * 0.5f;
    }
    
    private void SpawnOneEnemyFromRandomSpawner()
    {
        int randomSpawnerIndex = UnityEngine.Random.Range(0, _activeSpawners.Count);
        GameObject enemy = _activeSpawners[randomSpawnerIndex].Spawn();
        // Parenting under the holder is what makes this enemy count toward _maxEnemies.
        enemy.transform.SetParent(_parentObject.transform);
        
        NetworkServer.Spawn(enemy);
        enemy.GetComponent<AIController>().ChangeAnimator();
    }
    

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(transform.position, new Vector3(_maxWidth, _maxHeight, 0));
        Gizmos.color = Color.black;
        Gizmos.DrawWireCube(transform.position, new Vector3(_minWidth, _minHeight, 0));
    }

    public void KillAllEnemies()
    {
        foreach (Transform child in _parentObject.transform)
        {
            child.GetComponent<HealthSystem>().OnDmgTaken();
        }
    }

    public void StopAllAIPathFollows()
    {
        foreach (Transform child in _parentObject.transform)
        {
            child.GetComponent<Pathfinding.AIPath>().canMove = false;
        }
    }
}
