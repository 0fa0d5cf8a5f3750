/*
 * Holds a preset's group ID, an amount and a UUID string.
 */
using System;

namespace Common.BatchProcessing.DataModels
{
    [Serializable]
    public class PresetsSettings
    {
        public int GroupID { get; set; }

        public int Amount { get; set; }
        public string Uuid { get; set; }
    }
}
