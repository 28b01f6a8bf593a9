using System;
using UnityEngine;

namespace SOLVITIX
{
	/// <summary>
	/// Stage result on a fail: home, retry, or continue with more shots.
	/// </summary>
	public class PopupGameOver : Popup
	{
		private static int s_nContinueCount = 0;	// continues used this stage

		Action mOnHome;
		Action mOnRetry;
		Action mOnContinue;

		public static void ResetContinueCount()
		{
			s_nContinueCount = 0;
		}

		public void Show(RectTransform _parent, int _nLevel, int _nScore, Action _onHome, Action _onRetry, Action _onContinue)
		{
			transform.SetParent(_parent);
			mOnHome = _onHome;
			mOnRetry = _onRetry;
			mOnContinue = _onContinue;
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

		public void OnClickContinue()
		{
			s_nContinueCount++;
			User.UseFreeContinueCnt++;
			mOnContinue();
			Hide();
		}
	}
}
