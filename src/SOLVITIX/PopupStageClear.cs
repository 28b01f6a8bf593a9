/*
 * Show does the stage-clear bookkeeping up front: it keeps the three callbacks, notes whether
 * level _nLevel + 1 has a level file, derives the stars from the score, stores and saves the
 * score, plays the success music and reports the clear quests. GetStar returns the stars from the
 * last Show, and each button runs its callback, then hides the popup.
 */
using System;
using UnityEngine;

namespace SOLVITIX
{
	/// <summary>
	/// Stage result on a clear: stars, best score, quest counts; Next only where the following level ships.
	/// </summary>
	public class PopupStageClear : Popup
	{
		Action mOnHome;
		Action mOnRetry;
		Action mOnNext;
		int nStar;
		bool bNext;		// the following level has a level file

		public void Show(RectTransform _parent, int _nLevel, int _nScore, Action _onHome, Action _onRetry, Action _onNext)
		{
			transform.SetParent(_parent);
			mOnHome = _onHome;
			mOnRetry = _onRetry;
			mOnNext = _onNext;
			bNext = LevelData.HasLevel(_nLevel + 1);

			nStar = Stage.GetStarByScore(_nLevel, _nScore);
			Stage.SetScore(_nLevel, _nScore);
			Stage.Save();

			Sound.PlayBgm(Sound.eType.BG_RESULT_SUCCESS);

			QuestDaily.QuestComplet(QuestDaily.DAILY_TYPE.CLEAR_STAGE);
			QuestMission.QuestComplet(QuestMission.MISSION_TYPE.CLEAR_STAGE);
			// For example, a score of 4000 completes both 3000-score quests but not the 5000 one,
			// and 5000 or more completes all three score quests.
			if (_nScore >= 3000)
			{
				QuestDaily.QuestComplet(QuestDaily.DAILY_TYPE.CLEAR_STAGE_SCORE3000);
				QuestMission.QuestComplet(QuestMission.MISSION_TYPE.CLEAR_STAGE_SCORE);
			}
			if (_nScore >= 5000)
				QuestDaily.QuestComplet(QuestDaily.DAILY_TYPE.CLEAR_STAGE_SCORE5000);
			if (nStar == 3)
			{
				QuestDaily.QuestComplet(QuestDaily.DAILY_TYPE.CLEAR_STAGE_STAR);
				QuestMission.QuestComplet(QuestMission.MISSION_TYPE.CLEAR_STAGE_STAR);
			}
		}

		public int GetStar()
		{
			return nStar;
		}

		//------------------------------------------------------------------
		// 버튼
		//------------------------------------------------------------------
		public void OnClickHome()
		{
			mOnHome();
			Hide();
		}

		public void OnClickRetry()
		{
			mOnRetry();
			Hide();
		}

		public void OnClickNext()
		{
			// Without a next level, the press neither calls mOnNext nor hides, so the popup stays
			// open.
			if (!bNext)
				return;

			mOnNext();
			Hide();
		}
	}
}
