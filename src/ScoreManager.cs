using UnityEngine;

/// <summary>
/// The round's score.
/// </summary>
public class ScoreManager : MonoBehaviour
{
	const int POP_SCORE = 10;
	const int DROP_SCORE = 20;
	const int COMBO_SCORE = 10;

	private static ScoreManager s_Instance = null;
	public static ScoreManager Instance { get { return s_Instance; } }

	int nCurrentScore;

	public void InitInstance()
	{
		s_Instance = this;
	}

	public void Init()
	{
		nCurrentScore = 0;
	}

	public int GetCurrentScore()
	{
		return nCurrentScore;
	}

	public void IncreaseComboScore(int _nCombo)
	{
		nCurrentScore += _nCombo * COMBO_SCORE;
	}

	/// <summary>
	/// Popped bubbles (by a match or a skill) give POP_SCORE, dropped ones DROP_SCORE.
	/// </summary>
	public void IncreaseBubbleScore(BubblePopType _type)
	{
		nCurrentScore += (_type == BubblePopType.Drop) ? DROP_SCORE : POP_SCORE;
	}

	public void IncreaseScore(int _nScore)
	{
		nCurrentScore += _nScore;
	}
}
