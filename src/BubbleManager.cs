using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The board: a hex grid of cell objects under "-Board" (which scrolls), the bubbles in them,
/// matching, dropping and the stage-clear bonus shots.
/// </summary>
public class BubbleManager : MonoBehaviour
{
	public const int nMaxCol = 11;
	public const float fBubbleSize = 64f;
	public const float fRowHeight = 56f;

	const float CELL_X = 40f;			// x of cell (0, 0); odd rows are shifted half a cell right
	const float WALL_LEFT = 8f;
	const float WALL_RIGHT = 712f;
	const float TOUCH_DISTANCE = 0.85f * fBubbleSize;
	const float REST_TOP = 1180f;		// row 0 line at rest
	const float REST_BOTTOM = 560f;		// the lowest bubble rests no lower than this
	const float SCROLL_START = 400f;
	const float SCROLL_SPEED = 800f;
	const float POP_DELAY = 0.04f;		// between the bubbles of a popped cluster
	const int POP_COUNT = 3;			// the smallest cluster that pops
	const float CLEAR_SHOOT_DELAY = 0.15f;
	const int CLEAR_SHOOT_SCORE = 100;
	const int CLEAR_GAUGE_SCORE = 500;

	// Neighbour offsets (row, col) in the order W, E, NW, NE, SW, SE, for even and odd rows.
	static readonly int[,] EVEN_NEIGHBOUR = { { 0, -1 }, { 0, 1 }, { -1, -1 }, { -1, 0 }, { 1, -1 }, { 1, 0 } };
	static readonly int[,] ODD_NEIGHBOUR = { { 0, -1 }, { 0, 1 }, { -1, 0 }, { -1, 1 }, { 1, 0 }, { 1, 1 } };

	private static BubbleManager s_Instance = null;
	public static BubbleManager Instance { get { return s_Instance; } }

	public static List<GameObject> listBoxGrid = new List<GameObject>();
	public static List<Bubble> listInkToColor = new List<Bubble>();
	public static bool bScrollReady;
	public static bool bLastCollisionProcess;
	public static int nClearShootCount;

	GameObject objBoard;
	float fScrollTarget;
	bool bBubbleCollider;
	bool bBoxCollider;
	HashSet<int> setChecked = new HashSet<int>();
	List<Bubble> listCluster = new List<Bubble>();
	List<Bubble> listStarfish = new List<Bubble>();		// starfish next to the cluster
	BubbleColor eClusterColor;

	public void InitInstance()
	{
		s_Instance = this;
	}

	//------------------------------------------------------------------
	// 보드 생성
	//------------------------------------------------------------------
	public void BubbleInit()
	{
		listBoxGrid.Clear();
		listInkToColor.Clear();
		bLastCollisionProcess = false;
		nClearShootCount = 0;

		objBoard = new GameObject("-Board");
		objBoard.transform.SetParent(GameObject.Find("-GameUI_Map").transform, false);

		for (int r = 0; r < LevelData.listBoard.Count; r++)
		{
			AddRow();
			for (int c = 0; c < nMaxCol; c++)
			{
				if (IsCell(r, c) && LevelData.GetCell(r, c, out BubbleType eType, out BubbleColor eColor))
					CreateBubble(eType, eColor, objBoard.transform).SetCell(r, c);
			}
		}
		UpdateBoxSize();

		SetBubbleScroll();
		objBoard.transform.localPosition = new Vector3(0, fScrollTarget, 0);
		bScrollReady = true;
	}

	public Bubble CreateBubble(BubbleType _type, BubbleColor _color, Transform _parent)
	{
		GameObject objBubble = new GameObject("Bubble");
		objBubble.transform.SetParent(_parent, false);
		objBubble.AddComponent<Image>();
		Bubble bubble = objBubble.AddComponent<Bubble>();
		bubble.SetBubble(_type, _color);
		return bubble;
	}

	void AddRow()
	{
		int r = GetRowCount();
		for (int c = 0; c < nMaxCol; c++)
		{
			GameObject objBox = new GameObject("Box");
			objBox.transform.SetParent(objBoard.transform, false);
			objBox.transform.localPosition = new Vector3(CELL_X + c * fBubbleSize + (r % 2) * fBubbleSize / 2, -r * fRowHeight, 0);
			listBoxGrid.Add(objBox);
		}
	}

	/// <summary>
	/// Keeps a free row of cells below the lowest bubble.
	/// </summary>
	public void UpdateBoxSize()
	{
		while (GetRowCount() < GetLowestRow() + 2)
			AddRow();
	}

	//------------------------------------------------------------------
	// 그리드
	//------------------------------------------------------------------
	public int GetRowCount()
	{
		return listBoxGrid.Count / nMaxCol;
	}

	bool IsCell(int _row, int _col)
	{
		return _row >= 0 && _row < GetRowCount() && _col >= 0 && _col < nMaxCol - (_row % 2);
	}

	public Bubble GetGridBubble(int _row, int _col)
	{
		if (!IsCell(_row, _col))
			return null;

		foreach (Transform child in listBoxGrid[_row * nMaxCol + _col].transform)
		{
			if (child.tag == "Bubble")
				return child.GetComponent<Bubble>();
		}
		return null;
	}

	/// <summary>
	/// The cell next to (_row, _col) in direction _dir (0-5: W, E, NW, NE, SW, SE).
	/// </summary>
	static void GetNeighbourCell(int _row, int _col, int _dir, out int _nRow, out int _nCol)
	{
		int[,] arrOffset = _row % 2 == 0 ? EVEN_NEIGHBOUR : ODD_NEIGHBOUR;
		_nRow = _row + arrOffset[_dir, 0];
		_nCol = _col + arrOffset[_dir, 1];
	}

	public List<Bubble> GetNeighbours(int _row, int _col)
	{
		List<Bubble> listBubble = new List<Bubble>();
		for (int d = 0; d < 6; d++)
		{
			GetNeighbourCell(_row, _col, d, out int r, out int c);
			Bubble bubble = GetGridBubble(r, c);
			if (bubble != null)
				listBubble.Add(bubble);
		}
		return listBubble;
	}

	/// <summary>
	/// Every board bubble (tag Bubble).
	/// </summary>
	public List<Bubble> GetBoardBubbles()
	{
		List<Bubble> listBubble = new List<Bubble>();
		foreach (GameObject objBubble in GameObject.FindGameObjectsWithTag("Bubble"))
			listBubble.Add(objBubble.GetComponent<Bubble>());
		return listBubble;
	}

	int GetLowestRow()
	{
		int nLowest = 0;
		foreach (Bubble bubble in GetBoardBubbles())
			nLowest = Mathf.Max(nLowest, bubble.GetRow());
		return nLowest;
	}

	/// <summary>
	/// The base colours on the board.
	/// </summary>
	public List<BubbleColor> GetBoardColors()
	{
		List<BubbleColor> listColor = new List<BubbleColor>();
		foreach (Bubble bubble in GetBoardBubbles())
		{
			if (bubble.GetColor() != BubbleColor.None && !listColor.Contains(bubble.GetColor()))
				listColor.Add(bubble.GetColor());
		}
		listColor.Sort();
		return listColor;
	}

	//------------------------------------------------------------------
	// 스크롤
	//------------------------------------------------------------------
	/// <summary>
	/// Row 0 rests at REST_TOP unless the lowest bubble would sit below REST_BOTTOM.
	/// </summary>
	public void SetBubbleScroll()
	{
		fScrollTarget = Mathf.Max(REST_TOP, REST_BOTTOM + GetLowestRow() * fRowHeight);
		bScrollReady = objBoard.transform.localPosition.y == fScrollTarget;
	}

	public void BubbleScrollUpStart()
	{
		SetBubbleScroll();
		objBoard.transform.localPosition = new Vector3(0, fScrollTarget - SCROLL_START, 0);
		bScrollReady = false;
	}

	void Update()
	{
		if (bScrollReady || objBoard == null)
			return;

		Vector3 v3Pos = objBoard.transform.localPosition;
		v3Pos.y = Mathf.MoveTowards(v3Pos.y, fScrollTarget, SCROLL_SPEED * Time.deltaTime);
		objBoard.transform.localPosition = v3Pos;
		bScrollReady = v3Pos.y == fScrollTarget;
	}

	//------------------------------------------------------------------
	// 충돌
	//------------------------------------------------------------------
	public void SetBubbleObjectCollider(bool _on) { bBubbleCollider = _on; }
	public void SetBoxObjectCollider(bool _on) { bBoxCollider = _on; }

	/// <summary>
	/// Bounces a flying bubble off the side walls (and, with _edges, off the top and bottom of the
	/// screen); true when it bounced.
	/// </summary>
	public static bool BounceWall(ref Vector3 _pos, ref Vector3 _dir, bool _edges)
	{
		float fRadius = fBubbleSize / 2;
		bool bBounce = false;
		if ((_pos.x < WALL_LEFT + fRadius && _dir.x < 0) || (_pos.x > WALL_RIGHT - fRadius && _dir.x > 0))
		{
			_dir.x = -_dir.x;
			bBounce = true;
		}
		if (_edges && ((_pos.y < fRadius && _dir.y < 0) || (_pos.y > Screen.height - fRadius && _dir.y > 0)))
		{
			_dir.y = -_dir.y;
			bBounce = true;
		}
		return bBounce;
	}

	/// <summary>
	/// The nearest board bubble that a bubble at _pos moving along _dir touches (null while the
	/// bubble collider is off).
	/// </summary>
	public Bubble FindTouchBubble(Vector3 _pos, Vector3 _dir)
	{
		if (!bBubbleCollider)
			return null;

		Bubble target = null;
		float fBest = TOUCH_DISTANCE;
		int nRow = Mathf.RoundToInt((objBoard.transform.position.y - _pos.y) / fRowHeight);
		for (int r = nRow - 1; r <= nRow + 1; r++)
		{
			for (int c = 0; c < nMaxCol; c++)
			{
				Bubble bubble = GetGridBubble(r, c);
				if (bubble == null)
					continue;

				Vector3 v3Gap = bubble.transform.position - _pos;
				if (v3Gap.magnitude < fBest && Vector3.Dot(v3Gap, _dir) > 0)
				{
					fBest = v3Gap.magnitude;
					target = bubble;
				}
			}
		}
		return target;
	}

	/// <summary>
	/// True at or above the row-0 line (false while the cell collider is off).
	/// </summary>
	public bool IsCeiling(float _y)
	{
		return bBoxCollider && _y >= objBoard.transform.position.y;
	}

	/// <summary>
	/// The free cell nearest to _pos among row 0 and the cells next to a board bubble.
	/// </summary>
	public int GetSnapCell(Vector3 _pos)
	{
		int nBest = -1;
		float fBest = float.MaxValue;
		for (int i = 0; i < listBoxGrid.Count; i++)
		{
			int r = i / nMaxCol;
			int c = i % nMaxCol;
			if (!IsCell(r, c) || GetGridBubble(r, c) != null || (r > 0 && GetNeighbours(r, c).Count == 0))
				continue;

			float fDistance = Vector3.Distance(listBoxGrid[i].transform.position, _pos);
			if (fDistance < fBest)
			{
				fBest = fDistance;
				nBest = i;
			}
		}
		return nBest;
	}

	//------------------------------------------------------------------
	// 매칭
	//------------------------------------------------------------------
	public void ResetChecked()
	{
		setChecked.Clear();
	}

	/// <summary>
	/// Collects the bubbles of _color connected to (_row, _col); inked ones are left out and
	/// remembered in listInkToColor, the starfish next to them in listStarfish.
	/// </summary>
	public void ChainReaction(int _row, int _col, BubbleColor _color, int _depth)
	{
		if (_depth == 0)
		{
			listCluster.Clear();
			listStarfish.Clear();
			eClusterColor = _color;
		}

		Bubble bubble = GetGridBubble(_row, _col);
		if (bubble == null || !setChecked.Add(_row * nMaxCol + _col))
			return;

		if (bubble.GetInk())
		{
			listInkToColor.Add(bubble);
			return;
		}
		if (bubble.GetBubbleType() == BubbleType.Starfish)
		{
			listStarfish.Add(bubble);
			return;
		}
		if (bubble.GetColor() != _color)
			return;

		listCluster.Add(bubble);
		for (int d = 0; d < 6; d++)
		{
			GetNeighbourCell(_row, _col, d, out int r, out int c);
			ChainReaction(r, c, _color, _depth + 1);
		}
	}

	/// <summary>
	/// Three or more connected: each is flagged to pop, one after another.
	/// </summary>
	public bool PopCluster()
	{
		if (listCluster.Count < POP_COUNT)
			return false;

		for (int i = 0; i < listCluster.Count; i++)
			listCluster[i].SetPopFlag(true, i * POP_DELAY);
		return true;
	}

	public void InkOpenStart(bool _popped)
	{
		if (!_popped)
			return;

		foreach (Bubble bubble in listInkToColor)
			bubble.SetInk(false);
	}

	//------------------------------------------------------------------
	// 낙하
	//------------------------------------------------------------------
	/// <summary>
	/// Flags every board bubble that is not connected to row 0.
	/// </summary>
	public void CheckAnchorsStarter()
	{
		HashSet<Bubble> setLinked = new HashSet<Bubble>();
		Queue<Bubble> queue = new Queue<Bubble>();
		for (int c = 0; c < nMaxCol; c++)
		{
			Bubble bubble = GetGridBubble(0, c);
			if (bubble != null && setLinked.Add(bubble))
				queue.Enqueue(bubble);
		}

		while (queue.Count > 0)
		{
			Bubble bubble = queue.Dequeue();
			foreach (Bubble neighbour in GetNeighbours(bubble.GetRow(), bubble.GetCol()))
			{
				if (setLinked.Add(neighbour))
					queue.Enqueue(neighbour);
			}
		}

		foreach (Bubble bubble in GetBoardBubbles())
			bubble.SetDropFlag(!setLinked.Contains(bubble));
	}

	//------------------------------------------------------------------
	// 특수 버블
	//------------------------------------------------------------------
	/// <summary>
	/// Each starfish next to the popped cluster becomes a base bubble of the cluster's colour.
	/// </summary>
	public void ChangeStarfishToBase()
	{
		if (listCluster.Count < POP_COUNT)
			return;

		foreach (Bubble bubble in listStarfish)
		{
			bubble.SetBubble(BubbleType.Base, eClusterColor);
			BubbleStarfish.SetPopStarfish(true);
		}
	}

	/// <summary>
	/// Unless a starfish changed this turn, one base bubble next to a starfish becomes one.
	/// </summary>
	public void BreedStarfish()
	{
		if (BubbleStarfish.bPopStarfish)
			return;

		List<Bubble> listBase = new List<Bubble>();
		foreach (Bubble bubble in GetBoardBubbles())
		{
			if (bubble.GetBubbleType() == BubbleType.Starfish)
				listBase.AddRange(GetNeighbours(bubble.GetRow(), bubble.GetCol()).FindAll(IsPlainBase));
		}
		if (listBase.Count > 0)
			listBase[Random.Range(0, listBase.Count)].SetBubble(BubbleType.Starfish, BubbleColor.None);
	}

	/// <summary>
	/// Each switch next to the landed bubble becomes a base bubble of the landed bubble's colour.
	/// </summary>
	public void SwitchChangeToBase(int _row, int _col)
	{
		BubbleColor eColor = Catapult.Instance.GetCatapultBubble().GetColor();
		foreach (Bubble bubble in GetNeighbours(_row, _col))
		{
			if (bubble.GetBubbleType() == BubbleType.Switch)
				bubble.SetBubble(BubbleType.Base, eColor);
		}
	}

	/// <summary>
	/// Each push bubble next to the landed bubble moves one cell further away along the same line
	/// when that cell is free.
	/// </summary>
	public void CheckPushBubble(int _row, int _col)
	{
		for (int d = 0; d < 6; d++)
		{
			GetNeighbourCell(_row, _col, d, out int r, out int c);
			Bubble bubble = GetGridBubble(r, c);
			if (bubble == null || bubble.GetBubbleType() != BubbleType.Push)
				continue;

			GetNeighbourCell(r, c, d, out int nRow, out int nCol);
			if (IsCell(nRow, nCol) && GetGridBubble(nRow, nCol) == null)
				bubble.SetCell(nRow, nCol);
		}
		UpdateBoxSize();
	}

	/// <summary>
	/// Called by PlayerManager.CreateJellyfish every JELLYFISH moves.
	/// </summary>
	public void ChangeRandomBaseToJellyfish()
	{
		List<Bubble> listBase = GetBoardBubbles().FindAll(IsPlainBase);
		if (listBase.Count > 0)
			listBase[Random.Range(0, listBase.Count)].SetBubble(BubbleType.Jellyfish, BubbleColor.None);
	}

	static bool IsPlainBase(Bubble _bubble)
	{
		return _bubble.GetBubbleType() == BubbleType.Base && !_bubble.GetInk();
	}

	//------------------------------------------------------------------
	// 스테이지 클리어
	//------------------------------------------------------------------
	/// <summary>
	/// Spends every full gauge of an enabled slot for points and fires the shots left straight up
	/// as bonus bubbles, one after another; each adds points at the ceiling.
	/// </summary>
	public void ClearShootBubble()
	{
		for (int i = 0; i < 4; ++i)
		{
			if (LevelData.GetSkill(i) && SkillManager.Instance.GetSkillGage(i) >= SkillManager.Instance.GetSkillGageMax(i))
			{
				SkillManager.Instance.ResetSkillGage(i);
				ScoreManager.Instance.IncreaseScore(CLEAR_GAUGE_SCORE);
			}
		}
		StartCoroutine(ClearShootRoutine());
	}

	IEnumerator ClearShootRoutine()
	{
		while (PlayerManager.Instance.GetShowCount() > 0)
		{
			Bubble bubble = CreateBubble(BubbleType.Base, (BubbleColor)(PlayerManager.Instance.GetShowCount() % 4), objBoard.transform.parent);
			bubble.transform.position = Catapult.Instance.GetCatapultPosition();
			bubble.ShootBubble(Vector2.up);
			nClearShootCount++;
			PlayerManager.Instance.DecreaseShowCount(1);
			StartCoroutine(ClearShootFlight(bubble));
			yield return new WaitForSeconds(CLEAR_SHOOT_DELAY);
		}
	}

	IEnumerator ClearShootFlight(Bubble _bubble)
	{
		while (!_bubble.GetCollision())
			yield return null;

		ScoreManager.Instance.IncreaseScore(CLEAR_SHOOT_SCORE);
		Destroy(_bubble.gameObject);
		nClearShootCount--;
	}
}
