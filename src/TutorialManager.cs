using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// In-game tutorial read from Data/Tutorial/tutorial_&lt;id&gt;.xml: a list of steps (shoot, swap or
/// text), each with its texts and, for a shoot step, its target (all or row,col cells).
/// GameManager's Ready state drives it: taps move through the texts, a shot or a swap ends its step.
/// </summary>
public class TutorialManager : MonoBehaviour
{
	const float TEXT_SHOW_TIME = 0.3f;

	class Step
	{
		public string szType;
		public List<int> listText = new List<int>();
		public bool bTargetAll;
		public List<string> listTarget = new List<string>();	// "row,col"
	}

	private static TutorialManager s_Instance = null;

	public static TutorialManager Instance
	{
		get
		{
			return s_Instance;
		}
	}

	List<Step> listStep = new List<Step>();
	int nStep;
	int nText;
	bool bTutorial;
	bool bEndTutorial;
	bool bSwap;
	float fTextTime;
	Text textTutorial;

	public void InitInstance()
	{
		s_Instance = this;
	}

	public void Init()
	{
		listStep.Clear();
		bTutorial = false;
		bEndTutorial = false;
		bSwap = false;
	}

	void Update()
	{
		if (bTutorial)
			fTextTime += Time.deltaTime;
	}

	//------------------------------------------------------------------
	// 데이터
	//------------------------------------------------------------------
	public int GetTutorialXMLID(int _stage, int _move)
	{
		return SOLVITIX.Tutorial.GetTutorialXMLID(_stage, _move);
	}

	/// <summary>
	/// &lt;step type="shoot" target="all"&gt; holds &lt;text id="n"/&gt; and, without target="all",
	/// &lt;cell row="r" col="c"/&gt; targets.
	/// </summary>
	public void SetTutorialData(int _id)
	{
		XmlDocument xml = new XmlDocument();
		xml.LoadXml(SOLVITIX.DataMgr.FileLoad("Tutorial/tutorial_" + _id + ".xml"));

		listStep.Clear();
		foreach (XmlElement node in xml.DocumentElement.GetElementsByTagName("step"))
		{
			Step step = new Step();
			step.szType = node.GetAttribute("type");
			step.bTargetAll = node.GetAttribute("target") == "all";

			foreach (XmlElement text in node.GetElementsByTagName("text"))
				step.listText.Add(int.Parse(text.GetAttribute("id")));

			foreach (XmlElement cell in node.GetElementsByTagName("cell"))
				step.listTarget.Add(cell.GetAttribute("row") + "," + cell.GetAttribute("col"));

			listStep.Add(step);
		}
	}

	//------------------------------------------------------------------
	// 진행
	//------------------------------------------------------------------
	public void TutorialInit()
	{
		bTutorial = true;
		bEndTutorial = false;

		GameObject objText = new GameObject("-Tutorial");
		objText.transform.SetParent(GlobalData.canvasGameUI.transform);
		textTutorial = objText.AddComponent<Text>();

		StartStep(0);
	}

	/// <summary>
	/// The next text, then the next step, then the end. A swap step waits on its last text
	/// until the player has swapped, and a swap moves it on from any text.
	/// </summary>
	public void TutorialNext()
	{
		Step step = listStep[nStep];

		if (step.szType == "swap" && bSwap)
		{
			StartStep(nStep + 1);
		}
		else if (nText < step.listText.Count - 1)
		{
			nText++;
			ShowText();
		}
		else if (step.szType != "swap")
		{
			StartStep(nStep + 1);
		}
	}

	void StartStep(int _step)
	{
		nStep = _step;
		nText = 0;
		bSwap = false;

		if (nStep < listStep.Count)
		{
			ShowText();
		}
		else
		{
			bTutorial = false;
			bEndTutorial = true;
			Destroy(textTutorial.gameObject);
		}
	}

	void ShowText()
	{
		textTutorial.text = SOLVITIX.TextData.GetText(listStep[nStep].listText[nText]);
		fTextTime = 0;
	}

	public void SetSwapTutorial()
	{
		bSwap = true;
	}

	//------------------------------------------------------------------
	// 상태
	//------------------------------------------------------------------
	public bool IsTutorial()
	{
		return bTutorial;
	}

	public bool GetEndTutorial()
	{
		return bEndTutorial;
	}

	public void SetEndTutorial(bool _end)
	{
		bEndTutorial = _end;
	}

	public bool IsTutorialShoot()
	{
		return bTutorial && listStep[nStep].szType == "shoot";
	}

	public bool IsTutorialSwap()
	{
		return bTutorial && listStep[nStep].szType == "swap";
	}

	public bool IsLastText()
	{
		return bTutorial && nText == listStep[nStep].listText.Count - 1;
	}

	/// <summary>
	/// The current text counts as fully shown TEXT_SHOW_TIME seconds after it appeared.
	/// </summary>
	public bool IsTutorialComplet()
	{
		return fTextTime >= TEXT_SHOW_TIME;
	}

	public bool IsTutorialTargetAllBubble()
	{
		return bTutorial && listStep[nStep].bTargetAll;
	}

	public bool IsTutorialTargetBubble(int _row, int _col)
	{
		return bTutorial && listStep[nStep].listTarget.Contains(_row + "," + _col);
	}
}
