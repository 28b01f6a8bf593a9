using UnityEngine;

/// <summary>
/// The four skill slots: gauges filled by popped bubbles of the slot's colour, and the skill the
/// player has selected for the next shot.
/// </summary>
public class SkillManager : MonoBehaviour
{
	/// <summary>
	/// Slots 0-3, in the order of BubbleColor's base colours and of USE_SKILL1-4.
	/// </summary>
	public enum SkillColor
	{
		Red,
		Yellow,
		Green,
		Blue,
	}

	const int SKILL_GAGE_MAX = 10;
	static readonly int[] SKILL_CODE = { 10001, 10100, 10010, 11111 };

	private static SkillManager s_Instance = null;

	public static SkillManager Instance
	{
		get
		{
			return s_Instance;
		}
	}

	int[] nSkillGage = new int[4];
	bool bSkill;
	SkillColor eSkillColor;

	public void InitInstance()
	{
		s_Instance = this;
	}

	public void Init()
	{
		for (int i = 0; i < nSkillGage.Length; i++)
			nSkillGage[i] = 0;

		bSkill = false;
	}

	//------------------------------------------------------------------
	// 게이지
	//------------------------------------------------------------------
	/// <summary>
	/// A popped base bubble of Red, Yellow, Green or Blue adds one to that slot when the level
	/// enables it; Purple and colourless bubbles fill nothing.
	/// </summary>
	public void IncreaseSkillGage(BubbleColor _color)
	{
		if (_color > BubbleColor.Blue)
			return;

		int nSlot = (int)_color;
		if (LevelData.GetSkill(nSlot) && nSkillGage[nSlot] < GetSkillGageMax(nSlot))
			nSkillGage[nSlot]++;
	}

	public int GetSkillGage(int _index)
	{
		return nSkillGage[_index];
	}

	public int GetSkillGageMax(int _index)
	{
		return SKILL_GAGE_MAX;
	}

	public void ResetSkillGage(int _index)
	{
		nSkillGage[_index] = 0;
	}

	//------------------------------------------------------------------
	// 스킬 선택
	//------------------------------------------------------------------
	/// <summary>
	/// Selects the slot's skill only in Ready, with the slot enabled and full and no skill selected
	/// yet; otherwise nothing changes.
	/// </summary>
	public void OnClickSkill(int _index)
	{
		if (GameManager.GetGameState() != GameManager.GameState.Ready || bSkill)
			return;

		if (!LevelData.GetSkill(_index) || nSkillGage[_index] < GetSkillGageMax(_index))
			return;

		bSkill = true;
		eSkillColor = (SkillColor)_index;
		nSkillGage[_index] = 0;

		Catapult.Instance.ReloadSkillBubble();
		SOLVITIX.Sound.PlayEff(SOLVITIX.Sound.eType.FX_ACTIVATE_SKILL);
		ParticleManager.Instance.ParticleSkillUse(eSkillColor);

		QuestDaily.QuestComplet(QuestDaily.DAILY_TYPE.USE_SKILL1 + _index);
		QuestMission.QuestComplet(QuestMission.MISSION_TYPE.USE_SKILL1 + _index);
	}

	public bool GetIsSkill()
	{
		return bSkill;
	}

	public bool GetIsSkillColor(SkillColor _color)
	{
		return bSkill && eSkillColor == _color;
	}

	/// <summary>
	/// The selected skill's code, 0 when none is selected.
	/// </summary>
	public int GetSkillCode()
	{
		return bSkill ? SKILL_CODE[(int)eSkillColor] : 0;
	}

	/// <summary>
	/// Clears the selection and the skill mark of a catapult bubble that is still alive (a spent
	/// bubble is destroyed, so Unity's null check is used rather than ?.).
	/// </summary>
	public void ResetSkill()
	{
		Bubble bubble = Catapult.Instance.GetCatapultBubble();
		if (bubble != null)
			bubble.SetSkillBubble(false);

		bSkill = false;
	}

	//------------------------------------------------------------------
	// 반사 (10010)
	//------------------------------------------------------------------
	/// <summary>
	/// Bubble hits after which the skill shot ends: 3 for 10010, 0 for the others.
	/// </summary>
	public int GetSkillReflect(int _code)
	{
		return _code == 10010 ? 3 : 0;
	}

	/// <summary>
	/// Edge bounces after which the skill shot ends: 2 for 10010, 0 for the others.
	/// </summary>
	public int GetSkillReflectEffect(int _code)
	{
		return _code == 10010 ? 2 : 0;
	}
}
