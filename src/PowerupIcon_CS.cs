using DG.Tweening;
using UnityEngine;

/// <summary>
/// Starts hidden and becomes visible when first moved into a slot.
/// </summary>
public class PowerupIcon_CS : MonoBehaviour
{
	// Number of seconds
	private const float ANIMATION_DURATION = 0.8f;

	private RectTransform _rectTransform;

	private void Awake()
	{
		_rectTransform = GetComponent<RectTransform>();
		gameObject.SetActive(false);
	}

	public void MoveToPosition(float position)
	{
		gameObject.SetActive(true);

		// X is tweened to the anchor while Y tweens to the given slot, both over 0.8 s.
		_rectTransform.DOAnchorPosX(0f, ANIMATION_DURATION).SetEase(Ease.OutQuart); //Move it to the right to never be overlayed.
		//Vertical movement to the correct position
		_rectTransform.DOAnchorPosY(position, ANIMATION_DURATION);
	}
}
