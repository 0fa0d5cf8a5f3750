/*
 * Declares a single InitIOC method for implementers to run their setup.
 */
namespace Common.Infrastructure.ApplicationEnvironment;

public interface IInjectionModel
{
    void InitIOC();
}
