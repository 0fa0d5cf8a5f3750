/*
 * Checks that a command mediator's delegate command does nothing until a handler is set and its
 * can-execute function allows it. It also checks that the shared mediator container returns the
 * most recently registered container of a type, and null for a type never registered.
 */
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.Base;

namespace Sydalin4.Tests.Infrastructure
{
    public class MediatorTests
    {
        /// <summary>
        /// A plain holder of two mediators, registered as a container and looked up by its own
        /// type.
        /// </summary>
        private class FilesMediators
        {
            public CommandMediator Save { get; } = new CommandMediator();

            public ParametricCommandMediator<string> Open { get; } = new ParametricCommandMediator<string>();
        }

        [Fact]
        public void A_command_runs_its_handler_only_when_one_is_set_and_allows_it()
        {
            var mediator = new CommandMediator();
            var command = mediator.ToDelegateCommand();
            var runs = 0;

            Assert.False(command.CanExecute());
            // With no handler set this call has no effect; the count of 0 asserted below covers
            // it.
            command.Execute();

            mediator.ActionExecute = () => runs++;
            var allowed = false;
            mediator.FunctionCanExecute = () => allowed;
            // The handler is set, but the can-execute function returns false, so calling the
            // mediator directly still leaves runs at 0.
            mediator.Execute();
            Assert.Equal(0, runs);

            allowed = true;
            // The command was made before either delegate was set, yet it sees them, so it reads
            // the mediator's delegates at call time.
            Assert.True(command.CanExecute());
            command.Execute();
            Assert.Equal(1, runs);
        }

        [Fact]
        public void The_latest_registered_container_of_a_type_serves_its_mediators()
        {
            var first = new FilesMediators();
            var latest = new FilesMediators();
            CommandMediatorContainer.Instance.RegisterMediatorContainer(first);
            // Both containers share a type, and the later registration is the one that lookups
            // return.
            CommandMediatorContainer.Instance.RegisterMediatorContainer(latest);
            string opened = null;
            latest.Open.ActionExecute = path => opened = path;

            CommandMediatorContainer.Instance.GetMediator<FilesMediators>().Open.ToDelegateCommand("a.jpg").Execute();

            Assert.Same(latest, CommandMediatorContainer.Instance.GetMediator<FilesMediators>());
            Assert.Equal("a.jpg", opened);
            // MediatorTests was never registered, so the lookup returns null.
            Assert.Null(CommandMediatorContainer.Instance.GetMediator<MediatorTests>());
        }
    }
}
