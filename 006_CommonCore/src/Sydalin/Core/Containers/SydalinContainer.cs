using Common.Core.Interfaces;

namespace Sydalin.Core.Containers
{
    /// <summary>
    /// The editor services the right panel works with.
    /// </summary>
    public class SydalinContainer
    {
        public SydalinContainer(IRenderManager renderManager)
        {
            RenderManager = renderManager;
        }

        public IRenderManager RenderManager { get; }
    }
}
