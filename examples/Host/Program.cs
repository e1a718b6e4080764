// The start: plays the game's first run from scene 0 through the menu, the first level and the paywall into the next
// level, with scripted taps and touches, and prints what happens.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using MenuScreen = MenuCameraGUI.MenuScreen;
using Object = UnityEngine.Object;

namespace Host
{
	public class StartRun
	{
		const float Dt = 1f / 30f;
		public readonly List<string> scenes = new List<string>();
		public Action<string> print = delegate { };
		MenuScreen shown = MenuScreen.NONE;
		int frame, levelFrames;

		static int Main()
		{
			Debug.logToConsole = false;
			Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "host-" + Guid.NewGuid().ToString("N"));
			StartRun run = new StartRun { print = Console.WriteLine };
			bool through = run.Play(1500);
			if (Directory.Exists(Application.persistentDataPath)) Directory.Delete(Application.persistentDataPath, true);
			Console.WriteLine(through ? "run complete" : "run stalled in " + Application.loadedLevelName);
			return through ? 0 : 1;
		}

		/// Registers the scenes, starts scene 0 and runs frames until the second level has run 2 s (true), an error or maxFrames.
		public bool Play(int maxFrames)
		{
			Scenes.Register();
			Player.Start(0);
			for (frame = 0; frame < maxFrames && Player.errors.Count == 0 && levelFrames <= 60; frame++)
			{
				Watch();
				Script();
				Player.Frame(Dt);
				if (Application.loadedLevelName == GameData.data.GetLevels()[1].SceneName) levelFrames++;
			}
			SavePlayerData save = SaveManager.GetCurrentSlot();
			print("save: checkpoints " + List(save.checkpoints) + "; bones " + List(save.bones) + "; bulbs " + List(save.bulbs));
			return levelFrames > 60 && Player.errors.Count == 0;
		}

		static string List(int[] uids) { return uids == null || uids.Length == 0 ? "-" : string.Join(", ", uids); }

		void Watch()
		{
			string scene = Application.loadedLevelName;
			if (scenes.Count == 0 || scenes[scenes.Count - 1] != scene)
			{
				scenes.Add(scene);
				print("scene " + scene);
			}
			if (MenuCameraGUI.currentScreen != shown)
			{
				shown = MenuCameraGUI.currentScreen;
				if (shown != MenuScreen.NONE) print("  screen " + shown);
			}
			GameObject hero = CheckPointManager.player;
			if (hero != null && frame % 30 == 0)
				print(string.Format("  hero at ({0:0.0}, {1:0.0})", hero.transform.position.x, hero.transform.position.y));
		}

		// The player's hand: taps through the menu to the first checkpoint, holds the d-pad right and presses jump on and off
		// in a level, and taps skip on the paywall.
		void Script()
		{
			Input.SetTouches();
			Input.SetMouseButton(0, false);
			string scene = Application.loadedLevelName;
			if (scene == "menuScene" && shown == MenuScreen.START) Tap(Object.FindObjectOfType(typeof(ChangeScreenButtonGUI)));
			else if (scene == "menuScene" && shown == MenuScreen.TIMELINE) Tap(Object.FindObjectOfType(typeof(CheckpointItemGUI)));
			else if (scene == "payWall" && shown == MenuScreen.PAYWALL) Tap(Object.FindObjectOfType(typeof(SkipButtonGUI)));
			else if (CheckPointManager.Instance != null && CheckPointManager.player != null)
			{
				CheckPointManager cpm = CheckPointManager.Instance;
				Camera hud = CameraManager.GetCamera(CameraManager.CameraType.hud);
				Input.SetTouches(
					new Touch { fingerId = 0, position = (Vector2)hud.WorldToScreenPoint(cpm.buttonJoystick.transform.position) + new Vector2(40, 0) },
					new Touch { fingerId = 1, position = hud.WorldToScreenPoint(cpm.buttonJump.transform.position), phase = frame % 20 < 10 ? TouchPhase.Stationary : TouchPhase.Ended });
			}
		}

		// Presses on the object for one frame in ten, releasing it the next, unless a fade is running.
		void Tap(Object target)
		{
			Component c = (Component)target;
			if (c == null || MenuCameraGUI.GetCamera() == null || MenuTransition.isPlaying) return;
			Input.mousePosition = MenuCameraGUI.GetCamera().WorldToScreenPoint(c.transform.position);
			Input.SetMouseButton(0, frame % 10 == 0);
		}
	}
}
