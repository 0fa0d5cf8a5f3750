/*
 * Passes a catalog path to the DAM mediator's new-catalog command and reports the outcome as a
 * Boolean, so callers can branch without handling exceptions themselves.
 */
using System;
using Sydalin.DAM.Core.Mediators;
using Common.Infrastructure.Logics.Loggers;
using Common.Infrastructure.Mediators;

namespace Sydalin4.Onboarding.Models {
    public class OnboardingMainModel {
        private readonly IDAMCommandMediatorContainer _damMediatorContainer;

        public OnboardingMainModel() {
            _damMediatorContainer = CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>();
        }

        public Boolean TrySetNewCatalogPath(String catalogFullPath) {
            try {
                _damMediatorContainer.DamFilesCommands.NewCatalog.Execute(catalogFullPath);
                return true;
            }
            catch (Exception ex) {
                Log.Warning(ex);
                return false;
            }
        }
    }
}
