/*
 * Switches to a new catalog path by running the catalog-creation command from the shared mediator
 * container. Any exception is logged as a warning and returns false, so callers can branch on
 * success without handling exceptions.
 */
using System;
using Common.Infrastructure.Logics.Loggers;
using Common.Infrastructure.Mediators;
using Sydalin.DAM.Core.Mediators;

namespace Sydalin.Onboarding.Models
{
    public class OnboardingMainModel
    {
        private readonly IDAMCommandMediatorContainer _damMediatorContainer;

        public OnboardingMainModel()
        {
            // Resolved once per model instance from the singleton container and kept for every
            // later call.
            _damMediatorContainer = CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>();
        }

        public bool TrySetNewCatalogPath(string catalogFullPath)
        {
            try
            {
                _damMediatorContainer.DamFilesCommands.NewCatalog.Execute(catalogFullPath);
                return true;
            }
            catch (Exception e)
            {
                Log.Warning(e);
                return false;
            }
        }
    }
}
