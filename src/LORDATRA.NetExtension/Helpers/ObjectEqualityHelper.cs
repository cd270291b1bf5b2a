using System;
using System.ComponentModel;
using System.Globalization;

namespace LORDATRA.NetExtension.Helpers;

/// <summary>
/// Provides methods to compare objects and values
/// </summary>
public static class ObjectEqualityHelper
{
    /// <summary>
    /// Сравнивает значения, используя метод Equals и специальное условие для сравнения enum
    /// </summary>
    /// <returns>Правду, в случае равенства переменных. Иначе - ложь</returns>
    public static bool IsSameValue(object value, object compareTo)
    {
        if (value == null && compareTo == null) return true;

        if (value == null || compareTo == null) return false;

        if (value == compareTo || value.Equals(compareTo)) return true;

        Enum? valueEnum=null, compareToEnum = null;

        if (value is Enum @enum)
            valueEnum = @enum;

        if (compareTo is Enum enum1)
           compareToEnum = enum1;
        
        // enum with int values are always equals

        if (valueEnum != null && compareToEnum != null && LORDATRA.NetExtension.Misc.BaseTypeCast<IConvertible>.Do(valueEnum).ToInt64(CultureInfo.InvariantCulture) ==
                  LORDATRA.NetExtension.Misc.BaseTypeCast<IConvertible>.Do(compareToEnum).ToInt64(CultureInfo.InvariantCulture))
            return true;

        // With differing types, value is converted to compareTo's type first, else the reverse.
        // For example, "5" against 5 becomes 5 against 5 through the Int32 converter.
        if (value.GetType() != compareTo.GetType())
        {
            var compareConverter = TypeDescriptor.GetConverter(compareTo.GetType());
            var valueConverter = TypeDescriptor.GetConverter(value.GetType());

            // Only the three caught exception types mean "not equal"; any other converter
            // exception reaches the caller.
            try
            {
                if (compareConverter.CanConvertFrom(value.GetType()))
                    value = compareConverter.ConvertFrom(value);
                else if (valueConverter.CanConvertFrom(compareTo.GetType()))
                    compareTo = valueConverter.ConvertFrom(compareTo);
            }
            catch (Exception e) when (e is ArgumentException or FormatException or NotSupportedException)
            {
                return false; // a value that does not convert is not the same
            }
        }

        // ConvertFrom may return null, and a null side is never equal here.
        if (value == null || compareTo == null) return false;

        return value.Equals(compareTo);
    }
}
