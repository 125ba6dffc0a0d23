/*
 * Base for an animated fill bar. SetFill eases the image's fill toward a target ratio in a
 * coroutine, raising OnFill at the start and OnFillComplete at the end. SetFillFast jumps straight
 * to the value and stops any running fill.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public abstract class FillBar_CS : MonoBehaviour
{
	public System.Action OnFillComplete;
	public System.Action OnFill;

	[SerializeField]
	protected Image _bar;

	protected bool _fillComplete = true;
	[SerializeField]
	private float _fillVelocity = 0.2f;

	public bool FillComplete
	{
		get
		{
			return _fillComplete;
		}
	}
	
	public virtual void SetFill(long value)
	{
		_fillComplete = false;
		float fillValue = (float)value / GameController_CS.Instance.MaxBossRushHPLong;

		StopCoroutine("FillBar");
		StartCoroutine("FillBar", fillValue);
	}

	public virtual void SetFillFast(int value)
	{
		StopAllCoroutines();

		_fillComplete = true;
		_bar.fillAmount = (float)value / GameController_CS.Instance.MaxBossRushHPLong;
	}

	public virtual void StopFill()
	{
		StopAllCoroutines();
	}

	private IEnumerator FillBar(float fillValue)
	{
		if (OnFill != null)
			OnFill();

		while (_bar.fillAmount != fillValue)
		{
			// Each step is deltaTime times _fillVelocity, so at the default 0.2 an empty-to-full
			// change takes five seconds.
			_bar.fillAmount = Mathf.MoveTowards(_bar.fillAmount, fillValue, Time.deltaTime / (1f / _fillVelocity));
			yield return null;
		}

		_fillComplete = true;
		if (OnFillComplete != null)
			OnFillComplete();
	}

	protected abstract long MaxValue { get; }
}
