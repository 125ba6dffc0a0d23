/*
 * Shows a greeting sprite by index with a scale pulse, a fade-in and a voice clip matching the
 * current hero's gender, then hides it after two seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

[RequireComponent (typeof(CanvasGroup))]
public class GreatingsMessage_CS : MonoBehaviour
{
	private const float MESSAGE_DURATION = 2f;

	public Sprite[] messageSprites;
	public AudioClip[] femaleSoundEffects;
	public AudioClip[] maleSoundEffects;

	private CanvasGroup _canvasGroup;
	private Image _image;

	private void Awake()
	{
		_image = GetComponentInChildren<Image>();
		_canvasGroup = GetComponent<CanvasGroup>();
		_canvasGroup.alpha = 0f;
	}

	public void ShowMessage(int i)
	{
		// Only messageSprites bounds the index, so the two sound arrays must be at least as long.
		if (i < 0 || i >= messageSprites.Length)
			return;
		
		_image.sprite = messageSprites[i];
		_image.transform.DOScale(Vector3.one * 1.4f,0.15f).SetLoops(2,LoopType.Yoyo).OnComplete(delegate
			{
				_image.transform.DOScale(Vector3.one * 1.2f,0.2f).SetLoops(2,LoopType.Yoyo);
			});
		_canvasGroup.DOFade(1, 0.2f);

		if (GameController_CS.Instance.heroManager.CurrentHero.female)
		{
			SFXManagerFatine_CS.instance.PlayASFX(femaleSoundEffects[i]);
		}
		else
		{
			SFXManagerFatine_CS.instance.PlayASFX(maleSoundEffects[i]);
		}

		// Restarting the timer keeps a new message up for the full two seconds.
		if (IsInvoking("HideMessage"))
			CancelInvoke("HideMessage");
		
		Invoke("HideMessage", MESSAGE_DURATION);
	}

	public void HideMessage()
	{	
		_canvasGroup.DOFade(0, 0.2f);
		// Kills the pulse tweens so they cannot resize the image after the reset.
		_image.transform.DOKill();
		_image.transform.localScale = Vector3.one;
	}

}
