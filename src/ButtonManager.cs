using UnityEngine;

/// <summary>
/// In-game buttons: skills, swap, the extra-bubble item, and the pause popup in use.
/// </summary>
public class ButtonManager : MonoBehaviour
{
	private static ButtonManager s_Instance = null;
	public static ButtonManager Instance { get { return s_Instance; } }

	public bool bPurchaseCheck = false;				// a purchase is in progress
	public SOLVITIX.PopupPause objPopupPause = null;	// the open pause popup

	public void InitInstance()
	{
		s_Instance = this;
	}

	public void Init()
	{
		bPurchaseCheck = false;
		objPopupPause = null;
	}

	public void OnClickSkill(int _nSlot)
	{
		SkillManager.Instance.OnClickSkill(_nSlot);
	}

	public void OnClickSwap()
	{
		Catapult.Instance.OnClickSwap();
	}

	/// <summary>
	/// Uses one extra-bubble item (ITEM1) when one is owned and it is not on yet.
	/// </summary>
	public void OnClickItem()
	{
		if (SOLVITIX.Item.GetCnt(SOLVITIX.Item.eItem.ITEM1) <= 0 || PlayerManager.Instance.GetItemExtraBubble())
			return;

		SOLVITIX.Item.AddCnt(SOLVITIX.Item.eItem.ITEM1, -1);
		SOLVITIX.Item.Save();
		PlayerManager.Instance.SetItemExtraBubble(true);
		SOLVITIX.Sound.PlayEff(SOLVITIX.Sound.eType.FX_USE_ITEM);
		QuestMission.QuestComplet(QuestMission.MISSION_TYPE.USE_ITEM1);
	}
}
