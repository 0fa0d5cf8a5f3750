/*
 * Manages a document's undo history. Steps are added by name or by parameters, synchronously or
 * asynchronously. Undo, redo and a jump to a step work on any IImageDocument type with its
 * matching deserializer and a cancellation token. History can be rebuilt from a step list with a
 * current index, and the service exposes a default step as a plist node.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Common.Core.DataModels.History;
using Common.Core.DataModels.Parameters;
using Common.Core.Interfaces;
using PListNet.Nodes;

namespace Common.Core.Models.History
{
	public interface IHistoryService
	{
		event Action SaveHistoryStepStarted;
		event Action SaveHistoryStepFinished;
		HistoryStepInfo CurrentHistoryStep { get; }
		Task UndoAsync<T>(T document, IDeserializeSpecific<T> deserializeSpecific, CancellationToken cancellationToken) where T: IImageDocument;
		bool GetCanUndo();
		bool GetCanRedo();
		Task RedoAsync<T>(T document, IDeserializeSpecific<T> deserializeSpecific, CancellationToken cancellationToken) where T : IImageDocument;
		/// <summary>
		/// The target step is chosen by its file name, not by its index.
		/// </summary>
		Task ToStepAsync<T>(T document, IDeserializeSpecific<T> deserializeSpecific, string fileName, CancellationToken cancellationToken) where T : IImageDocument;
		void AddExistingDBStep(HistoryStepInfo step, CancellationToken cancellationToken);
		void AddStep(string stepName, CancellationToken token);
		void AddStep(AddStepParameters parameters, CancellationToken cancellationToken);
		Task AddStepAsync(string stepName, CancellationToken cancellationToken);
		/// <summary>
		/// stepInfo is optional and defaults to null.
		/// </summary>
		void ReplaceLastStepWith(string stepName, CancellationToken cancellationToken, string stepInfo = null);
		Task AddOriginalStepAsync();
		void CreateHistory(List<HistoryStepInfo> steps, int currentStep);
		int HistoryStepsCount { get; }
		IEnumerable<IHistoryStepInfo> GetHistoryList();
		int GetIndexOfCurrentHistoryStep();
		bool IsCheckPoint(int checkPoint);
		HistoryStepInfo CreateFirstStep();
		void CreateDefaultStep();
		DictionaryNode DefaultStep { get; }
		string LoadDocumentStepName { get; }
	}
}
