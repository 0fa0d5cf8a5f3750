namespace Common.Infrastructure.Models
{
    /// <summary>
    /// Endpoints and generation parameters for generative requests; a null prompt or seed leaves
    /// the request's own value in use.
    /// </summary>
    public class GenOptions
    {
        public string AuthUrl { get; set; }

        public string ProducerURL { get; set; }

        public string SubscriptionURL { get; set; }

        public string Promt { get; set; }

        public string NegativePromt { get; set; }

        public int InputSize { get; set; }

        public double Scale { get; set; }

        public int DdimSteps { get; set; }

        public int? SeedOverride { get; set; }
    }
}
