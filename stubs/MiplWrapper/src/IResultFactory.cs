// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: makes empty results.
namespace MiplWrapper
{
    public interface IResultFactory
    {
        IResult<T> CreateResult<T>();
    }
}
