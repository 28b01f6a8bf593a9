using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs a skill on the board: flags the bubbles of the skill's pattern for popping and shows the
/// skill effects, which remove themselves from the skill-effect layer when they end.
/// </summary>
public class SkillProcess : MonoBehaviour
{
	const float POP_DELAY = 0.1f;
	const float EFFECT_TIME = 1.0f;
	const float WHALE_TIME = 3.0f;

	private static SkillProcess s_Instance = null;

	public static SkillProcess Instance
	{
		get
		{
			return s_Instance;
		}
	}

	int nSkillCount;

	public void InitInstance()
	{
		s_Instance = this;
	}

	public void Init()
	{
		nSkillCount = 0;
	}

	//------------------------------------------------------------------
	// 스킬 패턴
	//------------------------------------------------------------------
	/// <summary>
	/// 10001 the cell and its six neighbours, 10100 the cell's row, 11111 the lowest three rows
	/// holding bubbles; 10010 flags nothing (GameManager pops the bubble it hits).
	/// </summary>
	public static void StartSkillProcess(int _code, int _row, int _col)
	{
		BubbleManager manager = BubbleManager.Instance;
		List<Bubble> listPop = new List<Bubble>();
		SkillManager.SkillColor eColor = SkillManager.SkillColor.Green;

		switch (_code)
		{
			case 10001:
				eColor = SkillManager.SkillColor.Red;
				listPop.Add(manager.GetGridBubble(_row, _col));
				listPop.AddRange(manager.GetNeighbours(_row, _col));
				break;
			case 10100:
				eColor = SkillManager.SkillColor.Yellow;
				for (int c = 0; c < BubbleManager.nMaxCol; c++)
					listPop.Add(manager.GetGridBubble(_row, c));
				break;
			case 11111:
				eColor = SkillManager.SkillColor.Blue;
				int nRows = 0;
				for (int r = manager.GetRowCount() - 1; r >= 0 && nRows < 3; r--)
				{
					bool bFound = false;
					for (int c = 0; c < BubbleManager.nMaxCol; c++)
					{
						Bubble bubble = manager.GetGridBubble(r, c);
						if (bubble != null)
						{
							listPop.Add(bubble);
							bFound = true;
						}
					}
					if (bFound)
						nRows++;
				}
				break;
		}

		foreach (Bubble bubble in listPop)
		{
			if (bubble != null)
				bubble.SetPopFlag(true, POP_DELAY);
		}

		s_Instance.SkillEffect(_row, _col, eColor, 0);
	}

	//------------------------------------------------------------------
	// 이펙트
	//------------------------------------------------------------------
	/// <summary>
	/// Each skill's effect starts here, with the colour's FX (FX_RED_SKILL ... FX_BLUE_SKILL follow the slot order).
	/// </summary>
	public void SkillEffect(int _row, int _col, SkillManager.SkillColor _color, float _delay)
	{
		SOLVITIX.Sound.PlayEff((SOLVITIX.Sound.eType)((int)SOLVITIX.Sound.eType.FX_RED_SKILL + (int)_color));
		GameObject objEffect = (GameObject)Instantiate(Resources.Load("Prefabs/Skill/skill_" + _color.ToString().ToLower(), typeof(GameObject)), GlobalData.objGameUISkillEffect.transform);
		objEffect.transform.position = BubbleManager.listBoxGrid[_row * BubbleManager.nMaxCol + _col].transform.position;

		StartEffect(objEffect, _delay, EFFECT_TIME);
	}

	/// <summary>
	/// The whale sits at _pos; its mouth "whale_skill_mouth" (GameManager finds it by name and pulls
	/// the flagged bubbles into it) waits at the catapult until the whale leaves.
	/// </summary>
	public void SkillEffectWhale(Vector3 _pos, Transform _parent, float _delay)
	{
		GameObject objWhale = (GameObject)Instantiate(Resources.Load("Prefabs/Skill/skill_whale", typeof(GameObject)), _parent);
		objWhale.transform.position = _pos;

		GameObject objMouth = new GameObject("whale_skill_mouth");
		objMouth.transform.SetParent(objWhale.transform);
		objMouth.transform.position = Catapult.Instance.GetCatapultPosition();

		StartEffect(objWhale, _delay, WHALE_TIME);
	}

	/// <summary>
	/// The effect counts as running from now: it stays hidden for _delay, shows for _time, then
	/// is destroyed with its children.
	/// </summary>
	void StartEffect(GameObject _obj, float _delay, float _time)
	{
		nSkillCount++;
		StartCoroutine(EffectRoutine(_obj, _delay, _time));
	}

	IEnumerator EffectRoutine(GameObject _obj, float _delay, float _time)
	{
		if (_delay > 0)
		{
			_obj.SetActive(false);
			yield return new WaitForSeconds(_delay);
			_obj.SetActive(true);
		}

		yield return new WaitForSeconds(_time);

		Destroy(_obj);
		nSkillCount--;
	}

	//------------------------------------------------------------------
	// 실행 중인 이펙트 수
	//------------------------------------------------------------------
	public void ResetSkillCount()
	{
		nSkillCount = 0;
	}

	public void SetSkillCount(int _count)
	{
		nSkillCount = _count;
	}

	public int GetSkillCount()
	{
		return nSkillCount;
	}
}
