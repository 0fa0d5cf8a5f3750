namespace Common.Web.DataModels.EvderiaAccount;

/// <summary>
/// Why a generation gave no image; None when it did.
/// </summary>
public enum GenerativeErrorType
{
	None,
	UnknownError,
	ConnectionLost,
	ServiceOverloaded,
	TrialRateLimit,
	SensitiveContentError,
	LocalizationError,
	InappropriateContent
}
