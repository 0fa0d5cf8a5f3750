/*
 * Holds one zoom menu entry: display text and scale factor.
 */
namespace Common.UI.DataModels
{
	public class ZoomMenuItem
	{
		#region Properties
		public string Name { get; set; }
		public double Value { get; set; }

		#endregion Properties
	}
}
