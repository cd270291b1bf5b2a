using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using LORDATRA.NetExtension.Extensions;

namespace LORDATRA.NetExtension.Helpers;

/// <summary>
/// Provides useful methods to using <see cref="Enum"/>
/// </summary>
public static class EnumHelper
{
    /// <summary>
    /// Shortcut for <see cref="Enum.GetValues(Type)"/>
    /// </summary>
    public static T[] GetValues<T>() where T : Enum => Enum.GetValues(typeof(T)).Cast<T>().ToArray();

    /// <summary>
    /// Gets all values of enum with attribute of specified type
    /// </summary>
    public static IEnumerable<KeyValuePair<T, TAttribute>> GetValuesWithAttribute<T, TAttribute>()
        where T : Enum
        where TAttribute : Attribute => Enum.GetValues(typeof(T)).SelectFrom(x => (T)x).Select(x => new KeyValuePair<T, TAttribute>(x, x.GetCustomAttribute<TAttribute>()));

    /// <summary>
    /// Allows to parse <typeparamref name="TEnum"/> instance from string
    /// </summary>
    /// <param name="value">The value</param>
    /// <param name="ignoreCase">Allows to control parese behaviour in case of sensivity</param>
    /// <typeparam name="TEnum">Enum type</typeparam>
    /// <returns>Instance of TEnum type</returns>
    public static TEnum Parse<TEnum>(string value, bool ignoreCase) where TEnum : Enum => (TEnum)Enum.Parse(typeof(TEnum), value, ignoreCase);
}
