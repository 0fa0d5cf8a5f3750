/*
 * Survey handlers each take a string parameter, and the Close and Success events notify
 * subscribers; this interface does not extend IWebClient.
 */
using System;

namespace Common.Web.Interfaces
{
    public interface ISurveyWebClient
    {
        event Action Close;

        event Action Success;

        void HandleSkip(string param);

        void HandleClose(string param);

        void HandleSuccessfulFeedback(string param);
    }
}
