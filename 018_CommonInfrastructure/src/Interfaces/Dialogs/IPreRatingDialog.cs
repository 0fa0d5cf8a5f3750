/*
 * Shows a pre-rating dialog and returns its DialogResult.
 */
using Common.Infrastructure.Enums.Dialogs;

namespace Common.Infrastructure.Interfaces.Dialogs
{
	public interface IPreRatingDialog
	{
		DialogResult ShowDialog();
	}
}
