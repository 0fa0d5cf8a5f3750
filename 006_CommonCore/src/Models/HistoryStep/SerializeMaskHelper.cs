/*
 * Converts a mask's brush history to and from a flat plist array of command entries.
 * SerializeMaskHistory writes an optional MaskSettings entry and then, for each stroke,
 * BeginStroke, one BrushAtPoint per point and EndStroke. DeserializeMaskHistory walks that
 * sequence in order to rebuild the strokes and settings, so both methods must keep the same IDs
 * and keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Core.DataModels;
using Common.Infrastructure.Common;
using MiplWrapper;
using Sydalin.Core.Models.Mask;
using BrushStroke = Sydalin.Core.Models.Mask.BrushStroke;
using PListNet;
using PListNet.Nodes;

namespace Common.Core.Models.HistoryStep
{
	public static class SerializeMaskHelper
	{
		public static ArrayNode SerializeMaskHistory(MaskHistoryInfo maskHistoryInfo)
		{
			ArrayNode arrayNode = null;
			// A null or empty history returns null, and the serializers shown treat that as no
			// HistoryBrushStack key.
			if (maskHistoryInfo != null && !maskHistoryInfo.IsEmpty())
			{
				arrayNode = new ArrayNode();
				if (maskHistoryInfo.MaskSettings != null)
				{
					DictionaryNode maskSettingsNode = new DictionaryNode();
					maskSettingsNode.Add(new KeyValuePair<string, PNode>("ID", new StringNode("MaskSettings")));
					maskSettingsNode.Add(new KeyValuePair<string, PNode>("Feather", new RealNode(maskHistoryInfo.MaskSettings.Feather)));
					maskSettingsNode.Add(new KeyValuePair<string, PNode>("Density", new RealNode(maskHistoryInfo.MaskSettings.Density)));
					arrayNode.Add(maskSettingsNode);
				}
				// The strokes are copied before iteration. One stroke with two points plus
				// settings gives five entries: MaskSettings, BeginStroke, two BrushAtPoint and
				// EndStroke.
				foreach (BrushStroke item in new List<BrushStroke>(maskHistoryInfo.BrushStrokes))
				{
					DictionaryNode beginStrokeNode = new DictionaryNode();
					beginStrokeNode.Add(new KeyValuePair<string, PNode>("ID", new StringNode("BeginStroke")));
					beginStrokeNode.Add(new KeyValuePair<string, PNode>("BrushMode", new IntegerNode((int)item.Mode)));
					arrayNode.Add(beginStrokeNode);
					foreach (System.Windows.Point point in item.Points)
					{
						DictionaryNode pointNode = new DictionaryNode();
						pointNode.Add(new KeyValuePair<string, PNode>("ID", new StringNode("BrushAtPoint")));
						// Brush settings repeat on every point because no per-stroke settings
						// entry exists; the reader takes them from the first point only.
						pointNode.Add(new KeyValuePair<string, PNode>("opacity", new RealNode(item.BrushSettings.Opacity)));
						pointNode.Add(new KeyValuePair<string, PNode>("relativeBrushRadius", new RealNode(item.BrushSettings.Radius)));
						pointNode.Add(new KeyValuePair<string, PNode>("relativePointX", new RealNode(point.X)));
						pointNode.Add(new KeyValuePair<string, PNode>("relativePointY", new RealNode(point.Y)));
						pointNode.Add(new KeyValuePair<string, PNode>("softness", new RealNode(item.BrushSettings.Softness)));
						arrayNode.Add(pointNode);
					}
					DictionaryNode endStrokeNode = new DictionaryNode();
					endStrokeNode.Add(new KeyValuePair<string, PNode>("ID", new StringNode("EndStroke")));
					arrayNode.Add(endStrokeNode);
				}
			}
			return arrayNode;
		}

		public static MaskHistoryInfo DeserializeMaskHistory(ArrayNode maskNode)
		{
			MaskHistoryInfo maskHistoryInfo = new MaskHistoryInfo();
			if (maskNode != null)
			{
				List<BrushStroke> list = new List<BrushStroke>();
				MaskSettingWrapper maskSettingWrapper = null;
				BrushStroke brushStroke = null;
				// Entries that are not dictionaries, and IDs not handled below, are skipped.
				foreach (PNode item in maskNode)
				{
					if (item is DictionaryNode dictionaryNode)
					{
						string entryId = PListParseHelper.GetValueStringNode(dictionaryNode, "ID");
						switch (entryId)
						{
						case "MaskSettings":
							maskSettingWrapper = new MaskSettingWrapper
							{
								Density = Convert.ToSingle(PListParseHelper.GetValueRealNode(dictionaryNode, "Density")),
								Feather = Convert.ToSingle(PListParseHelper.GetValueRealNode(dictionaryNode, "Feather"))
							};
							break;
						case "BeginStroke":
						{
							brushStroke = new BrushStroke();
							long brushMode = PListParseHelper.GetValueLongNode(dictionaryNode, "BrushMode");
							brushStroke.Mode = (BrushModeEnum)brushMode;
							break;
						}
						case "EndStroke":
							// A stroke is kept only once its EndStroke arrives; points that come
							// before any BeginStroke are ignored.
							if (brushStroke != null)
							{
								list.Add(brushStroke);
							}
							break;
						case "BrushAtPoint":
							if (brushStroke != null)
							{
								// Settings come from the first point of a stroke, so a stroke
								// saved with no points comes back with null BrushSettings.
								if (brushStroke.BrushSettings == null)
								{
									float radius = Convert.ToSingle(PListParseHelper.GetValueRealNode(dictionaryNode, "relativeBrushRadius"));
									float opacity = Convert.ToSingle(PListParseHelper.GetValueRealNode(dictionaryNode, "opacity"));
									float softness = Convert.ToSingle(PListParseHelper.GetValueRealNode(dictionaryNode, "softness"));
									brushStroke.BrushSettings = new BrushSettingWrapper
									{
										Radius = radius,
										Softness = softness,
										Opacity = opacity
									};
								}
								float x = Convert.ToSingle(PListParseHelper.GetValueRealNode(dictionaryNode, "relativePointX"));
								float y = Convert.ToSingle(PListParseHelper.GetValueRealNode(dictionaryNode, "relativePointY"));
								brushStroke.Points.Add(new System.Windows.Point(x, y));
							}
							break;
						}
					}
				}
				// With no completed stroke, the empty default info is returned and any
				// MaskSettings that were read are dropped.
				if (list.Any())
				{
					maskHistoryInfo = new MaskHistoryInfo(list);
					maskHistoryInfo.MaskSettings = maskSettingWrapper;
				}
			}
			return maskHistoryInfo;
		}
	}
}
