/*
 * Sets placeholder bubble text, then every frame moves the image container onto the offset
 * object's position.
 */
using TMPro;
using UnityEngine;

public class BubbleTextUI : MonoBehaviour
{
	[SerializeField] TextMeshProUGUI bubbleText;
	[SerializeField] GameObject imageContainer;
	[SerializeField] GameObject offset;

	void Start()
	{
		bubbleText.text = "Testing!";
	}

	void Update()
	{
		imageContainer.transform.position = offset.transform.position;
	}
}
