/*
 * Component tagging an object as one of two enemy kinds.
 */
using UnityEngine;

public class EnemyType : MonoBehaviour
{
    public Type _Type;
    public enum Type
    {
        Blue,
        Orange
    }
}
