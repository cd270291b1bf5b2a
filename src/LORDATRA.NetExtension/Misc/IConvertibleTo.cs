/*
 * A covariant, read-only interface exposing a value converted to T.
 */
using JetBrains.Annotations;

namespace LORDATRA.NetExtension.Misc
{
    public interface IConvertibleTo<out T>
    {
        T ConvertedValue { get; }
    }
}
