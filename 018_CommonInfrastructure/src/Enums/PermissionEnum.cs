namespace Common.Infrastructure.Enums
{
	/// <summary>
	/// The values are implicit, so inserting a member shifts every later permission's value.
	/// </summary>
	public enum PermissionEnum
	{
		LoadRAWImages,
		Load32bitImages,
		LoadMore3ImgesToHDR,
		LoadDocument,
		SaveDocument,
		LightroomPlugin,
		PhotoshopPlugin,
		PhotoshopElementsPlugin,
		LuminosityMask,
		LinearGradientMask,
		RadialGradientMask,
		FeatherDensity,
		DodgeBurn,
		ChromaticAbberationReduction,
		Transform,
		LensCorrection,
		History,
		Layers,
		UserPresets,
		NorlaRioPresets,
		CaptainKimoPresets,
		SergeRamelliPresets,
		ExportNotOnlysRGB,
		ResizeOnExport,
		SharpenOnExport,
		BatchProcessing,
		ShowRightPanel,
		HidePresetsList,
		ToolsBesidesCrop,
		LoadBracketsAsNewLayer,
		LoadHDRImageFormats,
	}
}
