/*
 * Reuses the masking history behaviour unchanged; its only member is a constructor that passes
 * both arguments to the base.
 */
using Common.Core.Interfaces;

namespace FenteNo.DAM.Core.Models {
    public class LayerMaskingStatefullModel : MaskingStatefullModel {

        public LayerMaskingStatefullModel ( IMaskingLocalHistoryInfo localHistory, ILocalHistoryManager localHistoryManager ) : base(localHistory, localHistoryManager) {
        }
    }
}
