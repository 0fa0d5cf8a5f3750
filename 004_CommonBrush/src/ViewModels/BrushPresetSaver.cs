/*
 * Remembers a brush preset for each editing context, so that switching filter, tab or brush mode
 * brings back the size, softness and opacity last used there. SaveCurrentPreset routes the preset
 * being left into a slot chosen by filter type, mask tab and brush mode. GetCurrentPreset reads
 * the matching slot back. Magic light and neon glow read the mask tab and effect mask from the
 * shared instrument storage. Dodge and burn keep a dictionary keyed by brush mode, which the
 * constructor seeds. Any context without its own slot falls back to _lastPreset, which is also the
 * default preset.
 */
using Common.Core.Interfaces.Instruments;
using Common.MVVM;
using Common.Brush.Models;
using Common.Infrastructure.Enums;
using Common.Core.Models.Instruments.Settings;
using Common.Infrastructure.Interfaces.Instruments;
using MiplWrapper;
using Prism.Events;
using System.Collections.Generic;
using Unity;


namespace Common.Brush.ViewModels
{
    public class BrushPresetSaver
    {
        /// <summary>
        /// Only the dodge and burn draw and burn presets start at opacity 50; every other factory
        /// below uses opacity 100.
        /// </summary>
        private const int OpacityDodgeBurnDefault = 50;
        private const int OpacityDefault = 100;
        private const int SizeDefault = 100;
        private const int SoftnessDefault = 100;
        private const int FreeNeonEraseSoftnessDefault = 0;

        private readonly ICurrentInstrumentStorage _instrumentStorage;
        /// <summary>
        /// Readonly, and SaveNeonPreset has no branch for free-form neon drawing, so this field is
        /// never reassigned.
        /// </summary>
        private readonly BrushPresetViewModel _freeNeonDrawPreset = CreateFreeNeonDrawPreset();

        /// <summary>
        /// Shared slot that serves every filter without its own slot, the mask tab of magic light
        /// and neon glow, and GetDefaultPreset.
        /// </summary>
        private BrushPresetViewModel _lastPreset = CreateDefaultPreset();
        private BrushPresetViewModel _bokehPreset = CreateDefaultPreset();
        private BrushPresetViewModel _magicLightPreset = CreateMagicLightPreset();
        private BrushPresetViewModel _waterColorPreset = CreateWaterColorPreset();
        private BrushPresetViewModel _freeNeonErasePreset = CreateFreeNeonErasePreset();
        private BrushPresetViewModel _neonObjectPreset = CreateNeonPreset();
        /// <summary>
        /// Keyed by brush mode. The constructor seeds draw, burn and erase. Reading any other mode
        /// before it has been saved throws KeyNotFoundException from the indexer.
        /// </summary>
        private Dictionary<BrushModeEnum, BrushPresetViewModel> _dodgeBurnPresets = new();

        public BrushPresetSaver(ICurrentInstrumentStorage instrumentStorage)
        {
            _instrumentStorage = instrumentStorage;
            InitDodgeBurnPreset();
        }

        /// <summary>
        /// isMaskTab only affects magic light and neon glow. Dodge and burn file the preset under
        /// brushMode, bokeh and water colour replace their own slot, and every other filter
        /// replaces _lastPreset.
        /// </summary>
        public void SaveCurrentPreset(
            FilterType filterType,
            BrushPresetViewModel currentPreset,
            BrushModeEnum brushMode,
            bool isMaskTab = true)
        {
            switch (filterType)
            {
                case FilterType.DodgeBurn:
                    SaveDodgeBurnPreset(brushMode, currentPreset);
                    break;
                case FilterType.Bokeh:
                    _bokehPreset = currentPreset;
                    break;
                case FilterType.WaterColor:
                    _waterColorPreset = currentPreset;
                    break;
                case FilterType.MagicLight:
                    if (isMaskTab)
                    {
                        _lastPreset = currentPreset;
                    }
                    else
                    {
                        _magicLightPreset = currentPreset;
                    }
                    break;
                case FilterType.NeonGlow:
                    SaveNeonPreset(currentPreset, brushMode, isMaskTab);
                    break;
                default:
                    _lastPreset = currentPreset;
                    break;
            }
        }

        /// <summary>
        /// currentPreset and currentBrushMode are used only for dodge and burn. Magic light and
        /// neon glow take the mask tab from the current instrument rather than from a parameter, so
        /// a current instrument must be set for them.
        /// </summary>
        public BrushPresetViewModel GetCurrentPreset(
            FilterType filterType,
            BrushPresetViewModel currentPreset,
            BrushModeEnum currentBrushMode,
            BrushModeEnum newBrushMode)
        {
            return filterType switch
            {
                FilterType.Bokeh => _bokehPreset,
                FilterType.MagicLight => GetMagicLightPreset(),
                FilterType.WaterColor => _waterColorPreset,
                FilterType.NeonGlow => GetNewNeonPreset(newBrushMode),
                FilterType.DodgeBurn => GetDodgeBurnPreset(filterType, currentPreset, currentBrushMode, newBrushMode),
                _ => _lastPreset
            };
        }
        public BrushPresetViewModel GetDefaultPreset()
        {
            return _lastPreset;
        }
        private BrushPresetViewModel GetMagicLightPreset()
        {
            // On the mask tab, magic light shares _lastPreset with plain filters; outside it, the
            // magic light slot is used, which starts at size 20 and softness 0.
            BrushPresetViewModel preset = _lastPreset;
            if (!_instrumentStorage.CurrentInstrument.IsMaskTab)
                preset = _magicLightPreset;
            return preset;
        }
        private void SaveNeonPreset(BrushPresetViewModel currentPreset, BrushModeEnum brushMode, bool isMaskTab)
        {
            // Stores a new preset built from the four values instead of the object that was passed
            // in.
            var modifiedPreset = new BrushPresetViewModel
            {
                Image = currentPreset.Image,
                Opacity = currentPreset.Opacity,
                Size = currentPreset.Size,
                Softness = currentPreset.Softness
            };


            if (!isMaskTab)
            {
                // If the current instrument is missing or its settings are not neon glow settings,
                // nothing is saved outside the mask tab.
                var neonInstrument = _instrumentStorage.CurrentInstrument?.BrushSettings as NewNeonGlowBrushSettings;
                if (neonInstrument != null)
                {
                    // Free-form erase goes to its own slot, any mode outside free-form goes to the
                    // object slot, and free-form drawing is not stored.
                    bool freeformEnabled = neonInstrument.EffectMaskID == neonInstrument.FreeNeonMaskEffectID;
                    bool eraseModeIsEnabled = brushMode == BrushModeEnum.MIPL_BRUSH_MODE_ERASE;

                    if (freeformEnabled && eraseModeIsEnabled)
                    {
                        _freeNeonErasePreset = modifiedPreset; 
                    }
                    else
                    {
                        if (!freeformEnabled)
                        {
                            _neonObjectPreset = modifiedPreset;
                        }
                    }
                }
            }
            else
            {
                if (isMaskTab)
                {
                    _lastPreset = modifiedPreset;
                }
            }
        }
        private BrushPresetViewModel GetNewNeonPreset(BrushModeEnum brushMode)
        {
            // Outside the mask tab, an effect mask ID of 1 picks the free-form slots: draw mode
            // gets the draw preset and every other mode gets the erase preset. Other IDs share the
            // object preset.
            if (!_instrumentStorage.CurrentInstrument.IsMaskTab)
            {
                if (_instrumentStorage.CurrentInstrument.BrushSettings.EffectMaskID == 1)
                {
                    return brushMode == BrushModeEnum.MIPL_BRUSH_MODE_DRAW ? _freeNeonDrawPreset : _freeNeonErasePreset;
                }
                else
                {
                    return _neonObjectPreset; 
                }
            }

            return _lastPreset;
        }
        private BrushPresetViewModel GetDodgeBurnPreset(
            FilterType filterType,
            BrushPresetViewModel currentPreset,
            BrushModeEnum currentBrushMode,
            BrushModeEnum newBrushMode)
        {
            BrushPresetViewModel preset = _lastPreset;
            if (filterType == FilterType.DodgeBurn)
            {
                // Example: switching from draw to burn first files the outgoing preset under draw,
                // then returns the burn entry, which starts at opacity 50. With no mode change
                // nothing is saved, and the stored entry for that mode is returned.
                if (currentBrushMode != newBrushMode)
                {
                    SaveDodgeBurnPreset(currentBrushMode, currentPreset);
                }
                preset = GetDodgeBurnPreset(newBrushMode);
            }
            
            return preset;
        }
        private void SaveDodgeBurnPreset(BrushModeEnum brushMode, BrushPresetViewModel currentPreset)
        {
            // Indexer assignment adds a missing mode or replaces the existing entry.
            _dodgeBurnPresets[brushMode] = currentPreset;
        }

        private BrushPresetViewModel GetDodgeBurnPreset(BrushModeEnum brushMode)
        {
            return _dodgeBurnPresets[brushMode];
        }

        private void InitDodgeBurnPreset()
        {
            // Draw and burn start from the dodge and burn defaults (opacity 50); erase starts from
            // the general default (opacity 100).
            _dodgeBurnPresets.Add(BrushModeEnum.MIPL_BRUSH_MODE_DRAW, CreateDefaultDodgeBurnPreset());
            _dodgeBurnPresets.Add(BrushModeEnum.MIPL_BRUSH_MODE_BURN, CreateDefaultDodgeBurnPreset());
            _dodgeBurnPresets.Add(BrushModeEnum.MIPL_BRUSH_MODE_ERASE, CreateDefaultPreset());
        }

        private static BrushPresetViewModel CreateDefaultPreset()
        {
            return new BrushPresetViewModel
            {
                Image = null,
                Opacity = OpacityDefault,
                Size = SizeDefault,
                Softness = SoftnessDefault
            };
        }

        private static BrushPresetViewModel CreateDefaultDodgeBurnPreset()
        {
            return new BrushPresetViewModel
            {
                Image = null,
                Opacity = OpacityDodgeBurnDefault,
                Size = SizeDefault,
                Softness = SoftnessDefault
            };
        }

        private static BrushPresetViewModel CreateWaterColorPreset()
        {
            return new BrushPresetViewModel
            {
                Image = null,
                Opacity = 100,
                Softness = 100,
                Size = 100
            };
        }

        private static BrushPresetViewModel CreateMagicLightPreset()
        {
            return new BrushPresetViewModel
            {
                Image = null,
                Opacity = 100,
                Softness = 0,
                Size = 20
            };
        }

        private static BrushPresetViewModel CreateFreeNeonDrawPreset()
        {
            return new BrushPresetViewModel
            {
                Image = null,
                Opacity = 100,
                Softness = 0,
                Size = 10
            };
        }

        private static BrushPresetViewModel CreateNeonPreset()
        {
            return new BrushPresetViewModel
            {
                Image = null,
                Opacity = OpacityDefault,
                Size = SizeDefault,
                Softness = SoftnessDefault
            };
        }

        private static BrushPresetViewModel CreateFreeNeonErasePreset()
        {
            return new BrushPresetViewModel
            {
                Image = null,
                Opacity = 100,
                Size = SizeDefault,
                Softness = FreeNeonEraseSoftnessDefault
            };
        }
    }
}
