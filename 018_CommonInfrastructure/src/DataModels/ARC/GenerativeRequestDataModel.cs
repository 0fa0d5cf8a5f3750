using System.Text.Json.Serialization;

namespace Common.Infrastructure.DataModels.ARC
{
    /// <summary>
    /// The body of a generative request, serialised with System.Text.Json.
    /// </summary>
    public class GenerativeRequestDataModel
    {
        /// <summary>
        /// The JSON names are the wire format. Renaming a C# property leaves the request unchanged;
        /// editing a name string changes it.
        /// </summary>
        [JsonPropertyName("image")]
        public string Image { get; set; }

        [JsonPropertyName("mask")]
        public string Mask { get; set; }

        [JsonPropertyName("prompt")]
        public string Prompt { get; set; }

        [JsonPropertyName("negative_prompt")]
        public string NegativePrompt { get; set; }

        /// <summary>
        /// Unless the serializer options skip defaults, an unset InputSize, Scale, DdimSteps or
        /// Seed is still sent, as 0.
        /// </summary>
        [JsonPropertyName("input_size")]
        public int InputSize { get; set; }

        [JsonPropertyName("scale")]
        public double Scale { get; set; }

        [JsonPropertyName("ddim_steps")]
        public int DdimSteps { get; set; }

        [JsonPropertyName("seed")]
        public int Seed { get; set; }

        [JsonPropertyName("action")]
        public string Action { get; set; }
    }
}
