/*
 * Gift row whose click hands its stored request to the controller's SendKey.
 */
using UnityEngine;

public class FB_AskedKeyRow_CS : FB_GiftRow_CS {
	
	public override void OnButtonClick() {
		FacebookController_CS.Instance.SendKey(_request);
	}
}
