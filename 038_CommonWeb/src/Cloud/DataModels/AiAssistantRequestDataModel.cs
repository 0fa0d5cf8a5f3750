/*
 * Holds three settable strings naming an image, a hardware UUID and a bundle.
 */
namespace Common.Web.Cloud.DataModels;

public class AiAssistantRequestDataModel
{
	public string ImageGuid { get; set; }

	public string HardwareUUID { get; set; }

	public string BundleId { get; set; }
}
