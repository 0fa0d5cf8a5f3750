/*
 * Exposes a mask's state id, its history name id and its history info.
 */
using System;
using Common.Core.DataModels;

namespace Common.Core.Interfaces {
	public interface IMaskInfo {
		Guid MaskState { get; }
		Guid HistoryMaskName { get; set; }
		MaskHistoryInfo MaskHistoryInfo { get; set; }
	}
}
