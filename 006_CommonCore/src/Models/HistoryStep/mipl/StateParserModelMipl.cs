using System;
using Common.Core.Interfaces;
using MiplWrapper;

namespace Common.Core.Models.HistoryStep.mipl
{
	/// <summary>
	/// Reads a history step from the engine's state template; canvas and crop image sizes still come
	/// from the step's plist.
	/// </summary>
	public class StateParserModelMipl : StateParserModel
	{
		public ImageOrientationEnum GetImageOrientation(StateTemplateWrapper stateTemplate)
		{
			int orientation = stateTemplate.GetIntParam("kMPHistoryDictionaryOrientationKey");
			if (!Enum.IsDefined(typeof(ImageOrientationEnum), orientation))
			{
				return ImageOrientationEnum.ImageOrientation0;
			}
			return (ImageOrientationEnum)orientation;
		}

		/// <summary>
		/// The template holds only whole-number parameters, so no crop is read from it (null).
		/// </summary>
		public ICropAdjustment GetCropDescription(StateTemplateWrapper stateTemplate)
		{
			return null;
		}
	}
}
