namespace Common.Web.DataModels.EvderiaAccount;

/// <summary>
/// The generation server's data, or the reason there is none.
/// </summary>
public class GenerativeResult
{
	public GenerativeResult(GenerativeResultDataModel data, GenerativeErrorType error)
	{
		Data = data;
		Error = error;
	}

	public GenerativeResultDataModel Data { get; }

	public GenerativeErrorType Error { get; }
}
