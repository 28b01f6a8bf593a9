using System.Collections.Generic;

/// <summary>
/// One level file, Data/Level/level_&lt;n&gt;.csv: "SHOT,n", "SKILL,r,y,g,b", "JELLYFISH,n", then the
/// board rows, top first, one cell code a column (odd rows use ten).
/// </summary>
public class LevelData
{
	public static int nShotCount;
	public static int nJellyfish;
	public static List<string[]> listBoard = new List<string[]>();

	static bool[] s_bSkill = new bool[4];

	// Colourless specials; a colour digit followed by a letter is a coloured special.
	static readonly Dictionary<string, BubbleType> s_dictCode = new Dictionary<string, BubbleType>
	{
		{ "S", BubbleType.Star }, { "KR", BubbleType.SkillRed }, { "KY", BubbleType.SkillYellow },
		{ "KB", BubbleType.SkillBlue }, { "F", BubbleType.Starfish }, { "O", BubbleType.Octopus },
		{ "J", BubbleType.Jellyfish }, { "W", BubbleType.Switch }, { "U", BubbleType.Push },
		{ "R", BubbleType.Rescue }, { "P", BubbleType.Plus }, { "M", BubbleType.Minus },
	};

	//------------------------------------------------------------------
	// 레벨 로드
	//------------------------------------------------------------------
	/// <summary>
	/// Test mode reads the same files (the sheet download is gone).
	/// </summary>
	public static void LoadLevel(int _level, bool _testMode)
	{
		nShotCount = 0;
		nJellyfish = 0;
		listBoard.Clear();

		string szBuffer = SOLVITIX.DataMgr.FileLoad("Level/level_" + _level + ".csv");
		foreach (string szLine in szBuffer.Split('\n'))
		{
			string[] arrCell = szLine.Trim().Split(',');
			switch (arrCell[0])
			{
				case "":
					break;
				case "SHOT":
					nShotCount = int.Parse(arrCell[1]);
					break;
				case "SKILL":
					for (int i = 0; i < s_bSkill.Length; ++i)
						s_bSkill[i] = arrCell[i + 1] == "1";
					break;
				case "JELLYFISH":
					nJellyfish = int.Parse(arrCell[1]);
					break;
				default:
					listBoard.Add(arrCell);
					break;
			}
		}
	}

	/// <summary>
	/// True when Data/Level/level_&lt;n&gt;.csv is shipped.
	/// </summary>
	public static bool HasLevel(int _level)
	{
		return SOLVITIX.DataMgr.FileLoad("Level/level_" + _level + ".csv").Length > 0;
	}

	public static bool GetSkill(int _index)
	{
		return s_bSkill[_index];
	}

	/// <summary>
	/// The bubble of a board cell; false for an empty cell ("0") or a column the row lacks.
	/// </summary>
	public static bool GetCell(int _row, int _col, out BubbleType _type, out BubbleColor _color)
	{
		_type = BubbleType.Base;
		_color = BubbleColor.None;

		string szCode = _col < listBoard[_row].Length ? listBoard[_row][_col].Trim() : "0";
		if (szCode == "" || szCode == "0")
			return false;

		if (char.IsDigit(szCode[0]))
		{
			_color = (BubbleColor)(szCode[0] - '1');
			szCode = szCode.Substring(1);
			if (szCode == "")
				return true;
		}

		_type = s_dictCode[szCode];
		return true;
	}
}
