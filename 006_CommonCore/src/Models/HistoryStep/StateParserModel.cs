/*
 * Reads single values back out of a history step's root plist dictionary: the image orientation,
 * the preferred canvas size, and the crop description and crop image size.
 */
using System;
using Common.Core.Helpers;
using Common.Core.Interfaces;
using Common.Infrastructure.Common;
using MiplWrapper;
using PListNet.Nodes;

namespace Common.Core.Models.HistoryStep
{
	public class StateParserModel
	{
		public ImageOrientationEnum GetImageOrientation(DictionaryNode rootNode)
		{
			// A stored number that is not defined in ImageOrientationEnum falls back to
			// ImageOrientation0.
			int orientation = (int)PListParseHelper.GetValueLongNode(rootNode, "kMPHistoryDictionaryOrientationKey");
			if (!Enum.IsDefined(typeof(ImageOrientationEnum), orientation))
			{
				return ImageOrientationEnum.ImageOrientation0;
			}
			return (ImageOrientationEnum)orientation;
		}

		public System.Drawing.Size GetPreferredCanvasSize(DictionaryNode rootNode)
		{
			System.Drawing.Size result = System.Drawing.Size.Empty;
			ArrayNode arrayNode = PListParseHelper.GetArrayNode(rootNode, "Layers");
			// The size comes from the first layer's PreferredCanvasSize string, the brace-wrapped
			// pair written by the serializers; with no layers the result is Size.Empty.
			if (arrayNode?.Count > 0 && arrayNode[0] is DictionaryNode dictionaryNode)
			{
				string preferredCanvasSize = PListParseHelper.GetValueStringNode(dictionaryNode, "PreferredCanvasSize");
				result = CommonHelper.ParseSizeFromString(preferredCanvasSize);
			}
			return result;
		}

		public ICropAdjustment GetCropDescription(DictionaryNode rootNode)
		{
			DictionaryNode cropNode = PListParseHelper.GetDictionaryNode(rootNode, "CropDescription");
			// The TryParse result is ignored, so the returned crop is whatever the helper leaves
			// in its out value.
			CropHelper.TryParse(cropNode, out ICropAdjustment item);
			return item;
		}

		public System.Drawing.Size GetCropImageSize(DictionaryNode rootNode)
		{
			DictionaryNode cropNode = PListParseHelper.GetDictionaryNode(rootNode, "CropDescription");
			CropHelper.TryGetImageSize(cropNode, out System.Drawing.Size item);
			return item;
		}
	}
}
