/*
 * Gift row whose click hands its stored request to the controller's OpenChestWithKey.
 */
using UnityEngine;

public class FB_ReceivedKeyRow_CS : FB_GiftRow_CS
{
	public override void OnButtonClick()
	{
		FacebookController_CS.Instance.OpenChestWithKey(_request);
	}
}
