// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: one key/value entry of a result log.
namespace MiplWrapper
{
    public interface ILogPayload
    {
        string Key { get; }
        string Value { get; }
    }
}
