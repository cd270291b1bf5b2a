using JetBrains.Annotations;
using LORDATRA.NetExtension.Helpers;
using System.Collections;

namespace LORDATRA.NetExtension.Misc;

/// <summary>
/// A class that represents an array indexed by an enumeration.
/// </summary>
/// <typeparam name="TEnum">The enum type.</typeparam>
/// <typeparam name="TValue">The value type.</typeparam>
[PublicAPI]
public partial class EnumeratedArray<TEnum, TValue>
    : IEnumerable<TValue>, IEnumeratedArray, IReadOnlyEnumeratedArray<TEnum, TValue>, IReadOnlyDictionary<TEnum, TValue>
    where TEnum : Enum
{
    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="EnumeratedArray{TEnum, TValue}"/> class.
    /// </summary>
    public EnumeratedArray() : this(null, null)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="EnumeratedArray{TEnum, T}"/> class.
    /// </summary>
    public EnumeratedArray(Func<TEnum, TValue>? initializeFunc) : this(null, initializeFunc)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="EnumeratedArray{TEnum, T}"/> class.
    /// </summary>
    public EnumeratedArray(Func<TEnum, long>? convertFunc, Func<TEnum, TValue>? initializeFunc)
    {
        long maxValue;

        if (convertFunc == null)
        {
            // Default keys are the members' numeric values. The precomputed static range holds the
            // same min and max this function would produce.
            convertFunc = e => Convert.ToInt64(e);
            _base = _minDefaultIndex;
            maxValue = _maxDefaultIndex;
        }
        else
        {
            // A custom convertFunc defines its own range, so _base is the smallest converted key,
            // not the enum's numeric minimum.
            var intKeys = _keys.Select(x => convertFunc(x)).ToArray();

            _base = intKeys.Min();
            maxValue = intKeys.Max();
        }

        _convertFunc = convertFunc!;
        _initializeFunc = initializeFunc;

        var maxIndex = maxValue - _base + 1;
        // When the key span exceeds 100 slots per member, a dictionary is used instead. For
        // example, members 0, 1 and 2 span 3 and use an array of 3; members 1 and 1000 span 1000 >
        // 200 and use a dictionary.
        if (maxIndex > _keys.Length * 100)
        {
            _dictionary = new Dictionary<TEnum, TValue>();
            // The dictionary must be filled so every member has an entry; otherwise the getter
            // throws KeyNotFoundException.
            ResetToDefaults();
        }
        else
        {
            _array = new TValue[maxIndex];
            if (_initializeFunc != null)
            {
                // Without an initializer the new array already holds default values, so no reset
                // is needed.
                ResetToDefaults();
            }
        }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="EnumeratedArray{TEnum, T}"/> class.
    /// </summary>
    public EnumeratedArray(IReadOnlyEnumeratedArray<TEnum, TValue> source) :
        this(null, key => source[key])
    {
    }

    #endregion

    #region Fields

    private readonly long _base;
    private readonly TValue[]? _array;
    private readonly Dictionary<TEnum, TValue>? _dictionary;
    private readonly Func<TEnum, long> _convertFunc;
    private readonly Func<TEnum, TValue>? _initializeFunc;

    private static readonly TEnum[] _keys = EnumHelper.GetValues<TEnum>();
    private static readonly long _minDefaultIndex;
    private static readonly long _maxDefaultIndex;

    #endregion

    #region Statics

    static EnumeratedArray()
    {
        // Runs once per closed generic type. An enum with no members makes Min throw, surfacing as
        // TypeInitializationException.
        var intKeys = _keys.Select(x => Convert.ToInt64(x)).ToArray();

        _minDefaultIndex = intKeys.Min();
        _maxDefaultIndex = intKeys.Max();
    }

    #endregion

    #region Properties + indexer

    /// <summary>
    /// Gets the count of the items in the collection.
    /// </summary>
    public int Count => _keys.Length;

    /// <summary>
    /// Gets or sets the item with the specified key.
    /// </summary>
    public TValue this[TEnum aKey]
    {
        // A value that is not a member shifts outside the array and throws. On the dictionary
        // path, get throws KeyNotFoundException while set adds a new entry.
        get => _array != null
            ? _array[_convertFunc(aKey) - _base]
            : _dictionary![aKey];
        set
        {
            if (_array != null)
            {
                _array[_convertFunc(aKey) - _base] = value;
            }
            else
            {
                _dictionary![aKey] = value;
            }
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Resets the entire array to the same value.
    /// </summary>
    /// <param name="aValue">The value set to the whole array.</param>
    public void SetAll(TValue aValue)
    {
        if (_array != null)
        {
            for (var i = 0; i < _array.Length; i++)
            {
                _array[i] = aValue;
            }
        }
        else
        {
            foreach (var kvp in _dictionary!)
            {
                if (!Equals(kvp.Value, aValue))
                {
                    _dictionary[kvp.Key] = aValue;
                }
            }
        }
    }

    /// <summary>
    /// Sets the array from an given enumeration.
    /// </summary>
    public void SetFrom(IEnumerable<KeyValuePair<TEnum, TValue>> values)
    {
        // Keys missing from values fall back to defaults, and a key given twice keeps its last
        // value.
        ResetToDefaults();

        foreach (var pair in values)
        {
            this[pair.Key] = pair.Value;
        }
    }

    /// <summary>
    /// Resets every key to its default value: the one of the initialize function, if given.
    /// </summary>
    public void ResetToDefaults()
    {
        foreach (var key in _keys)
        {
            this[key] = _initializeFunc != null ? _initializeFunc(key) : default!;
        }
    }

    #endregion

    #region Implementation of IEnumerable<TValue>

    /// <summary>
    /// Returns an enumerator that iterates through the collection.
    /// </summary>
    public IEnumerator<TValue> GetEnumerator()
    {
        foreach (var key in _keys)
        {
            yield return this[key];
        }
    }

    #endregion

    #region Implementation of IEnumerable

    /// <summary>
    /// Returns an enumerator that iterates through a collection.
    /// </summary>
    /// <returns>An <see cref="IEnumerator"/> object that can be used to iterate through the collection.</returns>
    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    #endregion

    #region Implementation of IEnumerable<...>

    /// <summary>
    /// GetEnumerator.
    /// </summary>
    /// <returns></returns>
    IEnumerator<KeyValuePair<TEnum, TValue>> IEnumerable<KeyValuePair<TEnum, TValue>>.GetEnumerator()
    {
        return GetAllPairs().GetEnumerator();
    }

    /// <summary>
    /// Returns all pairs in enum order.
    /// </summary>
    public IEnumerable<KeyValuePair<TEnum, TValue>> GetAllPairs()
    {
        foreach (var key in _keys)
        {
            yield return new KeyValuePair<TEnum, TValue>(key, this[key]);
        }
    }

    #endregion

    #region Implementation of IReadOnlyDictionary<TEnum, TValue>

    bool IReadOnlyDictionary<TEnum, TValue>.TryGetValue(TEnum key, out TValue value)
    {
        value = this[key];
        // Always true: every member always has a value.
        return true;
    }

    /// <summary>
    /// Gets the keys.
    /// </summary>
    public IReadOnlyList<TEnum> Keys => _keys;

    #endregion

    #region Implementation of IReadOnlyDictionary<TEnum, TValue>

    bool IReadOnlyDictionary<TEnum, TValue>.ContainsKey(TEnum key)
    {
        // Returns true for any key, even a value that is not a member of the enum.
        return true;
    }

    IEnumerable<TEnum> IReadOnlyDictionary<TEnum, TValue>.Keys => Keys;
    IEnumerable<TValue> IReadOnlyDictionary<TEnum, TValue>.Values => GetAllPairs().Select(x => x.Value);

    #endregion

    #region Implementation of IEnumeratedArray

    Type IEnumeratedArray.ValueType => typeof(TValue);

    Enum[] IEnumeratedArray.GetKeys()
    {
        return _keys.Cast<Enum>().ToArray();
    }

    object? IEnumeratedArray.this[Enum key]
    {
        get => this[(TEnum)key];
        // Null for a non-nullable value type throws on unboxing, and a key of another enum type
        // throws InvalidCastException.
        set => this[(TEnum)key] = (TValue)value!;
    }

    #endregion
}
