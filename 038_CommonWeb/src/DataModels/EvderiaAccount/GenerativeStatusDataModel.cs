using System.Net;
using Newtonsoft.Json;

namespace Common.Web.DataModels.EvderiaAccount;

/// <summary>
/// The HTTP status the generation server reports inside its answer.
/// </summary>
public class GenerativeStatusDataModel
{
	[JsonProperty(@"code")]
	public HttpStatusCode StatusCode { get; set; }
}
