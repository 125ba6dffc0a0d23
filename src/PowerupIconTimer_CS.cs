/*
 * Drains a fill image from full to empty over the time given to SetTimer; for example, 10 seconds
 * leaves it half full after 5. Zero or less shows it full and stops the countdown.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerupIconTimer_CS : PowerupIcon_CS {

	[SerializeField]
	private Image _fillImage;

	private float _duration;
	private float _delta;

	public void SetTimer(float seconds)
	{
		if (seconds <= 0f)
		{
			_fillImage.fillAmount = 1f;
			enabled = false;
			return;
		}
		_delta = 0f;
		_duration = seconds;

		enabled = true;
	}

	private void Update () {
		_fillImage.fillAmount = (_duration - _delta) / _duration;
		_delta += Time.deltaTime;
		if (_fillImage.fillAmount <= 0f)
			enabled = false;
	}
}
