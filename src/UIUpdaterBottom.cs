using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Bottom bar: shots left and the four skill gauges.
/// </summary>
public class UIUpdaterBottom : MonoBehaviour
{
	Text txtShot;
	Text[] txtSkillGage = new Text[4];
	bool bInit = false;

	void Awake()
	{
		txtShot = MakeText("-Shot");
		for (int i = 0; i < txtSkillGage.Length; ++i)
			txtSkillGage[i] = MakeText("-SkillGage" + i);
	}

	public void Init()
	{
		bInit = true;
		Update();
	}

	// Waits for Init: the managers are set up in GameManager's Init state.
	void Update()
	{
		if (!bInit)
			return;

		txtShot.text = PlayerManager.Instance.GetShowCount().ToString();
		for (int i = 0; i < txtSkillGage.Length; ++i)
			txtSkillGage[i].text = SkillManager.Instance.GetSkillGage(i) + "/" + SkillManager.Instance.GetSkillGageMax(i);
	}

	Text MakeText(string _name)
	{
		GameObject objText = new GameObject(_name);
		objText.transform.SetParent(transform);
		return objText.AddComponent<Text>();
	}
}
