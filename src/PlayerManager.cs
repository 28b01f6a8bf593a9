using UnityEngine;

/// <summary>
/// The player's side of a round: shots left, shots still to load, moves, rescue targets, the
/// hurry-up warning, the extra-bubble item and the plus/minus bubbles of the turn.
/// </summary>
public class PlayerManager : MonoBehaviour
{
	private static PlayerManager s_Instance = null;
	public static PlayerManager Instance { get { return s_Instance; } }

	int nShowCount;		// shots left
	int nShootCount;	// shots not yet loaded into the catapult
	int nMoveCount;
	int nRescueCount;
	int nPlusMinus;		// the turn's plus/minus total
	bool bHurryUp;
	bool bItemExtraBubble;

	public void InitInstance()
	{
		s_Instance = this;
	}

	public void Init()
	{
		nShowCount = LevelData.nShotCount;
		nShootCount = LevelData.nShotCount;
		nMoveCount = 0;
		nRescueCount = 0;
		nPlusMinus = 0;
		bHurryUp = false;
		bItemExtraBubble = false;
	}

	//------------------------------------------------------------------
	// 발사 횟수
	//------------------------------------------------------------------
	public int GetShowCount()
	{
		return nShowCount;
	}

	public void DecreaseShowCount(int _nCount)
	{
		nShowCount = Mathf.Max(0, nShowCount - _nCount);
	}

	public int GetShootCount()
	{
		return nShootCount;
	}

	/// <summary>
	/// A bubble loaded into the catapult takes one shot.
	/// </summary>
	public void DecreaseShootCount()
	{
		nShootCount--;
	}

	public int GetMoveCount()
	{
		return nMoveCount;
	}

	public void AddMoveCount()
	{
		nMoveCount++;
	}

	public void ShowContinuePlus(int _nCount)
	{
		nShowCount += _nCount;
		nShootCount += _nCount;
	}

	//------------------------------------------------------------------
	// 플러스, 마이너스 버블
	//------------------------------------------------------------------
	public void AddPlusMinus(int _n)
	{
		nPlusMinus += _n;
	}

	/// <summary>
	/// Applies the turn's plus/minus total to the shots, never below 0.
	/// </summary>
	public void ShowPlusMinus()
	{
		if (nPlusMinus == 0)
			return;

		nShowCount = Mathf.Max(0, nShowCount + nPlusMinus);
		nShootCount = Mathf.Max(0, nShootCount + nPlusMinus);
		SOLVITIX.Sound.PlayEff(nPlusMinus > 0 ? SOLVITIX.Sound.eType.FX_PLUS_BUBBLE : SOLVITIX.Sound.eType.FX_MINUS_BUBBLE);
		nPlusMinus = 0;
	}

	//------------------------------------------------------------------
	// 구조 대상
	//------------------------------------------------------------------
	/// <summary>
	/// Counts the rescue bubbles on the board; _start is true for the count at round start.
	/// </summary>
	public void CheckRescueCount(bool _start)
	{
		nRescueCount = 0;
		foreach (GameObject objBubble in GameObject.FindGameObjectsWithTag("Bubble"))
		{
			if (objBubble.GetComponent<Bubble>().GetBubbleType() == BubbleType.Rescue)
				nRescueCount++;
		}
	}

	public int GetRescueCount()
	{
		return nRescueCount;
	}

	//------------------------------------------------------------------
	// 위험 경고
	//------------------------------------------------------------------
	public bool GetHurryUp()
	{
		return bHurryUp;
	}

	public void ShowHurryUp()
	{
		bHurryUp = true;
		GameObject objHurryUp = (GameObject)Instantiate(Resources.Load("Prefabs/Ingame/hurry_up", typeof(GameObject)), GlobalData.canvasGameUI.transform);
		Animator ani = objHurryUp.GetComponent<Animator>();
		ani.enabled = true;
		Destroy(objHurryUp, ani.GetCurrentAnimatorStateInfo(0).length);
	}

	//------------------------------------------------------------------
	// 아이템
	//------------------------------------------------------------------
	public bool GetItemExtraBubble()
	{
		return bItemExtraBubble;
	}

	public void SetItemExtraBubble(bool _bUse)
	{
		bItemExtraBubble = _bUse;
	}

	//------------------------------------------------------------------
	// 해파리
	//------------------------------------------------------------------
	/// <summary>
	/// Every LevelData.nJellyfish moves a random base bubble turns into a jellyfish.
	/// </summary>
	public void CreateJellyfish()
	{
		if (LevelData.nJellyfish > 0 && nMoveCount > 0 && nMoveCount % LevelData.nJellyfish == 0)
			BubbleManager.Instance.ChangeRandomBaseToJellyfish();
	}
}
