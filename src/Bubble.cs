using UnityEngine;
using UnityEngine.UI;

public enum BubbleType { Base, Rescue, Plus, Minus, Star, SkillRed, SkillYellow, SkillBlue, Starfish, Octopus, Jellyfish, Switch, Push }
public enum BubbleColor { Red, Yellow, Green, Blue, Purple, None }
public enum BubblePopType { Pop, Skill, Drop }

/// <summary>
/// One bubble: in the catapult or in flight (untagged), on the board (tag Bubble, child of its
/// cell), popping (tag PopBubble) or falling (tag DropBubble).
/// </summary>
public class Bubble : MonoBehaviour
{
	const float SHOOT_SPEED = 1800f;
	const float SHOOT_STEP = 8f;
	const float DROP_GRAVITY = 3000f;
	static readonly int[] SKILL_CODE = { 10001, 10100, 11111 };	// SkillRed, SkillYellow, SkillBlue

	BubbleType eType;
	BubbleColor eColor;
	int nRow = -1;
	int nCol = -1;
	bool bSkillBubble;
	bool bInk;

	// 비행
	bool bMoving;
	bool bCollision;
	bool bReflect;
	int nReflectCount;
	int nReflectEffectCount;
	Vector3 v3Dir;
	Bubble mLastCollisionBubble;

	// 팝, 낙하
	bool bPopFlag;
	bool bPopStart;
	float fPopDelay;
	BubblePopType ePopType;
	bool bDropFlag;
	bool bDropStart;
	float fDropSpeed;

	public void SetBubble(BubbleType _type, BubbleColor _color)
	{
		eType = _type;
		eColor = _color;
		UpdateLook();
	}

	public BubbleType GetBubbleType() { return eType; }
	public BubbleColor GetColor() { return eColor; }
	public int GetRow() { return nRow; }
	public int GetCol() { return nCol; }

	public void SetSkillBubble(bool _skill) { bSkillBubble = _skill; }
	public bool IsSkillBubble() { return bSkillBubble; }

	/// <summary>
	/// Ink hides the colour: an inked bubble matches nothing until it is washed.
	/// </summary>
	public void SetInk(bool _ink)
	{
		bInk = _ink;
		UpdateLook();
	}

	public bool GetInk() { return bInk; }

	void UpdateLook()
	{
		GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Bubble/bubble_" + eType + "_" + (bInk ? "Ink" : eColor.ToString()));
	}

	/// <summary>
	/// Makes this a board bubble in cell (_row, _col).
	/// </summary>
	public void SetCell(int _row, int _col)
	{
		nRow = _row;
		nCol = _col;
		tag = "Bubble";
		transform.SetParent(BubbleManager.listBoxGrid[_row * BubbleManager.nMaxCol + _col].transform, false);
		transform.localPosition = Vector3.zero;
	}

	void Update()
	{
		if (bMoving)
			Fly(SHOOT_SPEED * Time.deltaTime);

		if (bPopStart)
		{
			fPopDelay -= Time.deltaTime;
			if (fPopDelay <= 0)
				PopEnd();
		}

		if (bDropStart)
			Fall();
	}

	//------------------------------------------------------------------
	// 발사, 충돌
	//------------------------------------------------------------------
	public void ShootBubble(Vector2 _dir)
	{
		v3Dir = _dir.normalized;
		bCollision = false;
		bMoving = true;
	}

	/// <summary>
	/// Moves in small steps; stops on touching a board bubble or (not in reflect mode) the ceiling.
	/// In reflect mode it bounces off all four screen edges, each bounce counted.
	/// </summary>
	void Fly(float _distance)
	{
		for (float f = 0; f < _distance && bMoving; f += SHOOT_STEP)
		{
			Vector3 v3Pos = transform.position + v3Dir * Mathf.Min(SHOOT_STEP, _distance - f);
			if (BubbleManager.BounceWall(ref v3Pos, ref v3Dir, bReflect) && bReflect)
				nReflectEffectCount++;
			transform.position = v3Pos;

			Bubble target = BubbleManager.Instance.FindTouchBubble(v3Pos, v3Dir);
			if (target != null || (!bReflect && BubbleManager.Instance.IsCeiling(v3Pos.y)))
			{
				bCollision = true;
				mLastCollisionBubble = target;
				bMoving = false;
				if (bReflect)
					nReflectCount++;
			}
		}
	}

	public bool GetisMoving() { return bMoving; }
	public bool GetCollision() { return bCollision; }
	public void SetCollision(bool _collision) { bCollision = _collision; }
	public Bubble GetLastCollisionBubble() { return mLastCollisionBubble; }
	public Vector3 GetLastShootDir() { return v3Dir; }

	public void SetReflect(bool _reflect)
	{
		bReflect = _reflect;
		nReflectCount = 0;
		nReflectEffectCount = 0;
	}

	public int GetReflectCount() { return nReflectCount; }
	public int GetReflectEffectCount() { return nReflectEffectCount; }

	/// <summary>
	/// Snaps the stopped bubble into the nearest free cell next to the board and makes it a board
	/// bubble.
	/// </summary>
	public void CollisionBubble()
	{
		bMoving = false;
		int nCell = BubbleManager.Instance.GetSnapCell(transform.position);
		SetCell(nCell / BubbleManager.nMaxCol, nCell % BubbleManager.nMaxCol);
		BubbleManager.Instance.UpdateBoxSize();
	}

	/// <summary>
	/// A hit that the target handles itself (specials); false leaves the shot to land as usual.
	/// </summary>
	public bool BubbleLastCollisionProcess(Bubble _shot)
	{
		switch (eType)
		{
			case BubbleType.Star:
				BubbleStar.StarPop(this, _shot);
				return true;
			case BubbleType.SkillRed:
			case BubbleType.SkillYellow:
			case BubbleType.SkillBlue:
				SkillProcess.StartSkillProcess(SKILL_CODE[eType - BubbleType.SkillRed], nRow, nCol);
				SetPopFlag(true, 0);
				_shot.BubblePop(BubblePopType.Skill);
				return true;
			case BubbleType.Octopus:
				BubbleOctopus.Spray(_shot);
				return true;
		}
		return false;
	}

	//------------------------------------------------------------------
	// 팝
	//------------------------------------------------------------------
	public void SetPopFlag(bool _flag, float _delay)
	{
		bPopFlag = _flag;
		fPopDelay = _delay;
	}

	public bool GetPopFlag() { return bPopFlag; }

	/// <summary>
	/// Starts the pop of a flagged bubble; it ends after its delay.
	/// </summary>
	public void PopStarter(BubblePopType _type)
	{
		if (!bPopFlag || bPopStart)
			return;

		bPopStart = true;
		ePopType = _type;
		tag = "PopBubble";
	}

	void PopEnd()
	{
		ScoreManager.Instance.IncreaseBubbleScore(ePopType);
		if (eColor != BubbleColor.None)
		{
			SkillManager.Instance.IncreaseSkillGage(eColor);
			QuestDaily.QuestComplet(QuestDaily.DAILY_TYPE.BUBBLE_ACCRUE1 + (int)eColor);
			QuestMission.QuestComplet(QuestMission.MISSION_TYPE.BUBBLE_ACCRUE1 + (int)eColor);
		}

		if (eType == BubbleType.Rescue)
			BubbleRescue.Rescue(this);
		else if (eType == BubbleType.Plus)
			PlayerManager.Instance.AddPlusMinus(1);
		else if (eType == BubbleType.Minus)
			PlayerManager.Instance.AddPlusMinus(-1);

		bPopStart = false;
		bPopFlag = false;
		Destroy(gameObject);
	}

	/// <summary>
	/// Pops this bubble at once, without points (a shot that is used up).
	/// </summary>
	public void BubblePop(BubblePopType _type)
	{
		bMoving = false;
		bPopFlag = false;
		tag = "PopBubble";
		Destroy(gameObject);
	}

	//------------------------------------------------------------------
	// 낙하
	//------------------------------------------------------------------
	public void SetDropFlag(bool _flag) { bDropFlag = _flag; }
	public bool GetDropFlag() { return bDropFlag; }

	/// <summary>
	/// Starts the fall of a bubble flagged by CheckAnchorsStarter.
	/// </summary>
	public void BubbleDropStart()
	{
		if (!bDropFlag || bDropStart)
			return;

		bDropStart = true;
		fDropSpeed = 0;
		tag = "DropBubble";
		transform.SetParent(GameObject.Find("-GameUI_Map").transform, true);
	}

	public void BubbleDrop()
	{
		bDropFlag = true;
		BubbleDropStart();
	}

	void Fall()
	{
		fDropSpeed += DROP_GRAVITY * Time.deltaTime;
		transform.position += Vector3.down * (fDropSpeed * Time.deltaTime);
		if (transform.position.y > -BubbleManager.fBubbleSize)
			return;

		ScoreManager.Instance.IncreaseBubbleScore(BubblePopType.Drop);
		if (eType == BubbleType.Rescue)
			BubbleRescue.Rescue(this);

		bDropStart = false;
		bDropFlag = false;
		Destroy(gameObject);
	}
}
