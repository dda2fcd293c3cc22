/*
 * Anything that carries a float weight.
 */
namespace SLinq
{
    public interface IWeighted
    {
        float Weight { get; }
    }
}
