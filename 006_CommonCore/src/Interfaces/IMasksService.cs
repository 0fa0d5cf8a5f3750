/*
 * Declares mask operations, each aimed at one layer of an image document by layer id, plus a
 * global show switch.
 */
using MiplWrapper;

namespace Common.Core.Interfaces {
	public interface IMasksService {
		bool CanCopy { get; }
		/// <summary>
		/// Clear and remove each have a second form with the WithoutHistory suffix, which takes the
		/// same parameters.
		/// </summary>
		void ClearMask(IImageDocument document, uint idLayout);
		void ClearMaskWithoutHistory(IImageDocument document, uint idLayout);
		void RemoveMask(IImageDocument document, uint idLayout);
		void RemoveMaskWithoutHistory(IImageDocument document, uint idLayout);
		void InvertMask(IImageDocument document, uint idLayout);
		void FillMask(IImageDocument document, uint idLayout);
		void CopyMask(IImageDocument document, uint idLayout);
		void PasteMask(IImageDocument document, uint idLayout);
		void ShowMask(bool isShow);
		/// <summary>
		/// The three update calls share their arguments and differ by name: full update, preview
		/// only, or cache.
		/// </summary>
		void MaskUpdate(IImageDocument document, uint idLayout);
		void MaskUpdateOnlyPreview(IImageDocument document, uint idLayout);
		void MaskCacheUpdate(IImageDocument document, uint idLayout);
	}
}
