/*
 * Holds a left and a right pair of start and end points. A shot's direction is the chosen side's
 * normalized start-to-end vector and its muzzle is that side's end point, and the sprite is
 * swapped to match the side.
 */
using UnityEngine;

/// <summary>
/// The model of the gun that is pined to the monster or to the player's hand
/// </summary>
public class Gun : MonoBehaviour
{

    [SerializeField] private Transform gunStartL;
    [SerializeField] private Transform gunEndL;
    [SerializeField] private Transform gunStartR;
    [SerializeField] private Transform gunEndR;
    [SerializeField] private SpriteRenderer image;
    [SerializeField] private Sprite spriteL;
    [SerializeField] private Sprite spriteR;

    public Vector2 GetShootDirection(bool right)
    {
        // Callers pass the same side here as to GetShootSpot and FlipPicture, as GunController
        // does with shootRight.
        if (right)
            return (gunEndR.position - gunStartR.position).normalized;
        else
            return (gunEndL.position - gunStartL.position).normalized;
    }

    public Vector2 GetShootSpot(bool right)
    {
        if (right)
            return gunEndR.position;
        else
            return gunEndL.position;
    }

    public void FlipPicture(bool right)
    {
        if(right)
            image.sprite = spriteR;
        else
            image.sprite = spriteL;
    }
}
