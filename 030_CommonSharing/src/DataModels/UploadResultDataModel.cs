/*
 * Reports an upload's outcome and message; the parameterless constructor starts as successful with
 * no message until the properties are set.
 */
namespace Common.Sharing.DataModels
{
    public class UploadResultDataModel
    {
        public bool IsSuccessful { get; set; } = true;
        public string Message { get; set; }

        public UploadResultDataModel() {}

        public UploadResultDataModel(bool isSuccessful, string message)
        {
            IsSuccessful = isSuccessful;
            Message = message;
        }
    }
}
