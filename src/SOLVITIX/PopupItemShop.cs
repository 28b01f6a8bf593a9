namespace SOLVITIX
{
	public class PopupItemShop : Popup
	{
		public static bool bFreeUse = false;	// a free use of the item shop was taken this stage
	}
}
