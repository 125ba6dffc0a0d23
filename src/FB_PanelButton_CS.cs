/*
 * Keeps the requests button's badge equal to the asked plus received gift count. The count is
 * recomputed from the controller's lists whenever a gift is sent or the request list is built.
 */
using UnityEngine;
using UnityEngine.UI;

public class FB_PanelButton_CS : MonoBehaviour {
	[SerializeField]
	private GameObject _indicator;
	private Text _indicatorText;
	
	private void Awake() {
		_indicatorText = _indicator.GetComponentInChildren<Text>();
		_indicator.SetActive(false);
	}

	private void Start() {
		FacebookController_CS.Instance.OnGiftSent += OnListUpdate;
		FacebookController_CS.Instance.OnRequestListCreation += OnListUpdate;
	}

	/// <summary>
	/// Hides the badge at zero or less and caps its number at 99, so 150 shows as 99.
	/// </summary>
	public void SetIndicator(int count) {
		if (count > 0) {
			if (count > 99) {
				count = 99;
			}

			_indicator.SetActive(true);
			_indicatorText.text = count.ToString();
		} else {
			_indicator.SetActive(false);
		}
	}

	private void OnListUpdate(string requestID) {
		OnListUpdate();
	}

	private void OnListUpdate() {
		SetIndicator(FacebookController_CS.Instance.askedGiftList.Count + FacebookController_CS.Instance.receivedGiftsByRequestID.Count);
	}

	private void OnDestroy() {
		FacebookController_CS.Instance.OnGiftSent -= OnListUpdate;
		FacebookController_CS.Instance.OnRequestListCreation -= OnListUpdate;
	}
}
