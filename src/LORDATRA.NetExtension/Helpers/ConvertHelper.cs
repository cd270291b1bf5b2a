/*
 * Converts an object to a target type with Convert.ChangeType and the given format provider,
 * adding support for Nullable<T> targets; the generic ChangeType casts the boxed result to T.
 */
using System;
using LORDATRA.NetExtension.Extensions;
using LORDATRA.NetExtension.Properties;

namespace LORDATRA.NetExtension.Helpers;

using static System.Nullable;

/// <summary>
/// Provides <see cref="ChangeType{T}(object,IFormatProvider)"/> allow to convert value to nullable type
/// </summary>
public static class ConvertHelper
{
    private static object ChangeTypeInternal(object value, Type conversion, IFormatProvider formatProvider)
    {
        if (conversion.IsGenericType && conversion.GetGenericTypeDefinition() == typeof(Nullable<>))
        {
            if (value == null) 
                return null;

            // For a nullable target, null returns null above, and any other value is converted to
            // the underlying type instead, so int? becomes int.
            conversion = GetUnderlyingType(conversion);
            ObjectExtensions.AssertNoNull(conversion);
        }

        return Convert.ChangeType(value, conversion, formatProvider);
    }

    public static T ChangeType<T>(object value, IFormatProvider formatProvider = null) => (T)ChangeTypeInternal(value, typeof(T), formatProvider);
}
