namespace Common.Web.Cloud.DataModels;

/// <summary>
/// The assistant's answer; ImageGuid is set locally to the image the request was about.
/// </summary>
public class AiAssistantResponseModel
{
	public bool Success { get; set; }

	public bool IsError { get; set; }

	public string ImageGuid { get; set; }
}
