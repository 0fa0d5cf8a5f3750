/*
 * Builds freemium settings from a status code and count data, reads the config, exposes the result
 * through Info and changes the remaining attempts.
 */
using System.Threading.Tasks;
using Common.Settings.Freemium;
using Common.Web.DataModels.Freemium;
using Common.Web.Freemium;

namespace Common.Web.Interfaces
{
    public interface IFreemiumLoader
    {
        FreemiumItemsSettings Info { get; }

        Task CreateFreemiumSettings(int status, FreemiumCountInfo data);

        Task ReadConfig();

        void ChangeRemainingAttemptsForTools(FreemiumTools tool);

        /// <summary>
        /// attempts defaults to 1 when it is omitted.
        /// </summary>
        void ChangeRemainingAttempts(FreemiumFeatures feature, int attempts = 1);
    }
}
