/*
 * Serializable activation settings without the token or hardware-generator fields of UserData.
 * CopyTo overwrites all four properties of the target. IsValid needs an activation code
 * SettingsHelper accepts plus a non-empty Hash, and ignores Email and IsExtended.
 */
using System;
using Common.Web.Helpers;
using Common.Web.Models.Abstract;

namespace Common.Web.DataModels
{
    [Serializable]
    public class UserSettings
    {
        public UserSettings()
        {
            Email = string.Empty;
            ActivationCode = string.Empty;
            Hash = string.Empty;
            IsExtended = false;
        }

        public string Email { get; set; }

        public string ActivationCode { get; set; }
        
        public string Hash { get; set; }
        
        public bool IsExtended { get; set; }

        public void CopyTo(UserSettings userSettings)
        {
            userSettings.Email = Email;
            userSettings.ActivationCode = ActivationCode;
            userSettings.Hash = Hash;
            userSettings.IsExtended = IsExtended;
        }

        public bool IsValid()
        {
            return SettingsHelper.Instance.IsValidActivationCode(ActivationCode) && !string.IsNullOrEmpty(Hash);
        }
    }
}
