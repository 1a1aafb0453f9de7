/*
 * Shows the player's child canvas when any collider enters this trigger and hides it when one
 * leaves.
 */
using UnityEngine;

public class UITesting : MonoBehaviour
{
	[SerializeField] GameObject player;
	Canvas playerCanvas;

	private void Awake()
	{
		playerCanvas = player.GetComponentInChildren<Canvas>();
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (playerCanvas != null)
			playerCanvas.enabled = true;
	}

	private void OnTriggerExit2D(Collider2D other)
	{
		if (playerCanvas != null)
			playerCanvas.enabled = false;
	}
}
