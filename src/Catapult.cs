using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The launcher: the current bubble (shot next), the next bubble, the extra bubble of the item,
/// aiming with the guide trace and the swap of current and next.
/// </summary>
public class Catapult : MonoBehaviour
{
	const float SWAP_TIME = 0.3f;
	const float MIN_DEGREE = 16f;
	const float MAX_DEGREE = 164f;
	const float TRACE_STEP = 8f;
	const int TRACE_MAX = 400;
	static readonly Vector3 NEXT_POS = new Vector3(-110, -40, 0);
	static readonly Vector3 EXTRA_POS = new Vector3(-180, -40, 0);

	private static Catapult s_Instance = null;
	public static Catapult Instance { get { return s_Instance; } }

	Bubble mCurrent;
	Bubble mNext;
	Bubble mExtra;
	bool bSpawn;
	bool bCreateStartBubble;
	bool bDraw;
	bool bSwap;
	float fSwapTime;
	Vector2 v2GuideDir;
	Bubble mLastTarget;
	bool bSkillReady;
	bool bSkillPopReady;
	Vector3 v3SkillGreenDir;

	public void InitInstance()
	{
		s_Instance = this;
	}

	public void Init()
	{
		mCurrent = mNext = mExtra = null;
		bSpawn = bCreateStartBubble = bDraw = bSwap = false;
		v2GuideDir = Vector2.up;
		mLastTarget = null;
		bSkillReady = bSkillPopReady = false;
	}

	void Update()
	{
		if (bDraw)
			Aim();

		if (bSwap)
		{
			fSwapTime += Time.deltaTime;
			mCurrent.transform.localPosition = Vector3.Lerp(Vector3.zero, NEXT_POS, fSwapTime / SWAP_TIME);
			mNext.transform.localPosition = Vector3.Lerp(NEXT_POS, Vector3.zero, fSwapTime / SWAP_TIME);
			if (fSwapTime >= SWAP_TIME)
			{
				Bubble swap = mCurrent;
				mCurrent = mNext;
				mNext = swap;
				bSwap = false;
			}
		}
	}

	//------------------------------------------------------------------
	// 장전: only when armed, only into empty slots, only while shots are left to load.
	//------------------------------------------------------------------
	public void SetSpawn(bool _spawn)
	{
		bSpawn = _spawn;
	}

	public void CreateCatapultStartBubble()
	{
		if (!bSpawn)
			return;

		mCurrent = LoadBubble(Vector3.zero);
		CreateCatapultBubble();
		bCreateStartBubble = true;
	}

	/// <summary>
	/// Fills the current slot: the next bubble moves in (and the extra one to next), or a new one.
	/// </summary>
	public void ReloadBubble()
	{
		if (!bSpawn || mCurrent != null)
			return;

		if (mNext != null)
		{
			mCurrent = mNext;
			mCurrent.transform.localPosition = Vector3.zero;
			mNext = mExtra;
			mExtra = null;
			if (mNext != null)
				mNext.transform.localPosition = NEXT_POS;
		}
		else
		{
			mCurrent = LoadBubble(Vector3.zero);
		}
	}

	/// <summary>
	/// Fills the next slot and, while the item is on, the extra slot; ends the armed refill.
	/// </summary>
	public void CreateCatapultBubble()
	{
		if (!bSpawn)
			return;

		if (mNext == null)
			mNext = LoadBubble(NEXT_POS);
		if (mExtra == null && PlayerManager.Instance.GetItemExtraBubble())
			mExtra = LoadBubble(EXTRA_POS);
		bSpawn = false;
	}

	Bubble LoadBubble(Vector3 _localPos)
	{
		if (PlayerManager.Instance.GetShootCount() <= 0)
			return null;

		List<BubbleColor> listColor = BubbleManager.Instance.GetBoardColors();
		Bubble bubble = BubbleManager.Instance.CreateBubble(BubbleType.Base, listColor[Random.Range(0, listColor.Count)], transform);
		bubble.transform.localPosition = _localPos;
		PlayerManager.Instance.DecreaseShootCount();
		return bubble;
	}

	/// <summary>
	/// Recolours loaded bubbles whose colour has left the board.
	/// </summary>
	public void NotColorCheck()
	{
		List<BubbleColor> listColor = BubbleManager.Instance.GetBoardColors();
		foreach (Bubble bubble in new Bubble[] { mCurrent, mNext, mExtra })
		{
			if (bubble != null && !listColor.Contains(bubble.GetColor()))
				bubble.SetBubble(BubbleType.Base, listColor[Random.Range(0, listColor.Count)]);
		}
	}

	public bool GetCreateStartBubble() { return bCreateStartBubble; }
	public bool GetCatapultReady() { return mCurrent != null; }

	/// <summary>
	/// The current bubble, or the shot bubble until ClearCatapultBubble.
	/// </summary>
	public Bubble GetCatapultBubble() { return mCurrent; }
	public void ClearCatapultBubble() { mCurrent = null; }
	public Bubble GetCatapultExtraBubble2() { return mExtra; }
	public Vector3 GetCatapultPosition() { return transform.position; }

	//------------------------------------------------------------------
	// 조준
	//------------------------------------------------------------------
	public void SetDraw(bool _draw)
	{
		bDraw = _draw;
		if (bDraw)
			Aim();
	}

	/// <summary>
	/// Aims at the pointer (mapped like GameManager does), kept within MIN..MAX_DEGREE, and traces
	/// the flight with its wall bounces to the bubble it would hit.
	/// </summary>
	void Aim()
	{
		RectTransform rtMap = GameObject.Find("-GameUI_Map").GetComponent<RectTransform>();
		Vector3 v3Mouse = RectTransformUtility.WorldToScreenPoint(Camera.main, Input.mousePosition);
		v3Mouse.x = v3Mouse.x * rtMap.localScale.x * rtMap.rect.width / Screen.width;
		v3Mouse.y = v3Mouse.y * rtMap.localScale.y * rtMap.rect.height / Screen.height;

		float fDegree = MathHelper.MathDegree.Vector2ToDegree(v3Mouse - transform.position);
		if (fDegree < -90)
			fDegree = MAX_DEGREE;
		v2GuideDir = MathHelper.MathDegree.DegreeToVector2(Mathf.Clamp(fDegree, MIN_DEGREE, MAX_DEGREE));

		Vector3 v3Pos = transform.position;
		Vector3 v3Dir = v2GuideDir;
		mLastTarget = null;
		for (int i = 0; i < TRACE_MAX && mLastTarget == null && !BubbleManager.Instance.IsCeiling(v3Pos.y); i++)
		{
			v3Pos += v3Dir * TRACE_STEP;
			BubbleManager.BounceWall(ref v3Pos, ref v3Dir, false);
			mLastTarget = BubbleManager.Instance.FindTouchBubble(v3Pos, v3Dir);
		}
	}

	public Vector2 GetGuideNorDirection() { return v2GuideDir; }
	public Bubble GetLastTargetBubble() { return mLastTarget; }

	//------------------------------------------------------------------
	// 교체
	//------------------------------------------------------------------
	/// <summary>
	/// The tap on the catapult: swaps current and next while the current one waits in the
	/// catapult.
	/// </summary>
	public void OnClickSwap()
	{
		if (bSwap || mCurrent == null || mNext == null || mCurrent.transform.parent != transform || mCurrent.GetisMoving())
			return;

		bSwap = true;
		fSwapTime = 0;
	}

	public bool GetCatapultSwap() { return bSwap; }

	/// <summary>
	/// Marks the current bubble as the skill bubble while a skill is selected.
	/// </summary>
	public void ReloadSkillBubble()
	{
		foreach (Bubble bubble in new Bubble[] { mCurrent, mNext, mExtra })
		{
			if (bubble != null)
				bubble.SetSkillBubble(bubble == mCurrent && SkillManager.Instance.GetIsSkill());
		}
	}

	//------------------------------------------------------------------
	// 스킬 상태
	//------------------------------------------------------------------
	public void SetSkillReady(bool _ready) { bSkillReady = _ready; }
	public bool GetSkillReady() { return bSkillReady; }
	public void SetSkillPopReady(bool _ready) { bSkillPopReady = _ready; }
	public bool GetSkillPopReady() { return bSkillPopReady; }
	public void SetSkillGreenDir(Vector3 _dir) { v3SkillGreenDir = _dir; }
	public Vector3 GetSkillGreenDir() { return v3SkillGreenDir; }
}
