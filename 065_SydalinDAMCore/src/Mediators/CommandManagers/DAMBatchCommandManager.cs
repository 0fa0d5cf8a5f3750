/*
 * Supplies the batch show and close commands the base class declares, each a new mediator created
 * with the instance.
 */
using Common.Infrastructure.Mediators.Abstract;
using Common.Infrastructure.Mediators.Base;

namespace Sydalin.DAM.Core.Mediators.CommandManagers
{
    public class DAMBatchCommandManager : BatchCommandManager
    {
        public override CommandMediator ShowBatch { get; protected set; } = new CommandMediator();
        public override CommandMediator CloseBatch { get; protected set; } = new CommandMediator();
    }
}
