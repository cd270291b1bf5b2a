/*
 * Stores objects by string key and reads them back as type T, returning a bool alongside the out
 * value.
 */
namespace LORDATRA.NetExtension.Misc
{
    public interface IStorageContext
    {
        void Store(string key, object value);

        bool GetValue<T>(string key, out T value);
    }

}
