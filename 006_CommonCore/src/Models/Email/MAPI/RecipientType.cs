namespace Common.Core.Models.Email.MAPI
{
	public enum RecipientType
	{
		// ReSharper disable once InconsistentNaming
		To = 1,
		// ReSharper disable once InconsistentNaming
		CC = 2,
		// ReSharper disable once InconsistentNaming
		BCC = 3
	}
}
