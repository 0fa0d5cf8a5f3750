/*
 * Holds a user's activation details and hardware-ID generation choice, and copies them between
 * instances. IsValid needs an activation code that SettingsHelper accepts, a defined generation
 * method number and a non-empty Hash. IsNewUserData tells token-based accounts apart.
 * IsLatestHwIdGenerationMethod compares the stored generator with the one SettingsHelper reports
 * as latest.
 */
using System;
using Common.Web.Helpers;
using Common.Web.Models.Abstract;

namespace Common.Web.DataModels
{
    [Serializable]
    public class UserData
    {
        public UserData()
        {
            Email = string.Empty;
            ActivationCode = string.Empty;
            Hash = string.Empty;
            HwIdGenerationMethod = (int)HwIdGenerationMethodEnum.MotherboardSn_ProcessorId; // 0 by default
        }

        public string Email { get; set; }

        public string ActivationCode { get; set; }

        public string Hash { get; set; }

        /// <summary>
        /// The account session token; accounts signed in by e-mail have one, older activations
        /// only the activation code.
        /// </summary>
        public string UserToken { get; set; }

        public HardwareInfoGenerator HardwareInfoGenerator { get; set; }

        /// <summary>
        /// Kept as an int rather than the private enum; IsValid accepts only 0, 1 or 2, so a stored
        /// 3 makes the data invalid.
        /// </summary>
        public int HwIdGenerationMethod { get; set; }

        public void CopyTo(UserData userData)
        {
            userData.Email = Email;
            userData.ActivationCode = ActivationCode;
            userData.Hash = Hash;
            userData.UserToken = UserToken;
            userData.HwIdGenerationMethod = HwIdGenerationMethod;
            userData.HardwareInfoGenerator = HardwareInfoGenerator;
        }

        public bool IsNewUserData()
        {
            // The constructor leaves UserToken unset, so a fresh instance reports false until a
            // token is assigned.
            return !string.IsNullOrEmpty(UserToken);
        }

        public bool IsValid()
        {
            return SettingsHelper.Instance.IsValidActivationCode(ActivationCode) &&
                   Enum.IsDefined(typeof(HwIdGenerationMethodEnum), HwIdGenerationMethod) &&
                   !string.IsNullOrEmpty(Hash);
        }

        public bool IsLatestHwIdGenerationMethod()
        {
            var latestMethod = SettingsHelper.Instance.GetLatestHwIdGenerationMethod();
            // Compares runtime types only, so any instance of the same generator class counts as
            // latest; HwIdGenerationMethod is not consulted.
            return HardwareInfoGenerator.GetType() == latestMethod.GetType();
        }

        private enum HwIdGenerationMethodEnum
        {
            MotherboardSn_ProcessorId = 0,
            MotherboardSn_ProcessorId_BiosSn = 1,
            MotherboardSn_ProcessorId_BiosSn_SystemVolumeSn = 2
        }
    }
}
