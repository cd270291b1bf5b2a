/*
 * A read-only lookup keyed by an enum that can also be enumerated as key/value pairs.
 */
using System;
using System.Collections.Generic;

namespace LORDATRA.NetExtension.Misc
{

    public interface IReadOnlyEnumeratedArray<TEnum, TValue> : IEnumerable<KeyValuePair<TEnum, TValue>>
        where TEnum: Enum
    {
        TValue this[TEnum aKey] { get; }
    }
}
