using System;

namespace Common.Core.DataModels
{
    /// <summary>
    /// Stores information about .dcp files for the camera models 
    /// </summary>
    [Serializable]
    public class DCPDefault
    {
        /// <summary>
        /// A camera model canonized
        /// </summary>
        public string CanonizedCameraNameModel { get; set; }
        /// <summary>
        /// A .dcp file location for default 
        /// </summary>
        public string DefaultDcpFileName { get; set; }

        /// <summary>
        /// Init
        /// </summary>
        public DCPDefault()
        {
            // Empty strings rather than null, so the parameterless constructor yields a
            // lookup-ready default.
            CanonizedCameraNameModel = string.Empty;
            DefaultDcpFileName = string.Empty;
        }

        /// <summary>
        /// Init
        /// </summary>
        /// <param name="canonizedCameraNameModel">Camera model name</param>
        /// <param name="defaultDcpFileName"></param>
        public DCPDefault(string canonizedCameraNameModel, string defaultDcpFileName)
        {
            // Arguments are stored as given, with no null check or canonization.
            CanonizedCameraNameModel = canonizedCameraNameModel;
            DefaultDcpFileName = defaultDcpFileName;
        }
    }
}
