/*
 * Supplies an About window with the application name, a translated version label and a close
 * command that runs the callback passed to the constructor.
 */
using System;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using Common.MVVM;
using Prism.Commands;


namespace Sydalin.DAM.About.ViewModels
{
	public class AboutWindowViewModel : ObservableItem
	{
		#region Variables

		private readonly Action _closeAction;

		#endregion

		#region Constructor

		public AboutWindowViewModel(Action closeAction)
		{
			_closeAction = closeAction;
		}

		#endregion

		#region Public

		public string AppName => ApplicationHelper.AppInfo.AppName;

		public string ProductVersion => $"{"Version".Translate()} {ApplicationHelper.GetAboutVersion()}";

		/// <summary>
		/// Each read of this property builds a new command instance.
		/// </summary>
		public DelegateCommand CloseWindowCommand => new DelegateCommand(CloseWindow);

		#endregion

		#region Private

		private void CloseWindow()
		{
			// If the callback is null, the command does nothing.
			_closeAction?.Invoke();
		}

		#endregion
	}
}
