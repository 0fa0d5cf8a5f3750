/*
 * Converts a layer's filter group into a plist array for a history step, with one dictionary per
 * filter holding its effects, mask data and nested sub-filters. Serialize starts a fresh
 * CachedFilesNames list, and the private helpers add each texture and mask file they reference, so
 * callers read that list after Serialize returns. Effects are grouped by effect name, and their
 * parameters are written according to their optional data type. Mask handling updates the filter's
 * HistoryMaskName and refreshes the document's mask cache, as the layer serializer does.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Common.Core.DTO;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using PListNet;
using PListNet.Nodes;

namespace Common.Core.Models.HistoryStep
{
	internal class SerializeFiltersGroup
	{
		private readonly IImageDocument _document;

		private readonly Size _preferredCanvasSize;

		/// <summary>
		/// Null until Serialize runs. The mask and texture helpers add to it, so they depend on
		/// Serialize having created it first.
		/// </summary>
		public List<string> CachedFilesNames { get; private set; }

		public SerializeFiltersGroup(IImageDocument document, Size preferredCanvasSize)
		{
			if (document == null)
			{
				throw new ArgumentNullException("document");
			}
			_document = document;
			_preferredCanvasSize = preferredCanvasSize;
		}

		public ArrayNode Serialize(IFiltersGroupDTO filtersGroup)
		{
			CachedFilesNames = new List<string>();
			ArrayNode filterList = new ArrayNode();
			// Filters whose dictionary comes back null are left out of the array.
			filtersGroup.Filters.ToList().ForEach(delegate(IFilterDTO filter)
			{
				DictionaryNode item = SerializeFilterDefault(filter);
				if (item != null)
				{
					filterList.Add(item);
				}
			});
			return filterList;
		}

		public ArrayNode SerializeSubFilters(IFilterDTO filter)
		{
			// A null SubFilters list yields null, so no SubLayersStates key is written; an empty
			// list yields an empty array.
			if (filter.SubFilters == null)
			{
				return null;
			}
			ArrayNode arrayNode = new ArrayNode();
			foreach (IFilterDTO subFilter in filter.SubFilters)
			{
				// Sub-filters go through the same method, so nesting of any depth is written
				// recursively as SubLayersStates.
				arrayNode.Add(SerializeFilterDefault(subFilter));
			}
			return arrayNode;
		}

		private DictionaryNode SerializeFilterDefault(IFilterDTO filter)
		{
			ArrayNode effects = new ArrayNode();
			// Effects that share an EffectName become one entry whose Parameters hold each of
			// their parameters. For example, Exposure/amount, Exposure/gamma and Contrast/amount
			// give two entries: Exposure with two parameters and Contrast with one. Every effect
			// must implement IEffectMIPL, or the cast throws.
			filter.Effects.GroupBy((IEffectDTO x) => ((IEffectMIPL)x).EffectName).Select((IGrouping<string, IEffectDTO> o) => SerializeEffects(o)).ToList().ForEach(delegate(DictionaryNode item)
			{
				effects.Add(item);
			});
			ArrayNode subLayersStates = SerializeSubFilters(filter);
			bool enabled = true;
			if (filter.LayerEnabled == LayerEnabledEnum.NoImageOverwritten)
			{
				enabled = false;
			}
			// LayerIdentifier holds the description of the filter type, not the filter's name.
			string description = filter.FilterType.GetDescription();
			DictionaryNode dictionaryNode = new DictionaryNode
			{
				{
					"Amount",
					new RealNode(filter.Opacity)
				},
				{
					"Enabled",
					new BooleanNode(enabled)
				},
				{
					"Hidden",
					new BooleanNode(filter.IsHidden)
				},
				{
					"Identifier",
					new StringNode(filter.State.ToString())
				},
				{
					"MaskEnabled",
					new BooleanNode(true)
				},
				{
					"Name",
					new StringNode(filter.Name)
				},
				{
					"BlendModeIdentifier",
					new StringNode(filter.BlendMode.ToString())
				},
				{
					"BlendModeModified",
					new BooleanNode(filter.IsBlendModeChanged)
				},
				{
					"EffectsArray",
					effects
				},
				{
					"LayerIdentifier",
					new StringNode(description)
				},
				{
					"PreferredCanvasSize",
					new StringNode($"{{{_preferredCanvasSize.Width}, {_preferredCanvasSize.Height}}}")
				}
			};
			// Both mask values are null exactly when MaskState is Guid.Empty, so the two keys
			// appear together or not at all.
			var (maskState, historyMaskName) = SerializeMask(filter);
			if (historyMaskName != null)
			{
				dictionaryNode.Add("HistoryMaskName", historyMaskName);
			}
			if (maskState != null)
			{
				dictionaryNode.Add("HistoryMaskState", maskState);
			}
			ArrayNode brushStack = SerializeMaskHelper.SerializeMaskHistory(filter.MaskHistoryInfo);
			if (brushStack != null)
			{
				dictionaryNode.Add("HistoryBrushStack", brushStack);
			}
			if (subLayersStates != null)
			{
				dictionaryNode.Add(new KeyValuePair<string, PNode>("SubLayersStates", subLayersStates));
			}
			return dictionaryNode;
		}

		private (StringNode, StringNode) SerializeMask(IFilterDTO filter)
		{
			StringNode maskState = ((filter.MaskState != Guid.Empty) ? new StringNode(filter.MaskState.ToString()) : null);
			StringNode historyMaskName = ((filter.MaskState != Guid.Empty) ? new StringNode(filter.HistoryMaskName.ToString()) : null);
			// When the mask is ready for caching, HistoryMaskName takes the MaskState value, the
			// cache file is recorded and refreshed, and the stored name becomes that file's name
			// instead of the Guid text.
			if (filter.MaskState != Guid.Empty && filter.MaskHistoryInfo.IsReadyForCaching)
			{
				filter.HistoryMaskName = filter.MaskState;
				string maskCachedFile = _document.CacheManager.GetMaskCachedFile(filter.HistoryMaskName);
				CachedFilesNames.Add(maskCachedFile);
				_document.MasksService.MaskCacheUpdate(_document, filter.ID);
				historyMaskName = new StringNode(System.IO.Path.GetFileName(maskCachedFile));
			}
			return (maskState, historyMaskName);
		}

		private DictionaryNode SerializeEffects(IGrouping<string, IEffectDTO> effects)
		{
			string key = effects.Key;
			return new DictionaryNode
			{
				{
					"Identifier",
					new StringNode(key)
				},
				{
					"Parameters",
					SerializeParameter(effects)
				}
			};
		}

		private DictionaryNode SerializeParameter(IEnumerable<IEffectDTO> parameters)
		{
			DictionaryNode dictionaryNode = new DictionaryNode();
			foreach (IEffectDTO parameter in parameters)
			{
				DictionaryNode parameterNode = SerializeParamValue(parameter);
				if (parameterNode != null)
				{
					// Within a group, parameters are keyed by ParamName; a null node from
					// SerializeParamValue leaves the parameter out.
					dictionaryNode.Add(parameter.ParamName, parameterNode);
				}
			}
			return dictionaryNode;
		}

		private bool IsEffectChanged(IEffectDTO param)
		{
			return ((EffectDTO)param).IsEffectChanged();
		}

		private DictionaryNode SerializeParamValue(IEffectDTO effectDTO)
		{
			IEffectMIPL effectMIPL = (IEffectMIPL)effectDTO;
			float value = effectMIPL.GetValue();
			Infrastructure.Enums.OptionalDataTypes optionalDataType = effectDTO.OptionalDataType;
			object optionalData = effectMIPL.OptionalData;
			string optionalDataInfo = effectDTO.OptionalDataInfo;
			DictionaryNode result;
			// Float and Texture store OptionalData as a file-name dictionary, and Vector stores a
			// list of reals. Every other type stores only the value, plus the normalized value and
			// raw flag for normalized effects.
			switch (optionalDataType)
			{
			case Infrastructure.Enums.OptionalDataTypes.Float:
			case Infrastructure.Enums.OptionalDataTypes.Texture:
				result = new DictionaryNode
				{
					{
						"OptionalData",
						SerializeNamedStringParameter(optionalData, optionalDataInfo)
					},
					{
						"OptionalDataType",
						new IntegerNode((int)optionalDataType)
					},
					{
						"Value",
						new RealNode(value)
					}
				};
				break;
			case Infrastructure.Enums.OptionalDataTypes.Vector:
				result = new DictionaryNode
				{
					{
						"OptionalData",
						GetArrayNodeFromArrayReal(optionalData)
					},
					{
						"OptionalDataType",
						new IntegerNode((int)optionalDataType)
					},
					{
						"Value",
						new RealNode(value)
					}
				};
				break;
			default:
				result = new DictionaryNode();
				if (effectDTO is NormalizedEffectDTO)
				{
					result.Add("NonlinearForRaw", new BooleanNode(effectDTO.IsNonLinearForRaw));
					result.Add("NormalizedValue", new RealNode(EffectDTONormalizeValueHelper.NormalizeValue((NormalizedEffectDTO)effectDTO)));
				}
				result.Add("OptionalDataType", new IntegerNode((int)optionalDataType));
				result.Add("Value", new RealNode(value));
				break;
			}
			return result;
		}

		private DictionaryNode SerializeNamedStringParameter(object optionalData, object optionalDataInfo)
		{
			string origFileName = string.Empty;
			// Info that is not a string becomes null through the as cast; only a null info keeps
			// the empty string.
			if (optionalDataInfo != null)
			{
				origFileName = optionalDataInfo as string;
			}
			return new DictionaryNode
			{
				{
					"MPParameterOptionalDataOrigFileNameKey",
					new StringNode(origFileName)
				},
				{
					"MPCachedFileNameOptionalDataKey",
					new StringNode(System.IO.Path.GetFileName(LoadTexture(optionalData)))
				}
			};
		}

		private string LoadTexture(object optionalData)
		{
			// Null or empty paths are not recorded as cached files, but they are still passed to
			// SerializeCacheName.
			string texturePath = optionalData as string;
			if (!string.IsNullOrEmpty(texturePath))
			{
				CachedFilesNames.Add(texturePath);
			}
			return _document.CacheManager.SerializeCacheName(texturePath);
		}

		private ArrayNode GetArrayNodeFromArrayReal(object arrayReal)
		{
			ArrayNode arrayNode = new ArrayNode();
			// Anything other than a List<float>, including null, gives an empty array rather than
			// an error.
			List<float> list = arrayReal as List<float>;
			if (list == null)
			{
				return arrayNode;
			}
			foreach (float item in list)
			{
				arrayNode.Add(new RealNode(item));
			}
			return arrayNode;
		}
	}
}
