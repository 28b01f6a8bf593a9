using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Top bar: stage, score and the sharks still to rescue.
/// </summary>
public class UIUpdaterTop : MonoBehaviour
{
	Text txtStage;
	Text txtScore;
	Text txtRescue;
	bool bInit = false;

	void Awake()
	{
		txtStage = MakeText("-Stage");
		txtScore = MakeText("-Score");
		txtRescue = MakeText("-Rescue");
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

		txtStage.text = "Stage " + GlobalData.nCurrentLevel;
		txtScore.text = ScoreManager.Instance.GetCurrentScore().ToString();
		txtRescue.text = PlayerManager.Instance.GetRescueCount().ToString();
	}

	Text MakeText(string _name)
	{
		GameObject objText = new GameObject(_name);
		objText.transform.SetParent(transform);
		return objText.AddComponent<Text>();
	}
}
