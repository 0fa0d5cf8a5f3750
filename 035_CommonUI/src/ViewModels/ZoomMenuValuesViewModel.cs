/*
 * Supplies a zoom drop-down's entries, selection and percentage text, and turns menu commands into
 * events for the view that does the scaling. Init fills the list once: a Fit to Screen entry, an
 * empty separator entry, then fixed percentages stored as scale factors. The scaling side reports
 * its scale through ZoomScaleChanged, which syncs the selection and text. It sets the fit factor
 * through SetFitToScreenValue. Commands raise Zoom, ZoomIn or ZoomOut, and their can-execute
 * checks consult the current navigation module and the optional IsCanZoomIn and IsCanZoomOut
 * callbacks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.UI.DataModels;
using Common.UI.Interfaces;

namespace Common.UI.ViewModels
{
	public class ZoomMenuValuesViewModel : ObservableItem, IZoomMenuViewModel
	{
		#region Fields

		private ObservableCollection<ZoomMenuItem> _zoomMenuItemsList;
		private ZoomMenuItem _zoomMenuItemSelected;
		private string _zoomValueStr;

		#endregion Fields
		
		/// <summary>
		/// This translated label is both the Fit to Screen entry's name and the key that
		/// SetFitToScreenValue searches for.
		/// </summary>
		private readonly string FitToScreen = TranslatorExtension.Translate("Fit to Screen");


		public event Action ZoomIn;
		public event Action ZoomOut;
		public event Action<double> Zoom;

		/// <summary>
		/// These are optional limits supplied by the owner; when left null, zoom in and out are
		/// limited only by the current module.
		/// </summary>
		public Func<bool> IsCanZoomIn;
		public Func<bool> IsCanZoomOut;
		#region Methods
		
		public ZoomMenuValuesViewModel()
		{
			Init();

			// The text starts at 0% until a real scale is reported.
			SetZoomValueStr(0);
		}

		#endregion Methods
		
		#region Properties

		public ObservableCollection<ZoomMenuItem> ZoomMenuItemsList
		{
			get
			{
				return _zoomMenuItemsList;
			}
			set
			{
				if(_zoomMenuItemsList != value)
				{
					_zoomMenuItemsList = value;
					RaisePropertyChanged(nameof(ZoomMenuItemsList));
				}
			}
		}
		public ZoomMenuItem ZoomMenuItemSelected
		{
			get
			{
				return _zoomMenuItemSelected;
			}
			set
			{
				if(_zoomMenuItemSelected != value)
				{
					_zoomMenuItemSelected = value;
					RaisePropertyChanged(nameof(ZoomMenuItemSelected));
				}
			}
		}
		public string ZoomValueStr
		{
			get
			{
				return _zoomValueStr;
			}
			set
			{
				if(_zoomValueStr != value)
				{
					_zoomValueStr = value;
					RaisePropertyChanged(nameof(ZoomValueStr));
				}
			}
		}

		#endregion Properties
		public void ZoomScaleChanged(double value)
		{
			// Entries are matched on an exact double scale factor, and a scale matching no entry
			// clears the selection. Once Fit to Screen holds a factor equal to a fixed entry, say
			// 1.0, it is selected because it comes first.
			var menuItem = ZoomMenuItemsList.FirstOrDefault(x => x.Value == value);

			if(menuItem is not null)
			{
				var itemSelected = ZoomMenuItemsList.FirstOrDefault(x => x.Name == menuItem.Name);
				if(ZoomMenuItemSelected != itemSelected)
					ZoomMenuItemSelected = itemSelected;
			}
			else
			{
				ZoomMenuItemSelected = null;
			}

			SetZoomValueStr(value);
		}

		public void SetFitToScreenValue(double value)
		{
			var item = ZoomMenuItemsList.FirstOrDefault(x => x.Name == FitToScreen);

			if(item is not null)
			{
				item.Value = value;
			}
		}

		#region Methods

		private void Init()
		{
			var items = new List<ZoomMenuItem>();
			
			AddValue(items, FitToScreen);
			AddSeparator(items);
			AddValue(items, 25);
			AddValue(items, 50);
			AddValue(items, 100);
			AddValue(items, 200);
			AddValue(items, 300);
			AddValue(items, 600);
			AddValue(items, 1200);

			ZoomMenuItemsList = new ObservableCollection<ZoomMenuItem>(items);
		}

		#endregion Methods

		private void SetZoomValueStr(double value)
		{
			// The percentage is truncated rather than rounded, so 1.237 gives 123%.
			ZoomValueStr = $"{(int)(value * 100)}%";
		}

		private void AddSeparator(List<ZoomMenuItem> list)
		{
			// A separator is an entry with a null Name and a zero Value.
			list.Add(new ZoomMenuItem());
		}

		private void AddValue(List<ZoomMenuItem> list, double value)
		{
			// For example, 25 becomes the name 25% and the factor 0.25.
			list.Add(new ZoomMenuItem()
			{
				Name = $"{ Convert.ToInt32(value)}%",
				Value = value / 100.0
			});
		}

		private void AddValue(List<ZoomMenuItem> list, string value)
		{
			// The value stays NaN until SetFitToScreenValue supplies the real factor.
			list.Add(new ZoomMenuItem()
			{
				Name = value,
				Value = Double.NaN
			});
		}

		#region IZoomMenuViewModel

		public void ZoomOutCommandExecute()
		{
			ZoomOut?.Invoke();
		}

		public void ZoomInCommandExecute()
		{
			ZoomIn?.Invoke();
		}

		public void ZoomCommandExecute()
		{
			// With no selection, such as after an unmatched scale, nothing is raised.
			if(ZoomMenuItemSelected is not null)
			{
				Zoom?.Invoke(ZoomMenuItemSelected.Value);
			}
		}

		public bool ZoomCommandCanExecute()
		{
			// Zoom is disabled while any of the listed modules is current.
			var currentModule = NavigationManager.Instance.GetCurrentModule();


			if(currentModule == NavigationToViewEnum.ConfigurationModule 
			   || currentModule == NavigationToViewEnum.CalibrationModule
				 || currentModule == NavigationToViewEnum.NotesModule
				 || currentModule == NavigationToViewEnum.FreeRunningView
				 || currentModule == NavigationToViewEnum.SettingsModule
				 || currentModule == NavigationToViewEnum.LoginView
				 || currentModule == NavigationToViewEnum.ReportsModule
				 || currentModule == NavigationToViewEnum.AboutView)
				return false;

			return true;
		}

		public bool ZoomOutCommandCanExecute()
		{
			// A null callback adds no extra limit.
			return ZoomCommandCanExecute() && (IsCanZoomOut == null || IsCanZoomOut());
		}

		public bool ZoomInCommandCanExecute()
		{
			return ZoomCommandCanExecute() && (IsCanZoomIn == null || IsCanZoomIn());
		}

		#endregion IZoomMenuViewModel
	}
}
