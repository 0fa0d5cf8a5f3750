/*
 * Value type that carries the image, mask, prompt and filter type for one generative request; each
 * copy is independent.
 */
using Common.Infrastructure.Enums;

namespace Common.Web.Models
{
    public struct GenApiRequest
    {
        public string Image { get; set; }
        public string Mask { get; set; }
        public string Promt { get; set; }
        public FilterType FilterType { get; set; }
    }
}
