namespace LORDATRA.NetExtension.Misc;

/// <summary>
/// A class that can be used to stored data in a hierarchical manner.
/// </summary>
/// <seealso cref="IStorageContext" />
public class InnerStorageContext : IStorageContext
{
    /// <summary>
    /// Initializes a new instance of the <see cref="InnerStorageContext"/> class.
    /// </summary>
    public InnerStorageContext(IStorageContext parent, string name)
    {
        _parent = parent;
        _name = name;
    }

    /// <summary>
    /// Stores the specified values under the specified key.
    /// </summary>
    /// <param name="key">The key.</param>
    /// <param name="value">The value.</param>
    public void Store(string key, object value)
    {
        // The name goes after the key, so nested contexts build outward: key "k" in context "b"
        // under context "a" reaches the root as "k.b.a".
        _parent.Store(key + "." + this._name, value);
    }

    /// <summary>
    /// Gets the value for the specified key.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="key">The key.</param>
    /// <param name="value">The value so stored.</param>
    /// <returns>true if the value has been stored with this key.</returns>
    public bool GetValue<T>(string key, out T? value)
    {
        // Uses the same key mapping as Store, so a value is found only through the same chain of
        // names.
        return _parent.GetValue(key + "." + this._name, out value);
    }

    private readonly IStorageContext _parent;
    private readonly string _name;
}
