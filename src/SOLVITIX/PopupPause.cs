/*
 * Pause popup: Show parents it and keeps the home and resume callbacks, and each button runs its
 * callback before hiding the popup, so Show must come before any click.
 */
using System;
using UnityEngine;

namespace SOLVITIX
{
	public class PopupPause : Popup
	{
		Action mOnHome;
		Action mOnResume;

		public void Show(RectTransform _parent, Action _onHome, Action _onResume)
		{
			transform.SetParent(_parent);
			mOnHome = _onHome;
			mOnResume = _onResume;
		}

		//------------------------------------------------------------------
		// 버튼
		//------------------------------------------------------------------
		public void OnClickHome()
		{
			mOnHome();
			Hide();
		}

		public void OnClickResume()
		{
			mOnResume();
			Hide();
		}
	}
}
