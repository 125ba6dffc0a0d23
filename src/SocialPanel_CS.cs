/*
 * Popup panel whose buttons open the platform's leaderboard and achievements screens through
 * Unity's Social API.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class SocialPanel_CS : PopupPanel_CS {

	[SerializeField]
	private Text _title;
	
	protected override void Awake()
	{
		base.Awake();
	}
	public void OnLeaderboardButtonClick()
	{
		Social.ShowLeaderboardUI();
	}

	public void OnAchievementsButtonClick()
	{
		Social.ShowAchievementsUI();
	}
}
