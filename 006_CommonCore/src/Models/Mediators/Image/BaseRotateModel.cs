/*
 * Base for rotate commands: enabled unless the current plugin is Photoshop or PsElements;
 * subclasses supply the document through GetDocument.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Mediators.Base;
using Common.Plugin;
using Common.Plugin.Enums;

namespace Common.Core.Models.Mediators.Image
{
    public abstract class BaseRotateModel : CommandMediator
    {
        protected abstract IImageDocument GetDocument();

        public override bool CanExecute()
        {
            return PluginHelper.Instance.CurrentPlugin != PluginEnum.Photoshop &&
                   PluginHelper.Instance.CurrentPlugin != PluginEnum.PsElements;
        }
    }
}
