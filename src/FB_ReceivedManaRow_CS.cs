/*
 * Gift row whose click hands its stored request to the controller's RefillManaRequest.
 */
using UnityEngine;

public class FB_ReceivedManaRow_CS : FB_GiftRow_CS
{

	public override void OnButtonClick()
	{
		FacebookController_CS.Instance.RefillManaRequest(_request);
	}
}
