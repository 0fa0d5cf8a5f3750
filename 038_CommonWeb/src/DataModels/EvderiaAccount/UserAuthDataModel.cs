/*
 * Maps a JSON response's success and token fields to a success flag and an optional token string.
 */
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace Common.Web.DataModels.EvderiaAccount;

[SuppressMessage(@"Microsoft.Performance", @"CA1819:PropertiesShouldNotReturnArrays",
	Justification = @"Auto generated file")]
public class UserAuthDataModel
{
	[JsonProperty(@"success")]
	public bool IsSuccessful { get; set; }

	[JsonProperty(@"token")]
	public string? Token { get; set; }
}
