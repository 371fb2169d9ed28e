/*
 * Drives achievement buttons and records against a small book whose character holds two keys.
 * Buttons are built by hand with a sprite, label and collider, and are stepped once, which already
 * scales the locked sprite. They are then refreshed and clicked to check the sprite, scale, label,
 * the popup and its click sound. The shared controller's sprite scale factor is changed for that
 * test and set back afterwards. Two further tests build BBAchievement records straight from
 * hashtables and check their key, their fields and which inventories count as gaining them.
 */
using System.Collections;
using UnityEngine;
using Xunit;

public class AchievementTests
{
	/// <summary>
	/// The keys record needs "key" at count 2, which the character's two keys meet; nobody holds
	/// "gold", so that record stays locked.
	/// </summary>
	const string book = "{'sections':{'1':[{'type':'text','value':'Hi'}]},'character':{'items':[{'gameID':'key','quantity':2}]},"
		+ "'achievements':[{'gameID':'keys','gameCenterID':7,'name':'Keeper: 2 keys','thumbnail':'keys.png','required':['key'],'count':2},"
		+ "{'gameID':'gold','name':'Gold: rich','required':['gold']}]}";

	static BBAchievementButton button(string id)
	{
		BBAchievementButton b = new GameObject("Button").AddComponent<BBAchievementButton>();
		b.gameObject.AddComponent<BoxCollider>();
		b.mySprite = new GameObject("Sprite").AddComponent<UISprite>();
		b.mySprite.spriteName = "locked";
		b.myLabel = new GameObject("Label").AddComponent<UILabel>();
		b.mySprite.transform.parent = b.myLabel.transform.parent = b.transform;
		b.achievementID = id;
		return b;
	}

	[Fact]
	public void buttonShowsAchievementsAndOpensPopup()
	{
		ReadingScene scene = World.open(book);
		PlayerPrefs.SetInt("BBSoundEffectsOn", 1);
		BBNotificationServer.instance.postNotification("BBSoundSettingsChanged");
		UISprite.atlas["locked"] = new Vector2(10, 10);
		UISprite.atlas["keys"] = new Vector2(40, 20);
		// The controller is shared by every test, so the finally block puts this factor of 2 back
		// to 1.
		BBAchievementController.instance.achievementSpriteScaleFactor = 2;
		try
		{
			var gained = button("keys"); var other = button("gold");
			UnityHost.step();
			// After one frame the locked 10 x 10 sprite is already scaled by the factor: 10 * 2 =
			// 20.
			Assert.Equal(20, gained.mySprite.transform.localScale.x);
			gained.updateDisplay();
			other.updateDisplay();
			Assert.Equal("keys", gained.mySprite.spriteName);
			// The gained record's thumbnail, less its .png, names the sprite; its 40 x 20 atlas
			// size times 2 gives 80 x 40, and z takes the factor itself.
			Assert.Equal(new Vector3(80, 40, 2), gained.mySprite.transform.localScale);
			Assert.False(gained.myLabel.gameObject.activeSelf);
			Assert.Equal("locked", other.mySprite.spriteName);
			// The label shows the name up to its colon: "Gold: rich" gives "Gold".
			Assert.Equal("Gold", other.myLabel.text);
			Assert.True(other.myLabel.gameObject.activeSelf);

			gained.SendMessage("OnClick");
			Assert.Equal("Keeper: 2 keys", scene.popup.contentsLabel.text);
			Assert.Equal(1, scene.popup.buttonCount);
			Assert.Equal("OK", scene.popup.buttonLabels[0].text);
			// Sound effects were switched on above, so the click plays the button sound.
			Assert.True(scene.sound.sources[0].isPlaying);
			Assert.Same(scene.sound.buttonClick, scene.sound.sources[0].clip);
			World.press(scene, 0);
			Assert.False(scene.popup.gameObject.activeSelf);

			gained.scaleSprite(3);
			// The collider follows the sprite: 40 x 20 times 3 gives 120 x 60, with z set to 3.
			Assert.Equal(new Vector3(120, 60, 3), gained.GetComponent<BoxCollider>().size);
		}
		finally
		{
			BBAchievementController.instance.achievementSpriteScaleFactor = 1;
		}
	}

	[Fact]
	public void unknownIDLeavesDisplayEmptyIDHidesIt()
	{
		World.open(book);
		BBAchievementButton b = button("nope");
		b.myLabel.text = "old";
		b.updateDisplay();
		// An ID with no record leaves the label and sprite as they were.
		Assert.Equal("old", b.myLabel.text);
		Assert.True(b.mySprite.gameObject.activeSelf);
		// An empty ID, unlike an unknown one, clears the label and hides the sprite.
		b.achievementID = "";
		b.updateDisplay();
		Assert.Equal("", b.myLabel.text);
		Assert.False(b.mySprite.gameObject.activeSelf);
	}

	[Fact]
	public void achievementFromItsRecord()
	{
		BBAchievement a = new BBAchievement(new Hashtable { { "gameCenterID", 4.0 }, { "type", "imageAchievement" }, { "image", "wall.png" },
			{ "thumbnail", "t.png" }, { "name", "Painter" }, { "gameID", "paint" }, { "count", 3.0 } });
		// Numbers arrive as doubles, as they would from JSON; the key is ACH plus the whole
		// gameCenterID, so 4.0 gives ACH4.
		Assert.Equal("ACH4", BBAchievement.idKeyWithAchievement(a));
		Assert.Equal("wall.png", a.imageRequired);
		Assert.Equal("Painter", a.shortName());
		Assert.Equal(3, a.count);
		// Holding the record's own gameID gains it even at quantity 1, below its count of 3.
		Assert.True(a.didGainAchievement(new Hashtable { { "paint", 1 } }));
	}

	[Fact]
	public void gainedByKeyOrGameIDOrRequiredCounts()
	{
		BBAchievement a = new BBAchievement(new Hashtable { { "gameCenterID", 7 }, { "gameID", "g" }, { "required", new ArrayList { "x", "y" } }, { "count", 2 } });
		// Holding the ACH7 key alone gains it.
		Assert.True(a.didGainAchievement(new Hashtable { { "ACH7", 1 } }));
		// Each required ID must be held at the count: x 2 and y 3 pass, while y at 1 fails.
		Assert.True(a.didGainAchievement(new Hashtable { { "x", 2 }, { "y", 3 } }));
		Assert.False(a.didGainAchievement(new Hashtable { { "x", 2 }, { "y", 1 } }));
		// With a required list present, holding the gameID g does not gain it here, unlike the
		// record above, which has no required list.
		Assert.False(a.didGainAchievement(new Hashtable { { "x", 2 }, { "g", 1 } }));
		a.gameIDsRequired.Clear();
		// Once the required list is emptied, x alone, without the gameID or the ACH key, still
		// gains nothing.
		Assert.False(a.didGainAchievement(new Hashtable { { "x", 2 } }));
	}
}
