/*
 * A minimal sink that collects error messages passed in as strings.
 */
namespace LORDATRA.NetExtension.Misc
{
    public interface IErrorSink
    {
        void Add(string error);
    }

}
