/*
 * Holds a creature type value for a tutorial enemy object.
 */
using UnityEngine;
using Mirror;

public class TutorialEnemy : MonoBehaviour
{
    public Creature.Type Type;
}
