/*
 * Shows one achievement as an NGUI sprite plus label. updateDisplay looks the ID up through
 * BBAchievementController and labels it with the short name. Once the achievement is gained, it
 * swaps in the thumbnail sprite and may hide the label, while a click opens the achievement popup.
 */
using UnityEngine;
using System;

public class BBAchievementButton : MonoBehaviour {

    public UISprite mySprite;
    public UILabel myLabel;

		public string achievementID = string.Empty;
		public bool turnOffTextWhenAchieved = true;

    // Use this for initialization
    void Start ()
    {
    mySprite.MakePixelPerfect();
    mySprite.gameObject.transform.localScale = mySprite.gameObject.transform.localScale * BBAchievementController.instance.achievementSpriteScaleFactor;
    }

    void OnDrawGizmos()
    {
    }

    public void updateDisplay()
        {
        // An empty ID hides the sprite and blanks the label; an ID the controller can't find only
        // logs and leaves the display as it was.
        if (achievementID.Length < 1)
        {
        mySprite.gameObject.SetActive(false);
        if (myLabel!=null) myLabel.text = string.Empty;
        return;
        }

        var ach = BBAchievementController.instance.achievementWithGameID(achievementID);
		if(ach == null)
		{
			Debug.Log("CANNOT FIND ACHIEVEMENT: " + achievementID);
			return;
		}
        if (myLabel!=null) myLabel.text = ach.shortName();

        // A not-yet-gained achievement only gets its label set; the sprite's active state is left
        // untouched.
        if (BBAchievementController.instance.hasGainedAchievement(achievementID))
        {
        mySprite.gameObject.SetActive(true);
        ach.dump();
        // Sprite names drop the .png extension, so thumbnail "badge.png" selects sprite "badge".
        mySprite.spriteName = ach.wallImage.Replace(".png", string.Empty);
        mySprite.MakePixelPerfect();
        mySprite.gameObject.transform.localScale = mySprite.gameObject.transform.localScale * BBAchievementController.instance.achievementSpriteScaleFactor;
        if ((turnOffTextWhenAchieved) && (myLabel!=null)) myLabel.gameObject.SetActive(false);
        }
    }

    public virtual void OnClick()
        {
        // BBSoundFX registers for the BBPlayBoxCheck name and plays its buttonClick clip in the
        // method of that name.
        BBAchievementPopup.popupWithAchievement(achievementID);
        // sound
        BBNotificationServer.instance.postNotification("BBPlayBoxCheck");
        }

		// when we import NGUI-- the new nguiv3 probs nerfs image size when you unpack the sprite
		// this restores us
		public void scaleSprite(float scaleFactor)
			{
			mySprite.MakePixelPerfect();
			mySprite.gameObject.transform.localScale = mySprite.gameObject.transform.localScale * scaleFactor;
			var tbox = this.gameObject.GetComponent<BoxCollider>();
			if (tbox == null)
				return;
			// The collider takes the sprite's scaled size; objects without a BoxCollider just keep
			// the rescale.
			tbox.size = mySprite.gameObject.transform.localScale;
			}
}
