/*
 * Tests for the save system. Each test seeds a slot through SaveManager, and some then save it or
 * overwrite the stored PlayerPrefs strings. The state is then read back either directly or after a
 * new run started by Scenes.Restart, checking checkpoints, bones, bulbs and skins. The scene tests
 * run small scenes through Player, where trigger pickups, the reset button and the counter texts
 * change or show the slot, and the assertions read both the slot and the displayed text.
 */
using UnityEngine;
using Xunit;

// Save slots and collectibles.
public class SaveTests : GameTest
{
	/// <summary>
	/// Fixed frame step of one thirtieth of a second, so 30 frames make one simulated second.
	/// </summary>
	const float dt = 1f / 30f;

	[Fact]
	public void ASavedSlotComesBackInANewRunMergedWithItsBackupWithoutDuplicates()
	{
		// First state: checkpoint 102, bone 111 and 3 bulbs, saved and then copied into the backup
		// key, so the backup holds this older state.
		SaveManager.AddCheckpoint(102);
		SaveManager.AddBone(111);
		SaveManager.GetPayments().bulbs = 3;
		SaveManager.Save(true);
		PlayerPrefs.SetString(SaveManager.BACKUP_PLAYER_DATA, PlayerPrefs.GetString(SaveManager.LOCAL_PLAYER_DATA));
		// Checkpoint 201 is added twice and bulbs drop to 1, then saved to the local key only, so
		// the local and backup strings now differ.
		SaveManager.AddCheckpoint(201);
		SaveManager.AddCheckpoint(201);
		SaveManager.GetPayments().bulbs = 1;
		SaveManager.Save(true);

		// After a new run the slot is the union of both saves: the starting checkpoint 101, then
		// 102 and a single 201. The bulb count expected is the backup's 3, not the later 1.
		Scenes.Restart(dataPath);
		Assert.Equal(new[] { 101, 102, 201 }, SaveManager.GetCurrentSlot().checkpoints);
		Assert.Equal(new[] { 111 }, SaveManager.GetCurrentSlot().bones);
		Assert.Equal(3, SaveManager.GetPayments().bulbs);
		// Skin 1 is the only skin held without any purchase.
		Assert.Equal(new[] { 1 }, SaveManager.GetPayments().skins);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void BulbTotalCountsBoughtPacksAndFoundLessHintsNeverBelowZero()
	{
		Assert.Equal(0, SaveManager.GetTotalBones());
		Assert.Equal(0, SaveManager.GetTotalBulbs());
		// Worked total: 2 bought, plus the mega pack, plus 1 found bulb, minus a hint costing 5,
		// must give 8, so the pack is expected to add 10 bulbs. It also unlocks skins 2 and 3
		// beside the default 1.
		SaveManager.GetPayments().bulbs = 2;
		SaveManager.AddMegaPack(1);
		SaveManager.AddBulb(121);
		SaveManager.AddHint(131, 5);
		Assert.Equal(8, SaveManager.GetTotalBulbs());
		Assert.Equal(new[] { 1, 2, 3 }, SaveManager.GetPayments().skins);
		// Whether this second cost for hint 131 replaces or adds to the first, the sum is negative
		// (−7 or −12), and the total is expected to clamp at 0.
		SaveManager.AddHint(131, 20);
		Assert.Equal(0, SaveManager.GetTotalBulbs());
	}

	[Fact]
	public void UnreadableSaveDataStartsANewGameAndTheDemoIsNotUnlockedByLoading()
	{
		// Both stored strings are unreadable: plain text locally and a three-byte Base64 payload
		// as the backup, so no save can be parsed from either.
		PlayerPrefs.SetString(SaveManager.LOCAL_PLAYER_DATA, "not a save");
		PlayerPrefs.SetString(SaveManager.BACKUP_PLAYER_DATA, System.Convert.ToBase64String(new byte[] { 1, 2, 3 }));
		// The slot is then a new game: only the starting checkpoint and a null bones list.
		Assert.Equal(new[] { 101 }, SaveManager.GetCurrentSlot().checkpoints);
		Assert.Null(SaveManager.GetCurrentSlot().bones);
		// The purchase record's demo flag stays false even though SaveManager.unlockedDemo reads
		// true and the demo version key is written.
		Assert.False(SaveManager.GetPayments().unlockedDemo);
		Assert.True(SaveManager.unlockedDemo);
		Assert.True(PlayerPrefs.HasKey(SaveManager.LOCAL_DEMO_VERSION));
	}

	[Fact]
	public void TheResetButtonClearsTheSlotKeepsPurchasesAndRestartsFromSceneZero()
	{
		SaveManager.AddCheckpoint(102);
		SaveManager.GetPayments().bulbs = 4;
		// boots counts loads of the "init" scene; the reset is expected to load it exactly once.
		int boots = 0;
		Player.RegisterScene("init", () => boots++);
		Player.RegisterScene("settings", () =>
		{
			Scenes.TouchLevel();
			Scenes.HudButton<ButtonResetSave>(Vector3.zero);
		});
		Player.Start("settings");
		// Taps the reset button through the HUD camera at the origin, where HudButton placed it on
		// layer 8, then gives the scene change 40 frames.
		Scenes.Tap(CameraManager.GetCamera(CameraManager.CameraType.hud), Vector3.zero, dt);
		Player.Frames(40, dt);
		Assert.Equal(1, boots);
		// In a new run the slot is back to the starting checkpoint while the 4 bought bulbs
		// survive.
		Scenes.Restart(dataPath);
		Assert.Equal(new[] { 101 }, SaveManager.GetCurrentSlot().checkpoints);
		Assert.Equal(4, SaveManager.GetPayments().bulbs);
	}

	/// <summary>
	/// Makes a trigger sphere at (x, 0, 0) named by type and x, e.g. "BoneTrigger0", the names the
	/// GameObject.Find checks look for.
	/// </summary>
	static T Pickup<T>(float x) where T : Component
	{
		GameObject go = Make(typeof(T).Name + x, new Vector3(x, 0f, 0f));
		go.AddComponent<SphereCollider>().isTrigger = true;
		return go.AddComponent<T>();
	}

	[Fact]
	public void TheHeroPicksUpABoneAndABulbOnceAndTheLevelCounterShowsThem()
	{
		GameObject walker = null;
		tk2dTextMesh text = null;
		Player.RegisterScene("lvl1", () =>
		{
			Scenes.Cameras();
			walker = Scenes.Walker(new Vector3(-5f, 0f, 0f));
			Pickup<BoneTrigger>(0f).UID = 111;
			Pickup<BulbTrigger>(5f).UID = 121;
			GameObject counter = Make("counter", Vector3.zero);
			// The counter is built inactive and switched on only after the pickups, so the text
			// checked is the one produced on activation.
			counter.SetActive(false);
			CollectedBonesLevelText bones = counter.AddComponent<CollectedBonesLevelText>();
			bones.levelUID = 1;
			text = bones.textMesh = counter.AddComponent<tk2dTextMesh>();
		});
		Player.Start("lvl1");
		// Two passes, x = 0 for the bone and then x = 5 for the bulb: the walker steps onto the
		// pickup, away to −5 and back. Stats of 1 each show the second touch did not count again.
		for (float x = 0f; x <= 5f; x += 5f)
		{
			walker.transform.position = new Vector3(x, 0f, 0f);
			Player.Frame(dt);
			walker.transform.position = new Vector3(-5f, 0f, 0f);
			Player.Frame(dt);
			walker.transform.position = new Vector3(x, 0f, 0f);
			Player.Frames(30, dt);
		}
		Assert.True(SaveManager.HasBone(111) && SaveManager.HasBulb(121));
		Assert.Equal(1, SaveManager.GetCurrentSlot().stats.bonesCollected);
		Assert.Equal(1, SaveManager.GetCurrentSlot().stats.bulbsCollected);
		Assert.Null(GameObject.Find("BoneTrigger0"));
		text.gameObject.SetActive(true);
		// "1/2" is level 1's collected count over its total.
		Assert.Equal("1/2", text.text);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void SavedPickupsStayHiddenAndUnnumberedOnesCountWithoutBeingSaved()
	{
		// Bone 111 and bulb 121 are already saved, so their pickups must be gone after the first
		// frame.
		SaveManager.AddBone(111);
		SaveManager.AddBulb(121);
		GameObject walker = null;
		Player.RegisterScene("lvl1", () =>
		{
			Scenes.Cameras();
			walker = Scenes.Walker(new Vector3(-5f, 0f, 0f));
			Pickup<BoneTrigger>(0f).UID = 111;
			Pickup<BulbTrigger>(2f).UID = 121;
			// An unnumbered bone at x 5: touching it raises bonesCollected to 1, but the bones
			// list stays {111}.
			Pickup<BoneTrigger>(5f);
			// The ObjectPickup at x 8 is expected to be destroyed on touch.
			Pickup<ObjectPickup>(8f);
		});
		Player.Start("lvl1");
		Player.Frame(dt);
		Assert.Null(GameObject.Find("BoneTrigger0"));
		Assert.Null(GameObject.Find("BulbTrigger2"));
		walker.transform.position = new Vector3(5f, 0f, 0f);
		Player.Frame(dt);
		Assert.Equal(1, SaveManager.GetCurrentSlot().stats.bonesCollected);
		Assert.Equal(new[] { 111 }, SaveManager.GetCurrentSlot().bones);
		walker.transform.position = new Vector3(8f, 0f, 0f);
		Player.Frame(dt);
		Assert.Null(GameObject.Find("ObjectPickup8"));
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void TheCountersShowTheTotalsAndCountUpToNewOnes()
	{
		SaveManager.AddBone(111);
		SaveManager.AddBulb(121);
		// Starting values: 1 bone, 3 bulbs (2 bought plus 1 found), and bag "1/2" for level 1.
		SaveManager.GetPayments().bulbs = 2;
		tk2dTextMesh bones = null, bulbs = null, bag = null;
		Player.RegisterScene("menuScene", () =>
		{
			Scenes.Menu(MenuCameraGUI.MenuScreen.START);
			UpdateTotalBonesText bonesText = Make("bones", Vector3.zero).AddComponent<UpdateTotalBonesText>();
			bonesText.CullingScreen = MenuCameraGUI.MenuScreen.START;
			bones = bonesText.textMesh = bonesText.gameObject.AddComponent<tk2dTextMesh>();
			UpdateTotalBulbsText bulbsText = Make("bulbs", Vector3.zero).AddComponent<UpdateTotalBulbsText>();
			bulbsText.CullingScreen = MenuCameraGUI.MenuScreen.START;
			bulbs = bulbsText.textMesh = bulbsText.gameObject.AddComponent<tk2dTextMesh>();
			BoneBag boneBag = Make("bag", Vector3.zero).AddComponent<BoneBag>();
			bag = boneBag.boneLabel = boneBag.gameObject.AddComponent<tk2dTextMesh>();
		});
		CheckPointManager.levelLoadedUID = 1; // as level 1 leaves it for its HUD
		Player.Start("menuScene");
		Player.Frames(10, dt);
		Assert.Equal("1", bones.text);
		Assert.Equal("3", bulbs.text);
		Assert.Equal("1/2", bag.text);
		// A second bone and a hint costing 3 should give 2 bones and 3 − 3 = 0 bulbs. The counters
		// get 30 frames to count up to the new values.
		SaveManager.AddBone(112);
		SaveManager.AddHint(131, 3);
		Player.Frames(30, dt);
		Assert.Equal("2", bones.text);
		Assert.Equal("0", bulbs.text);
		Assert.Equal("2/2", bag.text);
		Assert.Empty(Player.errors);
	}
}
