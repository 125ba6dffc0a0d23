/*
 * Gift row whose click hands its stored request to the controller's SendMana.
 */
using UnityEngine;

public class FB_AskedManaRow_CS : FB_GiftRow_CS
{

	public override void OnButtonClick()
	{
		FacebookController_CS.Instance.SendMana(_request);
	}
}
