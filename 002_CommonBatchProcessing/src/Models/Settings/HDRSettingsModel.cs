/*
 * Supplies the choices for the HDR ghost-reduction drop-downs. Each call builds a new collection
 * pairing an enum value with its translated label, in the order shown: EV references from lowest
 * to highest, and amounts from Low to Highest.
 */
using Common.Infrastructure.Enums;
using Common.Localizer.Helpers;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace Common.BatchProcessing.Models.Settings
{
    public class HDRSettingsModel
    {
        /// <summary>
        /// Labels are translated at call time, so a language change shows up on the next call.
        /// </summary>
        public ObservableCollection<KeyValuePair<EVReference, string>> GetGhostReductionReferences()
        {
            return new ObservableCollection<KeyValuePair<EVReference, string>>
            {
                KeyValuePair.Create(EVReference.Lowest, TranslatorExtension.Translate("Lowest EV")),
                KeyValuePair.Create(EVReference.Medium, TranslatorExtension.Translate("Medium EV")),
                KeyValuePair.Create(EVReference.Highest, TranslatorExtension.Translate("Highest EV")),
            };
        }

        /// <summary>
        /// Four levels, Low through Highest; the enum value is the key the settings store.
        /// </summary>
        public ObservableCollection<KeyValuePair<GhostReductionAmount, string>> GetGhostReductionAmounts()
        {
            return new ObservableCollection<KeyValuePair<GhostReductionAmount, string>>
            {
                KeyValuePair.Create(GhostReductionAmount.Low, TranslatorExtension.Translate("Low")),
                KeyValuePair.Create(GhostReductionAmount.Medium, TranslatorExtension.Translate("Medium")),
                KeyValuePair.Create(GhostReductionAmount.High, TranslatorExtension.Translate("High")),
                KeyValuePair.Create(GhostReductionAmount.Highest, TranslatorExtension.Translate("Highest")),
            };
        }
    }
}
