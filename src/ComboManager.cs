using UnityEngine;

/// <summary>
/// Counts consecutive matching shots and shows the combo effect and voice.
/// </summary>
public class ComboManager : MonoBehaviour
{
	public enum ComboType
	{
		Increase,
		Keep,
		False,
	}

	private static ComboManager s_Instance = null;
	public static ComboManager Instance { get { return s_Instance; } }

	int nComboCount;

	public void InitInstance()
	{
		s_Instance = this;
	}

	public void Init()
	{
		nComboCount = 0;
	}

	public void ComboProcess(ComboType _type)
	{
		if (_type == ComboType.Increase)
			nComboCount++;
		else if (_type == ComboType.False)
			nComboCount = 0;
	}

	public int GetComboCount()
	{
		return nComboCount;
	}

	/// <summary>
	/// From combo 2: the effect, and a voice from FX_GOOD up by one a combo, at most FX_FANTASTIC.
	/// </summary>
	public void ShowComboEffect()
	{
		if (nComboCount < 2)
			return;

		GameObject objCombo = (GameObject)Instantiate(Resources.Load("Prefabs/Ingame/combo", typeof(GameObject)), GlobalData.objGameUICombo.transform);
		Animator ani = objCombo.GetComponent<Animator>();
		ani.enabled = true;
		Destroy(objCombo, ani.GetCurrentAnimatorStateInfo(0).length);

		int nVoice = Mathf.Min((int)SOLVITIX.Sound.eType.FX_GOOD + nComboCount - 2, (int)SOLVITIX.Sound.eType.FX_FANTASTIC);
		SOLVITIX.Sound.PlayEff((SOLVITIX.Sound.eType)nVoice);
	}
}
