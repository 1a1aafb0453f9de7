/*
 * Turns this object about the z axis each frame to point at target, and does nothing while target
 * is unset.
 */
using UnityEngine;

public class Arrow : MonoBehaviour
{
    public Transform target;

    void Update()
    {
        if(!target) return;
        var dir = (Vector2)(target.position - transform.position);
        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
        Quaternion rotation = Quaternion.Euler(0, 0, angle);
        transform.rotation = rotation;
    }
}
