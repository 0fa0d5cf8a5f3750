using System;
using System.Windows;
using Common.Infrastructure.Mediators;

namespace Common.FileSaveDialog.Models
{
	public class FileSaveDialogModel
	{
		private Action _success;
		public Action ExportComplete;
		private ICommonCommandMediatorContainer _mediatorContainer;

		public FileSaveDialogModel(Action success)
		{
			_success = success;
			_mediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();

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
		/// action.
		/// </summary>
		public void Save(Window window)
		{
			CloseWindow(window);
			_mediatorContainer.FilesCommands.Save.Execute();
			_success?.Invoke();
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
