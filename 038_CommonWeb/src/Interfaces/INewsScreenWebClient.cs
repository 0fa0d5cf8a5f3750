namespace Common.Web.Interfaces
{
    public interface INewsScreenWebClient : IWebClient
    {
        /// <summary>
        /// Takes the raw parameter string from the page.
        /// </summary>
        void HandleClose(string param);
    }
}
