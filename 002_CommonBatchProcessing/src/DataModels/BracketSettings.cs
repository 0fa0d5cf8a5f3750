/*
 * Keeps bracketed and single-image HDR modes mutually exclusive. Turning IsBracketed on clears
 * IsSingleImageHDR, and IsSingleImageHDR can become true only while IsBracketed is false, so to
 * switch modes clear IsBracketed first.
 */
using System;

namespace Common.BatchProcessing.DataModels
{
    [Serializable]
    public class BracketSettings
    {
        private bool _isBracketed;

        private bool _isSingleImageHDR;

        public bool IsBracketed
        {
            get => _isBracketed;
            set
            {
                _isBracketed = value;
                if (_isBracketed)
                {
                    _isSingleImageHDR = false;
                }
            }
        }

        public bool IsSingleImageHDR
        {
            get => _isSingleImageHDR;
            set => _isSingleImageHDR = !_isBracketed && value;
        }
    }
}
