/*
 * Holds one CommandMediator each for creating, selecting and deleting projects; each is created on
 * first read and stored, so later reads return that same instance.
 */
using Common.Infrastructure.Mediators.Base;

namespace Common.Infrastructure.Mediators.CommandManagers;

public class ProjectsCommandManager
{
    private CommandMediator _createProject;

    public CommandMediator CreateProject => _createProject ?? (_createProject = new CommandMediator());

    private CommandMediator _selectProject;

    public CommandMediator SelectProject => _selectProject ?? (_selectProject = new CommandMediator());

    private CommandMediator _deleteProject;

    public CommandMediator DeleteProject => _deleteProject ?? (_deleteProject = new CommandMediator());
}
