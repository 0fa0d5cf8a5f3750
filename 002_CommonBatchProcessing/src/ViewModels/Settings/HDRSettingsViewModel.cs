/*
 * Backs the HDR part of the batch settings. The ghost-reduction reference and amount lists come
 * from HDRSettingsModel at construction, while every other property reads and writes through to a
 * BatchHDRSettings object supplied by Init. Init must run before those properties are used, and it
 * forces alignment and ghost reduction off when the data is not bracketed.
 * IsGhostReductionSettingsEnabled is derived by combining the bracketed flag with the
 * ghost-reduction switch.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Common.BatchProcessing.Models.Settings;
using Common.Core.DataModels;
using Common.Infrastructure.DataModels;
using Common.Infrastructure.Enums;
using Common.MVVM;

namespace Common.BatchProcessing.ViewModels.Settings;

public class HDRSettingsViewModel : ObservableItem
{
    #region Private members

    private HDRSettingsModel _model;
    /// <summary>
    /// Shared with the caller. Setters write into this instance and GetSettingsData returns the
    /// same reference, so there is no separate copy to commit.
    /// </summary>
    private BatchHDRSettings _settings;
    private ObservableCollection<KeyValuePair<EVReference, string>> _ghostReductionReferences;
    private ObservableCollection<KeyValuePair<GhostReductionAmount, string>> _ghostReductionAmounts;

    #endregion

    #region C-tor

    public HDRSettingsViewModel()
    {
        _model = new HDRSettingsModel();

        Init();
    }

    #endregion

    #region Public properties

    public bool IsBracketedData
    {
        get { return _settings.IsBracketed; }
        set
        {
            _settings.IsBracketed = value;
            RaisePropertyChanged();
        }
    }

    public ObservableCollection<KeyValuePair<EVReference, string>> GhostReductionReferences
    {
        get
        {
            return _ghostReductionReferences;
        }
        set
        {
            _ghostReductionReferences = value;
            RaisePropertyChanged();
        }
    }

    public EVReference SelectedEVReference
    {
        get
        {
            return _settings.EVReference;
        }
        set
        {
            _settings.EVReference = value;
            RaisePropertyChanged();
        }
    }

    public ObservableCollection<KeyValuePair<GhostReductionAmount, string>> GhostReductionAmounts
    {
        get
        {
            return _ghostReductionAmounts;
        }
        set
        {
            _ghostReductionAmounts = value;
            RaisePropertyChanged();
        }
    }

    public GhostReductionAmount SelectedAmount
    {
        get
        {
            return _settings.Amount;
        }
        set
        {
            _settings.Amount = value;
            RaisePropertyChanged();
        }
    }

    public bool UseAlingment
    {
        get
        {
            return _settings.IsAlignment;
        }
        set
        {
            _settings.IsAlignment = value;
            RaisePropertyChanged();
        }
    }

    public bool UseChromaticAberrationRemoval
    {
        get
        {
            return _settings.IsChromaticAberrationRemoval;
        }
        set
        {
            _settings.IsChromaticAberrationRemoval = value;
            RaisePropertyChanged();
        }
    }

    public bool UseGhostReduction
    {
        get
        {
            return _settings.IsGhostReduction;
        }
        set
        {
            // Also raises IsGhostReductionSettingsEnabled, because that derived value depends on
            // this flag.
            _settings.IsGhostReduction = value;
            RaisePropertyChanged();
            RaisePropertyChanged(nameof(IsGhostReductionSettingsEnabled));
        }
    }

    public bool UseDenoise
    {
        get { return _settings.IsDenoiseEnabled; }
        set
        {
            _settings.IsDenoiseEnabled = value;
            RaisePropertyChanged();
        }
    }

    public bool IsGhostReductionSettingsEnabled
    {
        get
        {
            // True only when the data is bracketed and ghost reduction is on. For example,
            // bracketed data with ghost reduction off gives false.
            return IsBracketedData && UseGhostReduction;
        }
    }

    public bool IsRawDevelopApply
    {
        get
        {
            // Read from the global application settings on every get, not from _settings.
            return Core.Containers.AppStorages.AppSettings.IsRawDevelopApplyInLoadImage;
        }
    }

    #endregion

    #region Public methods

    public BatchHDRSettings GetSettingsData()
    {
        return _settings;
    }

    public HDRSettingsViewModel Init(BatchHDRSettings settings)
    {
        _settings = settings;

        // For non-bracketed data the setters are used, so false is written into the supplied
        // settings and notifications fire. The derived ghost-reduction flag is included through
        // UseGhostReduction's setter.
        if (!_settings.IsBracketed)
        {
            UseAlingment = false;
            UseGhostReduction = false;
        }
        else
        {
            // For bracketed data the stored values are kept and only announced.
            RaisePropertyChanged(nameof(UseAlingment));
            RaisePropertyChanged(nameof(UseGhostReduction));
            RaisePropertyChanged(nameof(IsGhostReductionSettingsEnabled));
        }

        RaisePropertyChanged(nameof(IsBracketedData));
        RaisePropertyChanged(nameof(SelectedEVReference));
        RaisePropertyChanged(nameof(SelectedAmount));
        RaisePropertyChanged(nameof(UseChromaticAberrationRemoval));
        RaisePropertyChanged(nameof(UseDenoise));

        return this;
    }

    #endregion

    #region Private methods

    private void Init()
    {
        // The lists are loaded once. They do not depend on the settings, so they are kept across
        // later Init calls.
        GhostReductionAmounts = _model.GetGhostReductionAmounts();
        GhostReductionReferences = _model.GetGhostReductionReferences();
    }

    #endregion
}
