using System;
using System.Windows;
using Common.Core.Interfaces;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using static Common.Core.Events.DocumentEvents;

namespace Common.FileSaveDialog.Models
{
	public class FileSaveDialogModel
	{
		private Action _success;
		public Action ExportComplete;
		private ICommonCommandMediatorContainer _mediatorContainer;
		private bool _saveFailed;

		public FileSaveDialogModel(Action success)
		{
			_success = success;
			_mediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
			EventContainer.EventInstance.EventAggregator.GetEvent<DocumentSaveFailed>().Subscribe(OnSaveFailed);

		}
		public void Cancel(Window window)
		{
			CloseWindow(window);
		}

		/// <summary>
		/// Runs the follow-up action without saving; Cancel only closes.
		/// </summary>
		public void DontSave(Window window)
		{
			CloseWindow(window);
			_success?.Invoke();
		}
		/// <summary>
		/// Closes the dialog, saves through the shared file commands, then runs the follow-up
		/// action unless the save failed: the document keeps its changes and its window stays.
		/// </summary>
		public void Save(Window window)
		{
			CloseWindow(window);
			_saveFailed = false;
			_mediatorContainer.FilesCommands.Save.Execute();
			if (!_saveFailed)
			{
				_success?.Invoke();
			}
		}

		private void OnSaveFailed(IImageDocument document)
		{
			_saveFailed = true;
		}
		/// <summary>
		/// A null window is ignored.
		/// </summary>
		private void CloseWindow(Window window)
		{
			window?.Close();
			window = null;
		}

	}
}
