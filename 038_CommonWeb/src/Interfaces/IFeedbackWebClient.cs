/*
 * Web client that adds a feedback submit-and-close flow to the events and handlers of IWebClient.
 */
using System;
using Common.Web.DataModels.EvderiaAccount;

namespace Common.Web.Interfaces
{
    public interface IFeedbackWebClient : IWebClient
    {
        event Action<FeedbackDataModel, string, string> SubmitFeedback;
        event Action Close;

        void HandleSubmitFeedback(FeedbackDataModel dataModel);
        void HandleClose();
    }
}
