/// <summary>
/// Shows an achievement in the shared popup.
/// </summary>
public static class BBAchievementPopup
	{
	/// <summary>
	/// The achievement's description with one button that closes the popup.
	/// </summary>
	public static void popupWithAchievement(string gameID)
		{
		BBAchievement achievement = BBAchievementController.instance.achievementWithGameID (gameID);
		BBUIPopupPanel.sharedPopupPanel.setPopupContents (achievement.description);
		BBUIPopupPanel.sharedPopupPanel.buttonCount = 1;
		BBUIPopupPanel.sharedPopupPanel.setButtonLabel (0, BBConfigManager.instance.stringForKey ("achievement ok"));
		BBUIPopupPanel.sharedPopupPanel.setButtonAction (0, BBUIPopupPanel.sharedPopupPanel.unpop);
		BBUIPopupPanel.sharedPopupPanel.showPopup ();
		}
	}
