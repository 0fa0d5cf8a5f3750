/*
 * Serializable result of a serial validation, carrying the main and trial outcomes plus trial-day
 * and device-count figures.
 */
using System;
using Common.Web.Enums;

namespace Common.Web.DataModels
{
    [Serializable]
    public class ResponseData
    {
        /// <summary>
        /// With this constructor Result keeps the enum default 0, which is SuccessfullyValidated
        /// rather than ResultUndefined.
        /// </summary>
        public ResponseData()
        {
        }

        public ResponseData(SerialValidationResultEnum result)
        {
            Result = result;
        }

        public SerialValidationResultEnum Result { get; set; }

        public SerialValidationResultEnum TrialResult { get; set; }

        public int TrialDays { get; set; }

        public int MaxDevicesCount { get; set; }

        public int DevicesLeft { get; set; }
    }
}
