/*
 * Runs one level of the Game scene from the console. Main reads an optional level number, and
 * Start stores it, registers the scene builder, loads "Game" and settles. Each non-blank input
 * line then goes to Run, which turns it into simulated mouse input, manager button calls or a
 * reflected popup method, and then ticks EngineLoop. After every command the host prints Describe:
 * the game state, the UI texts, a letter map of the board and the events logged since the previous
 * print.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The console host: does the engine's part for the Game scene. It loads "Game" for a level, drives
/// the frame loop at 60 frames a second and plays the commands read on standard input.
/// </summary>
public static class PlayHost
{
	/// <summary>
	/// Fixed step for every tick, so one second of game time is 60 ticks.
	/// </summary>
	public const float FRAME = 1f / 60f;
	/// <summary>
	/// 3600 ticks (one game minute) caps Settle, so a round that never waits cannot stall the host.
	/// </summary>
	const int MAX_FRAMES = 60 * 60;

	/// <summary>
	/// One read position per event list, in the order Describe uses: 0 scene, 1 sound, 2 analytics,
	/// 3 firebase.
	/// </summary>
	static int[] s_nEventIdx = new int[4];

	public static int Main(string[] _args)
	{
		int nLevel = 1;
		// With no argument, level 1 is played; an argument that is not a number or has no level
		// data exits with 1 before any scene loads.
		if (_args.Length > 0 && !(int.TryParse(_args[0], out nLevel) && LevelData.HasLevel(nLevel)))
		{
			Console.WriteLine("no level file for level " + _args[0]);
			return 1;
		}
		Console.WriteLine(Start(nLevel));

		string szLine;
		while ((szLine = Console.ReadLine()) != null)
		{
			if (szLine.Trim().Length == 0) continue;
			// Echoing the command lets the transcript pair each command with the state printed
			// after it.
			Console.WriteLine("> " + szLine);
			Console.WriteLine(Run(szLine));
		}
		return 0;
	}

	//------------------------------------------------------------------
	// 시작
	//------------------------------------------------------------------
	public static string Start(int _nLevel)
	{
		// The level is stored before the scene loads, and the builder is registered before
		// LoadScene asks for "Game".
		PlayerPrefs.SetInt("OpenLevel", _nLevel);
		SceneManager.RegisterBuilder("Game", GameScene.Build);
		SceneManager.LoadScene("Game");
		Settle();
		return Describe();
	}

	//------------------------------------------------------------------
	// 명령 실행
	//------------------------------------------------------------------
	public static string Run(string _szLine)
	{
		string[] words = _szLine.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		SOLVITIX.Popup[] popups = UnityEngine.Object.FindObjectsOfType<SOLVITIX.Popup>();
		// A popup covers the screen: the pointer is over UI and the buttons under it can't be reached.
		EventSystem.current.pointerOverGameObject = popups.Length > 0;
		// While a popup is open, only click and the non-button commands get through; the refusal
		// names the last popup found.
		if (popups.Length > 0 && (words[0] == "swap" || words[0] == "skill" || words[0] == "item"))
			return "refused: " + popups.Last().GetType().Name + " covers the " + words[0] + " button";

		switch (words[0])
		{
			case "shoot":
				if (words.Length < 3 || !float.TryParse(words[1], out float fX) || !float.TryParse(words[2], out float fY))
					return "refused: shoot takes X Y";
				// X Y are screen coordinates; the button is held for 6 frames and then released,
				// so a press and a release are both seen.
				Input.mousePosition = new Vector3(fX, fY, 0);
				Input.SetMouseButton(true);
				Frames(6);
				Input.SetMouseButton(false);
				Settle();
				break;
			case "swap":
				ButtonManager.Instance.OnClickSwap();
				Settle();
				break;
			case "skill":
				// Only one frame is ticked, so the state printed is the one just after the skill
				// starts, not a settled round.
				if (words.Length < 2 || !int.TryParse(words[1], out int nSkill) || nSkill < 0 || nSkill > 3)
					return "refused: skill takes N from 0 to 3";
				ButtonManager.Instance.OnClickSkill(nSkill);
				Frames(1);
				break;
			case "item":
				ButtonManager.Instance.OnClickItem();
				Settle();
				break;
			case "pause":
				// Pausing and resuming at once, then one frame, exercises the pause path without
				// leaving the game paused.
				EngineLoop.Pause(true);
				EngineLoop.Pause(false);
				Frames(1);
				break;
			case "click":
				if (words.Length < 2)
					return "refused: click takes NAME";
				if (popups.Length == 0)
					return "refused: no popup is open";
				SOLVITIX.Popup popup = popups.Last();
				// The name becomes a method name, so "click close" calls OnClickClose on the last
				// popup found; the method must take no arguments.
				System.Reflection.MethodInfo button = popup.GetType().GetMethod("OnClick" + char.ToUpper(words[1][0]) + words[1].Substring(1));
				if (button == null)
					return "refused: " + popup.GetType().Name + " has no " + words[1] + " button";
				button.Invoke(popup, null);
				Settle();
				break;
			case "wait":
				if (words.Length < 2 || !float.TryParse(words[1], out float fWait))
					return "refused: wait takes S";
				// Seconds are truncated to frames: 0.5 gives 30 frames, and 0.01 gives none.
				Frames((int)(fWait * 60));
				break;
			default:
				return "unknown command: " + words[0];
		}
		return Describe();
	}

	public static void Frames(int _nCount)
	{
		for (int i = 0; i < _nCount; i++)
			EngineLoop.Tick(FRAME);
	}

	/// <summary>
	/// Runs frames until the round waits for the player again: Ready with the catapult still, a popup
	/// open, or no Game scene.
	/// </summary>
	public static void Settle()
	{
		int nFrame = 0;
		// The do-while always ticks at least once, so a command is processed even when the round
		// already waits.
		do
		{
			EngineLoop.Tick(FRAME);
		} while (!IsWaiting() && ++nFrame < MAX_FRAMES);
	}

	static bool IsWaiting()
	{
		// No GameManager means no Game scene is running, which counts as waiting.
		if (!GameManager.Instance) return true;
		if (UnityEngine.Object.FindObjectsOfType<SOLVITIX.Popup>().Length > 0) return true;
		// Ready with a catapult swap still under way counts as busy.
		return GameManager.GetGameState() == GameManager.GameState.Ready && !Catapult.Instance.GetCatapultSwap();
	}

	//------------------------------------------------------------------
	// 상태 출력
	//------------------------------------------------------------------
	public static string Describe()
	{
		StringBuilder sb = new StringBuilder();
		if (GameManager.Instance)
		{
			sb.AppendLine(string.Format("state {0} | level {1} | score {2} | shots {3} | rescue {4} | combo {5} | popups [{6}]",
				GameManager.GetGameState(), GlobalData.nCurrentLevel, ScoreManager.Instance.GetCurrentScore(),
				PlayerManager.Instance.GetShowCount(), PlayerManager.Instance.GetRescueCount(), ComboManager.Instance.GetComboCount(),
				string.Join(", ", UnityEngine.Object.FindObjectsOfType<SOLVITIX.Popup>().Select(p => p.GetType().Name))));
			// Each Text is shown as its object name, without leading '-', followed by its text.
			sb.AppendLine("ui: " + string.Join(" | ", UnityEngine.Object.FindObjectsOfType<Text>().Select(t => t.name.TrimStart('-') + " " + t.text)));
			if (GameObject.Find("-Character").GetComponent<Animator>().GetBool("bDanger"))
				sb.AppendLine("danger");
			sb.Append(Board());
		}
		else
		{
			// Without a Game scene, only the name of the last loaded scene is shown.
			sb.AppendLine("scene " + SceneManager.Loaded.LastOrDefault());
		}
		sb.Append("events:");
		AppendEvents(sb, 0, "scene", SceneManager.Loaded);
		AppendEvents(sb, 1, "sound", AudioSource.Events);
		AppendEvents(sb, 2, "analytics", UnityEngine.Analytics.Analytics.Events);
		AppendEvents(sb, 3, "firebase", Firebase.Analytics.FirebaseAnalytics.Events);
		return sb.ToString();
	}

	static void AppendEvents(StringBuilder _sb, int _nList, string _szKind, List<string> _list)
	{
		// If a list became shorter than the stored position, reading restarts at 0; only entries
		// added since the last call are printed.
		if (s_nEventIdx[_nList] > _list.Count) s_nEventIdx[_nList] = 0;
		for (int i = s_nEventIdx[_nList]; i < _list.Count; i++)
			_sb.Append(" " + _szKind + ":" + _list[i] + ";");
		s_nEventIdx[_nList] = _list.Count;
	}

	/// <summary>
	/// One letter a bubble: R Y G B P base colours, lower case for a trapped shark, S star, K skill
	/// bubble, F starfish, O octopus, J jellyfish, W switch, U push, + plus, - minus, * inked, . empty.
	/// </summary>
	public static string Board()
	{
		StringBuilder sb = new StringBuilder();
		for (int nRow = 0; nRow < BubbleManager.Instance.GetRowCount(); nRow++)
		{
			// Odd rows are indented one space and hold nMaxCol - 1 cells, so row 1 prints 10
			// letters and the hex offset stays visible.
			StringBuilder line = new StringBuilder(nRow % 2 == 1 ? " " : "");
			for (int nCol = 0; nCol < BubbleManager.nMaxCol - nRow % 2; nCol++)
				line.Append(Letter(BubbleManager.Instance.GetGridBubble(nRow, nCol))).Append(' ');
			// Row 0 is always printed; the map stops at the first later row holding only empty
			// cells.
			if (line.ToString().Trim(' ', '.').Length == 0 && nRow > 0) break;
			sb.AppendLine(line.ToString().TrimEnd());
		}
		sb.AppendLine("catapult " + Letter(Catapult.Instance.GetCatapultBubble()));
		return sb.ToString();
	}

	static char Letter(Bubble _bubble)
	{
		if (_bubble == null) return '.';
		// Ink is checked first, so an inked bubble shows '*' whatever its type.
		if (_bubble.GetInk()) return '*';
		// Colour indexes the letter string: Red gives 'R', and None (5) gives '?'.
		char c = "RYGBP?"[(int)_bubble.GetColor()];
		switch (_bubble.GetBubbleType())
		{
			// A rescue bubble shows its colour in lower case, so a red one is 'r'.
			case BubbleType.Rescue: return char.ToLower(c);
			case BubbleType.Plus: return '+';
			case BubbleType.Minus: return '-';
			case BubbleType.Star: return 'S';
			case BubbleType.SkillRed:
			case BubbleType.SkillYellow:
			case BubbleType.SkillBlue: return 'K';
			case BubbleType.Starfish: return 'F';
			case BubbleType.Octopus: return 'O';
			case BubbleType.Jellyfish: return 'J';
			case BubbleType.Switch: return 'W';
			case BubbleType.Push: return 'U';
		}
		return c;
	}
}
