/*
 * Spawns a random prefab from ObjectsToSpawn at a random point inside the rectangle spanned by two
 * corner transforms. It also reports that rectangle's center for CloseSpawnersController's range
 * check.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemySpawner : MonoBehaviour
{
    public List<GameObject> ObjectsToSpawn;
    public Transform UpperLeftCorner;
    public Transform DownRightCorner;
    
    public GameObject Spawn()
    {
        
        // x runs between the two corners' x values and y from the lower corner to the upper one,
        // while z is fixed at 0.
        float x = UnityEngine.Random.Range(UpperLeftCorner.position.x, DownRightCorner.position.x);
        float y = UnityEngine.Random.Range(DownRightCorner.position.y, UpperLeftCorner.position.y);
        
        Vector3 spawnPosition = new Vector3(x, y, 0);

        int randomSpawnableObjectIndex = UnityEngine.Random.Range(0, ObjectsToSpawn.Count);
        // The instance is only created locally; the caller puts it on the network.
        GameObject spawnedObject = Instantiate(ObjectsToSpawn[randomSpawnableObjectIndex], spawnPosition, Quaternion.identity);
        return spawnedObject;
    }

    private void OnDrawGizmos()
    {
        var center = GetCenter();
        var size = UpperLeftCorner.position - DownRightCorner.position;
        size.x = Mathf.Abs(size.x);
        size.y = Mathf.Abs(size.y);
        size.z = Mathf.Abs(size.z);
        Gizmos.DrawWireCube(center, size);
    }

    public Vector3 GetCenter()
    {
        return (UpperLeftCorner.position + DownRightCorner.position) * 0.5f;
    }
}
