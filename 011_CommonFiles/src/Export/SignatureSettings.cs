/*
 * Holds one signature's appearance and placement as a serializable settings object, and the
 * constructor fills in defaults through Init. Size and both insets are stored as positions on a
 * 0–100 slider, not as percentages. ToSliderValue maps a percent from that property's own Min/Max
 * percent range onto the slider. Clone copies every property into a fresh instance.
 */
using Common.Infrastructure.DataModels.Export.Enums;

namespace Common.Files.Export
{
	/// <summary>
	/// Represents the configuration settings for a signature, including its appearance,
	/// placement, and properties such as visibility, alignment, blending, and font options.
	/// </summary>
	[Serializable]
	public class SignatureSettings
	{
		public const string DefaultFontFamilyName = "Arial";

		public const string DefaultText = "Sydalin";

		/// <summary>
		/// MinValue and MaxValue are the ends of the slider scale; Init puts Shadow at the low end
		/// and Opacity at the high end.
		/// </summary>
		public const double MinValue = 0.0;

		public const double MaxValue = 100.0;

		/// <summary>
		/// Size percent range that ToSliderValue stretches across the whole slider: 5% maps to 0
		/// and 40% maps to 100.
		/// </summary>
		public const double MinSizePercent = 5.0;

		public const double MaxSizePercent = 40.0;

		public const double MinInsetPercent = 0.0;

		public const double MaxInsetPercent = 20.0;

		private const double DefaultSizePercent = 15.0;

		private const double DefaultInsetPercent = 5.0;

		/// <summary>Controls the visibility of the signature drawn on exports and prints.</summary>
		public bool IsEnabled { get; set; }

		public SignatureTypes SignatureType { get; set; }

		public SignatureAlignments Alignment { get; set; }

		public SignatureBlendModes BlendMode { get; set; }

		public double Shadow { get; set; }

		public double Opacity { get; set; }

		public double Size { get; set; }

		public double InsetHorizontal { get; set; }

		public double InsetVertical { get; set; }

		public string Text { get; set; }

		public string FontFamilyName { get; set; }

		public SignatureColors TextColor { get; set; }

		public string ImagePath { get; set; }

		public SignatureSettings()
		{
			Init();
		}

		/// <summary>
		/// Copies the thirteen properties one by one. A property added later must also be listed
		/// here, or clones get the Init default instead of the source value.
		/// </summary>
		public SignatureSettings Clone()
		{
			return new SignatureSettings
			{
				IsEnabled = this.IsEnabled,
				SignatureType = this.SignatureType,
				Alignment = this.Alignment,
				BlendMode = this.BlendMode,
				Shadow = this.Shadow,
				Opacity = this.Opacity,
				Size = this.Size,
				InsetHorizontal = this.InsetHorizontal,
				InsetVertical = this.InsetVertical,
				Text = this.Text,
				FontFamilyName = this.FontFamilyName,
				TextColor = this.TextColor,
				ImagePath = this.ImagePath
			};
		}

		/// <summary>
		/// Linear map from a percent to the slider: for Size, (15 - 5) / (40 - 5) * 100 ≈ 28.57;
		/// for the insets, (5 - 0) / (20 - 0) * 100 = 25. It requires maxPercent &gt; minPercent;
		/// equal bounds would divide by zero.
		/// </summary>
		private static double ToSliderValue(double percent, double minPercent, double maxPercent)
		{
			return MinValue + (percent - minPercent) / (maxPercent - minPercent) * MaxValue;
		}

		private void Init()
		{
			IsEnabled = false;
			SignatureType = SignatureTypes.Text;
			Alignment = SignatureAlignments.BottomRight;
			BlendMode = SignatureBlendModes.Overlay;
			Shadow = MinValue;
			Opacity = MaxValue;
			Size = ToSliderValue(DefaultSizePercent, MinSizePercent, MaxSizePercent);
			InsetHorizontal = ToSliderValue(DefaultInsetPercent, MinInsetPercent, MaxInsetPercent);
			InsetVertical = ToSliderValue(DefaultInsetPercent, MinInsetPercent, MaxInsetPercent);
			Text = DefaultText;
			FontFamilyName = DefaultFontFamilyName;
			TextColor = SignatureColors.White;
			// Empty rather than null, so the path helpers return it unchanged.
			ImagePath = string.Empty;
		}
	}
}
