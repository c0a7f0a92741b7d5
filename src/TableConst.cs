/// <summary>
/// Constants of the string tables. GoHome's confirm button text id doubles as the confirmation
/// flags that show that one button (ConfirmationVO.CONFIRM_BIT).
/// </summary>
public static class TableConst
{
	public static class CONSTStringTable
	{
		public static class GoHome
		{
			public enum ShortDescription : uint
			{
				CONFIRM_BUTTON_TEXT = 1 << 1,
			}
		}
	}
}
