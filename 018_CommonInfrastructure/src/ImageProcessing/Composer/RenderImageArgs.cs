/*
 * An empty argument type that carries no data and no behaviour.
 */
namespace Common.Infrastructure.ImageProcessing.Composer;

public class RenderImageArgs
{
}
