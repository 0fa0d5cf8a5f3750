/*
 * Turns a parsed plist preset dictionary into a filters-group DTO. GetPreset first stores the
 * preset path and the CachedResources list in static fields, because ParseFileName reads both
 * later. ParseFilters then walks the AdjustmentLayers array. Each layer is matched by its
 * Identifier to catalog info from IFiltersInfo, and that catalog's default effects are cloned and
 * overridden by the parameters found in the layer's Effects array. Sublayers recurse through
 * ParseFilter. File-type optional data is resolved through the cached resources to a file beside
 * the preset, and yields an empty string when the file is missing or lies outside that directory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Core.DataModels;
using Common.Core.DTO;
using Common.Core.Interfaces.Filters;
using Common.Core.Interfaces.Presets;
using Common.Core.Storages;
using Common.Infrastructure.Common;
using Common.Infrastructure.Common.Collections.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics.Loggers;
using MiplWrapper;
using PListNet;
using PListNet.Nodes;

namespace Common.Core.Models.Presets
{
	public class PresetDeserializer : IPresetDeserializer
	{
		private readonly IFiltersInfo _filtersInfo;
		/// <summary>
		/// Static, so every instance shares it; GetPreset writes it and ParseFileName reads it to
		/// find the preset's directory.
		/// </summary>
		private static string _pathToPreset;
		/// <summary>
		/// Pairs of resource key (as referenced from OptionalData) and relative path; null when the
		/// preset has no CachedResources dictionary.
		/// </summary>
		private static List<Tuple<string, string>> _listResources;

		private readonly IFiltersGroupFactory _filtersGroupFactory;

		public PresetDeserializer(IFiltersInfo filtersInfo, IFiltersGroupFactory filtersGroupFactory)
		{
			_filtersInfo = filtersInfo;
			_filtersGroupFactory = filtersGroupFactory;
		}

		/// <summary>
		/// Gets preset.
		/// </summary>
		/// <param name="rootNode">The root node.</param>
		/// <returns></returns>
		public IFiltersGroupDTO GetPreset(DictionaryNode rootNode, string path, string presetName, int idGroup)
		{
			_pathToPreset = path;

			try
			{
				// The id comes from the static counter, so each call consumes a new id whether or
				// not parsing then succeeds.
				IFiltersGroupDTO filtersGroup = _filtersGroupFactory.CreateFiltersGroupDTO(GetIdPreset());
				filtersGroup.Name = presetName;

				// Must run before ParseFilters, since optional-data file names are resolved
				// against this list.
				_listResources = GetCachedResources(rootNode);

				filtersGroup.GroupIdentifier = PListParseHelper.GetValueStringNode(rootNode, "group_identifier");

				if (filtersGroup.GroupIdentifier == "Custom")
					filtersGroup.GroupIdentifier = "User";
				// The unchecked cast keeps only the low 8 bits, so a stored priority of 300
				// becomes 44.
				filtersGroup.Priority = (byte)PListParseHelper.GetValueLongNode(rootNode, "priority");
				filtersGroup.SetFilters(ParseFilters(rootNode));
				filtersGroup.IdGroup = idGroup;
				filtersGroup.Uuid = PListParseHelper.GetValueStringNode(rootNode, "uuid");
				filtersGroup.Amount = 1d;
				filtersGroup.IsCompositePreset = _listResources.HasItems();
				filtersGroup.PresetFilePath = path;

				return filtersGroup;
			}
			catch (Exception exc)
			{
				// Any failure anywhere in parsing surfaces as this one exception, with the
				// original kept as the inner exception.
				throw new Exception("File of preset not parse", exc);
			}
		}


		/// <summary>
		/// Gets the cached  resources.
		/// </summary>
		/// <param name="rootNode">The root node.</param>
		/// <returns>Collection of resources</returns>
		internal static List<Tuple<string, string>> GetCachedResources(DictionaryNode rootNode)
		{
			// A missing dictionary gives null, while a present but empty one gives an empty list.
			DictionaryNode res = PListParseHelper.GetDictionaryNode(rootNode, "CachedResources");
			if (res == null)
				return null;

			var d = new List<Tuple<string, string>>();
			foreach (var node in res)
			{
				// Values that are not strings are stored as a null path.
				d.Add(new Tuple<string, string>(node.Key, (node.Value as StringNode)?.Value));
			}

			return d;
		}

		/// <summary>
		/// Parses the filters.
		/// </summary>
		/// <param name="rootNode">The root node.</param>
		/// <returns>Filters</returns>
		internal List<IFilterDTO> ParseFilters(DictionaryNode rootNode)
		{
			ArrayNode arrayNode = PListParseHelper.GetArrayNode(rootNode, "AdjustmentLayers");
			var filters = new List<IFilterDTO>();

			// Layers unknown to the catalog come back as null and are dropped; the rest keep their
			// preset order.
			foreach (PNode node in arrayNode)
			{
				var filterNode = node as DictionaryNode;
				IFilterDTO filter = ParseFilter(filterNode);
				if (filter != null)
				{
					filters.Add(filter);
				}
			}

			return filters;
		}

		/// <summary>
		/// Parses the DTO of filter.
		/// </summary>
		/// <param name="filterNode">The filter node.</param>
		/// <returns>
		/// DTO of filter
		/// </returns>
		private IFilterDTO ParseFilter(DictionaryNode filterNode)
		{
			string filterIdentifier = PListParseHelper.GetValueStringNode(filterNode, "Identifier");

			return ParseDefaultFilter(filterIdentifier, filterNode);
		}

		private static FilterType DeserializeFilterIdentifier(string filterIdentifier)
		{
			FilterType filterType = filterIdentifier.ToFilterType();

			if (filterType == FilterType.SpotColor)
				return FilterType.GeometryRotatePerspective;

			return filterType;
		}

		/// <summary>
		/// Effects the catalog lists but the preset lacks keep their default values, and effects
		/// present only in the preset are ignored.
		/// </summary>
		private IFilterDTO ParseDefaultFilter(string filterIdentifier, DictionaryNode filterNode)
		{
			AdjustmentLayerInfo al = _filtersInfo.GetAdjustmentLayerInfo(filterIdentifier);

			if (al == null)
			{
				Log.Warning($"CAN NOT PARSE FILTER: {filterIdentifier} !");
				return null;
			}

			// The filter type is taken from the catalog's identifier, not from the string found in
			// the preset.
			FilterDTO filter = new FilterDTO(al.Identifier.ToFilterType(), 
				al?.Name ?? string.Empty, al?.NameOriginal?? string.Empty, al.Order, al.EffectsGroups);

			List<IEffectDTO> currentEffects = new List<IEffectDTO>();
			filter.BlendMode = ParseBlendMode(filterNode);
			filter.LayerEnabled = ParseEnabled(filterNode);
			// Effects
			ArrayNode effectsArray = PListParseHelper.GetArrayNode(filterNode, "Effects");
			// The catalog list drives the loop, so the count and order of the resulting effects
			// follow the catalog and not the preset.
			List<IEffectDTO> defaultEffects =
				al.GetEffects(LayerTypeEnum.Regular, true).ToList(); //список дефолтных эффектов для фильтра
			foreach (var defaultEffect in defaultEffects)
			{
				DictionaryNode effectNode = null; //нода с конкретным эффектом
				DictionaryNode paramNode = null; //нода с конкретным параметром эффекта
				effectNode = effectsArray.SelectNodeFromArray("Identifier", defaultEffect.EffectName);
				if (effectNode == null)
				{
					// When the primary identifier is absent, an alternative identifier is tried
					// for these three effects.
					switch (defaultEffect.EffectName)
					{
						case "MIPLRawWhiteBalanceEffect":
							effectNode = effectsArray.SelectNodeFromArray("Identifier", "MIPLWhiteBalanceEffect");
							break;
						case "MIPLStructureHDREffect":
							effectNode = effectsArray.SelectNodeFromArray("Identifier", "MIPLStructureEffect");
							break;
						case "MIPLRawDevelopCommonEffectID":
							effectNode = effectsArray.SelectNodeFromArray("Identifier", "MIPLDevelopCommonEffectID");
							break;
					}
				}

				if (effectNode != null)
				{
					// The parameter is looked up under the default effect's ParamName inside the
					// effect's Parameters dictionary.
					paramNode = PListParseHelper.GetDictionaryNode(effectNode.GetDictionaryNode("Parameters"),
					defaultEffect.ParamName);
				}
				// A null paramNode makes ParseEffect return a clone holding the catalog defaults.
				currentEffects.Add(ParseEffect(defaultEffect, paramNode));
			}

			// Null when the layer has no Sublayers dictionary.
			filter.SubFilters = ParseSubLayers(filterNode);
			filter.Effects = currentEffects;


			return filter;
		}

		/// <summary>
		/// Only an explicit false disables the layer; a missing key or a read error, which is
		/// logged, leaves it Active.
		/// </summary>
		private static LayerEnabledEnum ParseEnabled(DictionaryNode filterNode)
		{
			LayerEnabledEnum result = LayerEnabledEnum.Active;

			try
			{
				var b = PListParseHelper.GetValueBooleanNullableNode(filterNode, "Enabled");
				result = b.HasValue && !b.Value ? LayerEnabledEnum.Disabled : LayerEnabledEnum.Active;
			}
			catch (Exception exc)
			{
				Log.Warning(exc);
			}
			
			return result;
		}

		/// <summary>
		/// Parses the blend mode.
		/// </summary>
		/// <param name="filterNode">The filter node.</param>
		/// <returns></returns>
		private static MiplBlendMode ParseBlendMode(DictionaryNode filterNode)
		{
			try
			{
				string miplIdentifier = PListParseHelper.GetValueStringNode(filterNode, "BlendModeIdentifier");

				if (string.IsNullOrEmpty(miplIdentifier))
				{
					return MiplBlendMode.Normal;
				}

				return MiplBlendMode.TryParse(miplIdentifier) ?? MiplBlendMode.Normal;
			}
			catch
			{
				return MiplBlendMode.Normal;
			}
		}

		/// <summary>
		/// Parses the sub layers.
		/// </summary>
		/// <param name="filterNode">The filter node.</param>
		/// <returns></returns>
		private IExtendedReadOnlyCollection<IFilterDTO> ParseSubLayers(DictionaryNode filterNode)
		{
			//Находим ноду сабслоев
			DictionaryNode subNode = PListParseHelper.GetDictionaryNode(filterNode, "Sublayers");

			if (subNode == null)
			{
				return null;
			}
			//Доходим до ноды списка AdjustmentLayers
			ArrayNode arrayNode = PListParseHelper.GetArrayNode(subNode, "AdjustmentLayers");

			//список всех распарсенных фильтров, который будет возвращать метод
			List<IFilterDTO> filters = new List<IFilterDTO>();

			foreach (PNode node in arrayNode)
			{
				var layerNode = node as DictionaryNode;
				IFilterDTO filterDto = ParseFilter(layerNode);

				if (filterDto != null)
				{
					filters.Add(filterDto);
				}
			}
			return filters.ToExtendedReadOnly();
		}

		/// <summary>
		/// Searches the node in list.
		/// </summary>
		/// <param name="arrayNode">The array node.</param>
		/// <param name="MiplEffectName">Name of the mipl effect.</param>
		/// <param name="MiplParamName">Name of the mipl parameter.</param>
		/// <returns></returns>
		private static DictionaryNode SearchNodeInList(List<ArrayNode> arrayNode, string MiplEffectName, string MiplParamName)
		{
			foreach (ArrayNode node in arrayNode)
			{
				DictionaryNode effectNode =
					node.SelectNodeFromArray("Identifier", MiplEffectName);
				if (effectNode != null)
				{
					return PListParseHelper.GetDictionaryNode(effectNode.GetDictionaryNode("Parameters"), MiplParamName);
				}
			}

			return null;
		}

		/// <summary>
		/// Parses the effect.
		/// </summary>
		/// <param name="effectDTO">The default effect.</param>
		/// <param name="parameterNode">The parameter node.</param>
		/// <returns></returns>
		private static IEffectDTO ParseEffect(IEffectDTO effectDTO, DictionaryNode parameterNode)
		{
			// The catalog's effect is cloned so that parsing never changes the shared default
			// instance.
			EffectDTO newEffectDTO = (EffectDTO)effectDTO.Clone();
			var optionalDataType = newEffectDTO.OptionalDataType;

			if (parameterNode != null)
			{
				optionalDataType =
					(OptionalDataTypes)PListParseHelper.GetValueLongNode(parameterNode, "OptionalDataType");
			}

			// When the preset's OptionalDataType differs from the catalog's, the clone is returned
			// untouched with its defaults. The only exception is the Texture parameter of
			// MIPLTextureOverlay_v1_Effect, which continues using the preset's type.
			if (optionalDataType != newEffectDTO.OptionalDataType)
				if (newEffectDTO.EffectName != "MIPLTextureOverlay_v1_Effect"
				 || newEffectDTO.ParamName != "Texture")
					return newEffectDTO;

			newEffectDTO.Value = ParseValue(parameterNode, newEffectDTO);
			newEffectDTO.OptionalData = ParseOptionalData(optionalDataType, parameterNode, effectDTO.OptionalData);
			newEffectDTO.OptionalDataInfo = ParseOptionalDataInfo(optionalDataType, parameterNode);

			// Converters are copied from the original effect rather than relying on the clone.
			newEffectDTO.ConverterToMipl = effectDTO.ConverterToMipl;
			newEffectDTO.ConverterToModel = effectDTO.ConverterToModel;

			// For these effects ParseValue kept the raw stored value, so the converters are
			// dropped and the flag cleared to keep the value from being converted again.
			if (newEffectDTO.IsNonLinearForRaw)
			{
				newEffectDTO.IsNonLinearForRaw = false;
				newEffectDTO.ConverterToMipl = null;
				newEffectDTO.ConverterToModel = null;
			}

			return newEffectDTO;
		}

		/// <summary>
		/// Returns the catalog Default when there is no parameter node; otherwise the stored Value
		/// is narrowed to float and mapped through ConverterToModel, unless the effect is
		/// non-linear for raw.
		/// </summary>
		private static double ParseValue(DictionaryNode parameterNode, EffectDTO effectDTO)
		{
			var miplValue = effectDTO.Default;

			if (parameterNode != null)
			{
				var value = (float)(parameterNode.GetValueRealNode("Value"));
				miplValue = !effectDTO.IsNonLinearForRaw ? effectDTO.ConverterToModel(value, effectDTO) : value;
			}

			return miplValue;
		}

		/// <summary>
		/// Only MaskColorInfo_10022 carries an original file name; every other type, or a missing
		/// node, gives null.
		/// </summary>
		private static string ParseOptionalDataInfo(OptionalDataTypes optionalDataType, DictionaryNode parameterNode)
		{
			if (parameterNode == null)
			{
				return null;
			}

			switch (optionalDataType)
			{
				case OptionalDataTypes.MaskColorInfo_10022:
					{
						DictionaryNode optionalDataNode = parameterNode.GetDictionaryNode("OptionalData");
						if (optionalDataNode != null)
						{
							return optionalDataNode.GetValueStringNode("MPParameterOptionalDataOrigFileNameKey");
						}
					}
					break;
			}

			return null;
		}

		/// <summary>
		/// Returns the catalog's optional data when the node is missing, the type is unhandled or
		/// the stored value is empty.
		/// </summary>
		private static object ParseOptionalData(OptionalDataTypes optionalDataType, DictionaryNode parameterNode, object miplOptionalData)
		{
			if (parameterNode == null)
			{
				return miplOptionalData;
			}

			switch (optionalDataType)
			{
				case OptionalDataTypes.TemperatureAndTint_2:
					{
						ArrayNode optionalDataNode = parameterNode.GetArrayNode("OptionalData");
						if (optionalDataNode != null)
						{
							return optionalDataNode.GetListRealNode("OptionalData");
						}
					}
					break;

				case OptionalDataTypes.ShadersPath_v2_1003:
					{
						string valueShaders = parameterNode.GetValueStringNode("OptionalData");
						if (!string.IsNullOrEmpty(valueShaders))
						{
							// An empty string from ParseFileName is returned as is, not replaced
							// by the catalog's optional data.
							return ParseFileName(valueShaders);
						}
					}
					break;

				case OptionalDataTypes.MaskColorInfo_10022:
					{
						DictionaryNode dictNode = parameterNode.GetDictionaryNode("OptionalData");
						if (dictNode != null)
						{
							string valuePath = dictNode.GetValueStringNode("MPParameterOptionalDataPathKey");
							if (!string.IsNullOrEmpty(valuePath))
							{
								return ParseFileName(valuePath);
							}
						}
					}
					break;
			}

			return miplOptionalData;
		}

		/// <summary>
		/// Shared by all instances: the first preset gets 65535, the next 65536, and so on.
		/// </summary>
		private static uint _lastIdUserPreset = 65535;

		private static uint GetIdPreset()
		{
			return _lastIdUserPreset++;
		}

		/// <summary>
		/// Looks the key up in the cached resources and joins its path to the preset's directory.
		/// For example, preset C:\P\a.plist with path /res/t.png gives C:\P\res\t.png. An unknown
		/// key, a missing file or a path outside the directory yields an empty string.
		/// </summary>
		private static string ParseFileName(string optionalDataPath)
		{
			var value = _listResources?.FirstOrDefault(x => x.Item1 == optionalDataPath);
			if (value == null)
			{
				return string.Empty;
			}

			var relativePath = value.Item2.TrimStart('/').Replace("/", "\\");
			var baseDirectory = System.IO.Path.GetDirectoryName(_pathToPreset) ?? string.Empty;
			var fullPath = System.IO.Path.Combine(baseDirectory, relativePath);
			if (!System.IO.File.Exists(fullPath))
			{
				return string.Empty;
			}
			if (!IsInsideDirectory(baseDirectory, fullPath))
			{
				return string.Empty;
			}
			return fullPath;
		}

		/// <summary>
		/// GetFullPath resolves any ".." segments before the comparison. The trailing separator
		/// stops C:\P from matching C:\Presets\x, and the comparison ignores case.
		/// </summary>
		private static bool IsInsideDirectory(string baseDirectory, string path)
		{
			var baseFullPath = System.IO.Path.GetFullPath(string.IsNullOrEmpty(baseDirectory) ? "." : baseDirectory);
			if (!baseFullPath.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString())
				&& !baseFullPath.EndsWith(System.IO.Path.AltDirectorySeparatorChar.ToString()))
			{
				baseFullPath += System.IO.Path.DirectorySeparatorChar;
			}
			return System.IO.Path.GetFullPath(path).StartsWith(baseFullPath, StringComparison.OrdinalIgnoreCase);
		}

	}
}
