/*
 * Edits the layers and filters of an image document. It adds, moves and removes layers and
 * filters, and sets names, opacity, blend modes, masks, effect parameters, transforms and canvas
 * size. Every method takes the document as its first argument, so one manager serves whichever
 * document the caller passes. Layers and filters are addressed by uint ids, and some methods also
 * take a CancellationToken. The interface extends IDisposable, so whoever creates an instance must
 * dispose it.
 */
using System;
using System.Collections.Generic;
using Common.Core.DataModels;
using Common.Core.DataModels.Parameters;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Enums;
using MiplWrapper;
using System.Threading;
using System.Drawing;

namespace Common.Core.Interfaces
{
	public interface ICommonLayersManager: IDisposable
	{
		#region Public methods
		void SetCurrentLayer(IImageDocument document, uint layerID);
		void SetLayerName(IImageDocument document, uint layerID, string name);
		Size GetPreferredCanvasSize(IImageDocument document);
		IFilterDTO AddFilter(IImageDocument document, uint layerID, FilterType filterType, IFilterDTO historyFilter = null);
		/// <summary>
		/// Two overloads: one sets a raw double, the other takes a second IEffectDTO named
		/// historyEffect. Both report success as a bool.
		/// </summary>
		bool SetEffectParameter(IImageDocument document, IEffectDTO effect, double value);
		bool SetEffectParameter(IImageDocument document, IEffectDTO effect, IEffectDTO historyEffect);
		/// <summary>
		/// MoveFilter and MoveLayer place an item relative to another id, given as moveOverFilterID
		/// or moveOverLayerID.
		/// </summary>
		void MoveFilter(IImageDocument document, uint layerID, uint filterID, uint moveOverFilterID);
		void SetMask(IImageDocument document, ILayout layout, List<byte> mask);
		void SetMaskFromStrokes(IImageDocument document, ILayout layout, MaskHistoryInfo maskHistoryInfo);
		void SetFilterEnabled(IImageDocument document, uint layerID, uint filterID, bool isEnable);
		void RemoveLayer(IImageDocument document, uint layerID);
		void RemoveFilter(IImageDocument document, uint layerID, uint filterID, CancellationToken cancellationToken);
		void SetFiltersAmount(IImageDocument document, uint layerID, double newAmount);
		void SetFilterBlendMode(IImageDocument document, uint layerID, uint filterID, MiplBlendMode blendMode);
		void SetFilterOpacity(IImageDocument document, uint layerID, uint filterID, double opacity);
		void SetParameterOptionalDataInfo(IImageDocument document, IEffectDTO effect, string optionalDataInfo);
		void SetParameterOptionalData(IImageDocument document, IEffectDTO effect, object optionalData, CancellationToken cancellationToken);
		ILayer AddAdjustmentLayerAfterLayer(IImageDocument document, uint afterLayerID, CancellationToken cancellationToken, uint? id = null);
		ILayer AddImageLayerAfterLayer(IImageDocument document, AddImageLayerParameters parameters, CancellationToken cancellationToken);
		void MoveLayer(IImageDocument document, uint layerID, uint moveOverLayerID);
		void SetLayerOpacity(IImageDocument document, uint layerID, double opacity);
		void SetLayerBlendMode(IImageDocument document, uint layerID, MiplBlendMode blendMode);
		void SetTransformMatrixFromDocument(IImageDocument document, SetTransformMatrixParameters parameters);
		void ChangeCanvasSize(IImageDocument document, Size oldCanvasSize);
		void UpdateFilterGroup(IImageDocument document, uint layerID, IFiltersGroupDTO presetData, CancellationToken cancellationToken);
		bool SetMaskFromSource(IImageDocument document, IMaskInfo maskSource, ILayout maskDestination, CancellationToken cancellationToken);
		#endregion
	}
}
