/*
 * Adapts the start menu layout to other screen shapes. On 18:9 screens, Awake shrinks the level
 * map and each section's title and content; other screens keep their layout. IphoneX holds a
 * second set of adjustments that makes room at the top of the screen by growing the top bar and
 * pushing panels and buttons down by the same height.
 */
using UnityEngine;

public class StartMenuResizeTo_18_9_CS : MonoBehaviour
{
	[SerializeField]
	private RectTransform _topBar;

	[SerializeField]
	private Transform _levels;
	
	[Header("Daily Rewards")]
	[SerializeField]
	private RectTransform _dailyRewardsTitle;
	
	[SerializeField]
	private RectTransform _dailyRewardsContent;
	
	[SerializeField]
	private RectTransform _dailyRewardsButton;
	
	[SerializeField]
	private RectTransform _dailyRewardsBluePanel;

	[Header("Chest Room")]
	[SerializeField]
	private RectTransform _chestRoomTitle;
	
	[SerializeField]
	private RectTransform _chestRoomContent;
	
	[SerializeField]
	private RectTransform _chestRoomButton;
	
	[SerializeField]
	private RectTransform _chestRoomBluePanel;

	[Header("Facebook requests")]
	[SerializeField]
	private RectTransform _facebookTitle;
	
	[SerializeField]
	private RectTransform _facebookContent;
	
	[SerializeField]
	private RectTransform _facebookButton;
	
	[SerializeField]
	private RectTransform _facebookBluePanel;
	
	[Header("BossRush")]
	[SerializeField]
	private RectTransform _bossRushTitle;
	
	[SerializeField]
	private RectTransform _bossRushContent;

	[SerializeField]
	private RectTransform _bossRushBluePanel;

	[Header("Endless")]
	[SerializeField]
	private RectTransform _endlessTitle;
	
	[SerializeField]
	private RectTransform _endlessContent;

	[SerializeField]
	private RectTransform _endlessBluePanel;
	
	[Header("Store")]
	[SerializeField]
	private RectTransform _storeTitle;
	
	[SerializeField]
	private RectTransform _storeContent;
	
	[SerializeField]
	private RectTransform _storeBluePanel;

	[Header("Home")]
	[SerializeField]
	private RectTransform _homePanel;
	
	[SerializeField]
	private RectTransform _homeContent;

	[Header("Leaderboard button")]
	[SerializeField]
	private RectTransform _leaderboardButton;

	/// <summary>
	/// Every section title shrinks by this one factor, while contents use their own factors between
	/// 0.85 and 0.95.
	/// </summary>
	private const float TITLE_SCALE_FACTOR = 0.8f;

	private void Awake()
	{
		// Each factor multiplies the scale set in the scene, so 0.85 turns a scale of 1 into 0.85
		// and a scale of 0.9 into 0.765.
		if (!GUI_Manager_CS.Instance.Is_18_9) return;
		
		_levels.localScale *= 0.85f;
		
		_dailyRewardsTitle.localScale *= TITLE_SCALE_FACTOR;
		_dailyRewardsContent.localScale *= 0.85f;

		_chestRoomTitle.localScale *= TITLE_SCALE_FACTOR;
		_chestRoomContent.localScale *= 0.9f;

		_homeContent.localScale *= 0.9f;

		_facebookTitle.localScale *= TITLE_SCALE_FACTOR;
		_facebookContent.localScale *= 0.95f;

		_bossRushTitle.localScale *= TITLE_SCALE_FACTOR;
		_bossRushContent.localScale *= 0.9f;

		_endlessTitle.localScale *= TITLE_SCALE_FACTOR;
		_endlessContent.localScale *= 0.9f;

		_storeTitle.localScale *= TITLE_SCALE_FACTOR;
		_storeContent.localScale *= 0.85f;
	}

	// Para iPhone X y XS
	private void IphoneX()
	{
		// The top bar gains IPHONEX_HEAD of height while keeping its width.
		_topBar.sizeDelta = new Vector2(_topBar.sizeDelta.x, _topBar.sizeDelta.y + GUI_Manager_CS.IPHONEX_HEAD);

		// Todos los Blue panels
		_homePanel.offsetMax -= Vector2.up * GUI_Manager_CS.IPHONEX_HEAD;
		// Lowering each panel's top edge by the same height keeps it from sliding under the taller
		// top bar.
		_storeBluePanel.offsetMax -= Vector2.up * GUI_Manager_CS.IPHONEX_HEAD;
		_bossRushBluePanel.offsetMax -= Vector2.up * GUI_Manager_CS.IPHONEX_HEAD;
		_endlessBluePanel.offsetMax -= Vector2.up * GUI_Manager_CS.IPHONEX_HEAD;
		_facebookBluePanel.offsetMax -= Vector2.up * GUI_Manager_CS.IPHONEX_HEAD;
		_chestRoomBluePanel.offsetMax -= Vector2.up * GUI_Manager_CS.IPHONEX_HEAD;
		_dailyRewardsBluePanel.offsetMax -= Vector2.up * GUI_Manager_CS.IPHONEX_HEAD;

		// Modificar el offset de los best score
		_bossRushContent.offsetMin = new Vector2(_bossRushContent.offsetMin.x, -20f);
		// With both the bottom and top offsets at -20, the content sits 20 units below its anchors
		// while keeping its anchored height.
		_bossRushContent.offsetMax = new Vector2(_bossRushContent.offsetMax.x, -20f);

		_endlessContent.offsetMin = new Vector2(_bossRushContent.offsetMin.x, -20f);
		_endlessContent.offsetMax = new Vector2(_bossRushContent.offsetMax.x, -20f);
		
		// Posicion de los botones de daily reward, facebook, chest room y leaderboard
		_dailyRewardsButton.anchoredPosition -= Vector2.up * GUI_Manager_CS.IPHONEX_HEAD;
		// Subtracting Vector2.up * IPHONEX_HEAD lowers each corner button by the header height, so
		// all four keep their distance below the enlarged top bar.
		_chestRoomButton.anchoredPosition -= Vector2.up * GUI_Manager_CS.IPHONEX_HEAD;
		_facebookButton.anchoredPosition -= Vector2.up * GUI_Manager_CS.IPHONEX_HEAD;
		_leaderboardButton.anchoredPosition -= Vector2.up * GUI_Manager_CS.IPHONEX_HEAD;
	}
}
