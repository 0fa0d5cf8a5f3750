/*
 * Pairs a generative result with a flag saying whether a new token must be requested.
 */
using Common.Web.DataModels.EvderiaAccount;

namespace Common.Web.Models
{
    public struct GenApiResponse
    {
        public GenerativeResult Result { get; set; }
        public bool IsNeedRequestToken { get; set; }
    }
}
