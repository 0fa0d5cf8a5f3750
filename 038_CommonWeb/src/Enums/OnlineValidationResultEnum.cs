namespace Common.Web.Enums
{
    /// <summary>
    /// Current status of online validation.
    /// </summary>
    public enum OnlineValidationResultEnum
    {
        /// <summary>
        /// ResultUndefined is the default until a validation finishes.
        /// </summary>
        ResultUndefined,
        Validated,
        Error,
    }
}
