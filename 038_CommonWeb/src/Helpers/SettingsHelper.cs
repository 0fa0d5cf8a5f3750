using System;
using System.Linq;
using Common.Infrastructure.Interfaces;
using Common.Web.Models;
using Common.Web.Models.Abstract;

namespace Common.Web.Helpers
{
    /// <summary>
    /// Rules for the stored account data: the activation code's form and the hardware-id method.
    /// </summary>
    public class SettingsHelper
    {
        private const int MinActivationCodeLength = 8;

        private static readonly Lazy<SettingsHelper> _instance = new Lazy<SettingsHelper>(() => new SettingsHelper());

        public static SettingsHelper Instance => _instance.Value;

        /// <summary>
        /// The method used for the signed-in user's hardware id.
        /// </summary>
        public IHardwareIDGenerator UserHwIdGenerationMethod => GetLatestHwIdGenerationMethod();

        /// <summary>
        /// Only the form is checked here (letters, digits and dashes, at least eight characters);
        /// whether the code is valid only the licence server decides.
        /// </summary>
        public bool IsValidActivationCode(string activationCode)
        {
            return !string.IsNullOrWhiteSpace(activationCode)
                   && activationCode.Trim().Length >= MinActivationCodeLength
                   && activationCode.Trim().All(c => char.IsLetterOrDigit(c) || c == '-');
        }

        public HardwareInfoGenerator GetLatestHwIdGenerationMethod()
        {
            return new MotherboardProcessorBiosVolumeHardwareInfoGenerator();
        }
    }
}
