/*
 * Guard helpers that check a method argument and throw ArgumentNullException, ArgumentException or
 * ArgumentOutOfRangeException, most with messages from the Resources strings and the caller's
 * parameter name. Overloads cover references, nullable structs, strings, collections, int, double
 * and decimal numbers, and IComparable values. Some guards return the checked value so a check and
 * an assignment fit in one expression, while the others return nothing. The string, collection,
 * equality, comparison and type guards run a null guard first, so a null input fails with
 * ArgumentNullException before any other test.
 */
namespace LORDATRA.NetExtension;
using JetBrains.Annotations;
using Misc;
using Properties;
using Attributes;

using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Diagnostics;

[PublicAPI]
public static class ArgumentValidation {
    /// <summary>
    /// This extension form returns the same reference, so a constructor can write field =
    /// value.NotNull(nameof(value)). The attributes tell analyzers the value is non-null after the
    /// call.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    [ContractAnnotation("argument:null=>halt")]
    public static T NotNull<T>([NoEnumeration, ValidatedNotNull] [System.Diagnostics.CodeAnalysis.NotNull] this T argument, [InvokerParameterName] string argumentName) where T : class {
        if (argument == null) {
            throw new ArgumentNullException(argumentName);
        }
        return argument;
    }

    /// <summary>
    /// For nullable structs the result is the unwrapped value: an int? holding 3 returns the int 3,
    /// and an empty one throws.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    [ContractAnnotation("argument:null=>halt")]
    public static T NotNull<T>([NoEnumeration, ValidatedNotNull] [System.Diagnostics.CodeAnalysis.NotNull] T? argument, [InvokerParameterName] string argumentName) where T : struct {
        if (!argument.HasValue) {
            throw new ArgumentNullException(argumentName);
        }
        return argument.Value;
    }

    /// <summary>
    /// This void form is for when the checked value is not needed. Any reference or boxed struct
    /// can be passed.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    [ContractAnnotation("argument:null=>halt")]
    public static void NotNull([NoEnumeration, ValidatedNotNull] [System.Diagnostics.CodeAnalysis.NotNull] object argument, [InvokerParameterName] string argumentName) {
        if (argument == null) {
            throw new ArgumentNullException(argumentName);
        }
    }

    /// <summary>
    /// Please use this method only into real debug cases.
    /// </summary>
    [ContractAnnotation("argument:null=>halt")]
    [Conditional("DEBUG")]
    public static void NotNullD([NoEnumeration, ValidatedNotNull] [System.Diagnostics.CodeAnalysis.NotNull] object argument, [InvokerParameterName] string argumentName) {
        // Because of Conditional("DEBUG"), calls to this method, including the evaluation of their
        // arguments, are dropped from builds without the DEBUG symbol. The check therefore runs
        // only in debug builds.
        if (argument == null) {
            throw new ArgumentNullException(argumentName);
        }
    }

    /// <summary>
    /// Null is rejected first with ArgumentNullException, so only a non-null string of length zero
    /// gets the empty-string ArgumentException. A whitespace string such as " " has length 1 and
    /// passes.
    /// </summary>
    [ContractAnnotation("argument:null=>halt")]
    public static void NotEmptyString(string argument, [InvokerParameterName] string argumentName) {
        NotNull(argument, argumentName);
        if (argument.Length == 0) {
            throw new ArgumentException(Resources.ArgumentValidation_NotEmptyString_String_is_empty, argumentName);
        }
    }

    /// <summary>
    /// Null fails first, then Count == 0 is checked. Only Count is read, and the collection is
    /// never enumerated.
    /// </summary>
    [ContractAnnotation("argument:null=>halt")]
    public static void NotEmpty<T>(IReadOnlyCollection<T> argument, [InvokerParameterName] string argumentName) {
        NotNull(argument, argumentName);
        if (argument.Count == 0) {
            throw new ArgumentException(Resources.ArgumentValidation_NotEmpty_Collection_is_empty, argumentName);
        }
    }

    /// <summary>
    /// Zero passes, since only values below zero throw. This int overload is the only NotNegative
    /// that returns the value, so NotNegative(0, name) gives 0.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int NotNegative(int argument, [InvokerParameterName] string argumentName) {
        if (argument < 0) {
            throw new ArgumentOutOfRangeException(argumentName, Resources.ArgumentValidation_NotNegative_The_number_is_negative);
        }
        return argument;
    }

    /// <summary>
    /// NaN compares false with every number, so NaN passes this check. So does -0.0, since -0.0
    /// &lt; 0 is false.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void NotNegative(double argument, [InvokerParameterName] string argumentName) {
        if (argument < 0) {
            throw new ArgumentOutOfRangeException(argumentName, Resources.ArgumentValidation_NotNegative_The_number_is_negative);
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void NotNegative(decimal argument, [InvokerParameterName] string argumentName) {
        if (argument < decimal.Zero) {
            throw new ArgumentOutOfRangeException(argumentName, Resources.ArgumentValidation_NotNegative_The_number_is_negative);
        }
    }

    /// <summary>
    /// The ConvertedValue is checked by the decimal overload, so the exception and message are the
    /// same as for a plain decimal.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void NotNegative(IConvertibleTo<decimal> argument, [InvokerParameterName] string argumentName) => NotNegative(argument.ConvertedValue, argumentName);

    /// <summary>
    /// Zero and -0.0 both throw, since -0.0 &lt;= 0 holds. NaN passes because every comparison with
    /// it is false.
    /// </summary>
    public static void Positive(double argument, [InvokerParameterName] string argumentName) {
        if (argument <= 0) {
            throw new ArgumentOutOfRangeException(argumentName, Resources.ArgumentValidation_Positive_The_number_must_be_positive);
        }
    }

    public static void Positive(IConvertibleTo<decimal> argument, [InvokerParameterName] string argumentName) => Positive(argument.ConvertedValue, argumentName);

    public static void Positive(decimal argument, [InvokerParameterName] string argumentName) {
        if (argument <= decimal.Zero) {
            throw new ArgumentOutOfRangeException(argumentName, Resources.ArgumentValidation_Positive_The_number_must_be_positive);
        }
    }

    /// <summary>
    /// Only NaN throws here. Both infinities pass this check and are caught by NotInfinity instead.
    /// </summary>
    public static void NotNaN(double argument, [InvokerParameterName] string argumentName) {
        if (double.IsNaN(argument)) {
            throw new ArgumentOutOfRangeException(argumentName, Resources.ArgumentValidation_NotNaN_The_number_is_NaN);
        }
    }

    /// <summary>
    /// Throws for both positive and negative infinity.
    /// </summary>
    public static void NotInfinity(double argument, [InvokerParameterName] string argumentName) {
        if (double.IsInfinity(argument)) {
            throw new ArgumentOutOfRangeException(argumentName, Resources.ArgumentValidation_NotInfinity_The_number_is_infinity);
        }
    }

    /// <summary>
    /// The argument is cast to object so the null guard accepts any T, and a struct is boxed and so
    /// is never null. Equality uses argument.Equals(operand), and the message is formatted with
    /// operand.
    /// </summary>
    public static void Equal<T>(T argument, T operand, string argumentName) {
        NotNull(argumentName, nameof(argumentName));
        NotNull((object)argument, nameof(argument));

        if (!argument.Equals(operand)) {
            throw new ArgumentOutOfRangeException(
                argumentName, 
                string.Format(Resources.ArgumentValidation_Equal_The_value_must_be_equal_to, operand));
        }
    }

    /// <summary>
    /// Throws only when argument compares below operand, so equal values pass: 5 against 5 gives
    /// CompareTo 0 and no exception. The message appends operand to the resource text.
    /// </summary>
    public static void GreaterOrEqual<T>(IComparable<T> argument, T operand, string argumentName) {
        NotNull(argumentName, nameof(argumentName));
        NotNull(argument, nameof(argument));

        if (argument.CompareTo(operand) < 0) {
            throw new ArgumentOutOfRangeException(
                argumentName,
                Resources.ArgumentValidation_GreaterOrEqual_The_value_must_be_greater_or_equal_to_ + operand);
        }
    }

    /// <summary>
    /// Both bounds are inclusive: with min 1 and max 5, a value of 5 passes and 6 throws. No
    /// parameter name is taken, so the ArgumentException carries only the formatted message with
    /// the value and both bounds.
    /// </summary>
    public static void InRange<T>(IComparable<T> argument, T min, T max) {
        NotNull(argument, nameof(argument));
        
        if (argument.CompareTo(min) < 0 || argument.CompareTo(max) > 0) {
            throw new ArgumentException($"Value {argument} is out of range [{min},{max}]");
        }
    }

    /// <summary>
    /// The is-test passes for T itself, for derived types and for implemented interfaces. On
    /// failure the message names typeof(T) and the runtime type of argument, and argumentName
    /// becomes the parameter name. A null input is reported under the name "argument".
    /// </summary>
    public static void CheckExpectedType<T>(object argument, [InvokerParameterName] string argumentName) {
        NotNull(argument, nameof(argument));

        if (argument is not T) {
            throw new ArgumentException(
                string.Format(Resources.ArgumentValidation_CheckExpectedType_Type, typeof(T), argument.GetType()),
                argumentName);
        }
    }
}
