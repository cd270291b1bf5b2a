using System;

using LORDATRA.NetExtension.Properties;

namespace LORDATRA.NetExtension.Decorators;

/// <summary>
///     Декоратор для объектов, которые реализуют IComparable
/// </summary>
/// <typeparam name="TDecorator">
///     Тип декоратора, он является обязательным, чтобы сразу указать наиболее конкретный тип декоратора, 
///     например:
///     <example>
///         public class Distance : BaseComparableDecorator&lt;Distance, double&gt;
///     </example>
/// </typeparam>
/// <typeparam name="TInnerValue">Вложенный тип, сразу конкретный тип</typeparam>
public abstract class BaseComparableDecoratorCore<TDecorator, TInnerValue> :
    BaseEquatableDecorator<TDecorator, TInnerValue>, IComparable, IComparable<TDecorator>
    where TDecorator : BaseComparableDecoratorCore<TDecorator, TInnerValue> 
{
        /// <summary>
    ///     Сравнение с объектом из декоратора
    /// </summary>
    /// <param name="other">Обекат из декоратора для сравнения</param>
    public abstract int CompareTo(TInnerValue other);

    /// <summary>
    /// Accepts either a TDecorator or a bare TInnerValue; any other type throws ArgumentException
    /// naming the argument's type and both accepted types.
    /// </summary>
    public int CompareTo(object obj)
    {
        ArgumentValidation.NotNull(obj, nameof(obj));

        // The decorator test must come first: a decorator is not a TInnerValue, so it would
        // otherwise be rejected instead of compared through its inner value.
        if (obj is TDecorator decorator) return CompareTo(decorator);

        if (obj is not TInnerValue innerValue)
            throw new ArgumentException(string.Format(Resources.BaseComparableDecoratorCore_CompareTo_Type_is_not_supported_for_comparison, obj.GetType(), typeof(TDecorator), typeof(TInnerValue)));
        
        return CompareTo(innerValue);
    }

    public int CompareTo(TDecorator other)
    {
        // A null other sorts before every instance, so x.CompareTo(null) is 1, as IComparable
        // expects.
        if (other is null) return 1;

        return CompareTo(other.InnerValue);
    }

    /// <summary>
    ///     Less operator
    /// </summary>
    /// <param name="left">The left.</param>
    /// <param name="right">The right.</param>
    /// <returns>The result.</returns>
    public static bool operator <(BaseComparableDecoratorCore<TDecorator, TInnerValue> left, TDecorator right) 
        => LessThanOperator(left, right);

    /// <summary>
    /// Null ordering shared by the relational operators here: null is below any non-null value and
    /// equal to null. So null &lt; x is true for non-null x, null &lt; null is false, and x &lt;
    /// null is false because CompareTo(null) returns 1. Derived types that declare their own
    /// operators can call these helpers to keep the same rules.
    /// </summary>
    protected static bool LessThanOperator(BaseComparableDecoratorCore<TDecorator, TInnerValue> left, TDecorator right) =>
        left is null ? right is not null : left.CompareTo(right) < 0;

    /// <summary>
    ///     Less operator
    /// </summary>
    /// <param name="left">The left.</param>
    /// <param name="right">The right.</param>
    /// <returns>The result.</returns>
    public static bool operator <(BaseComparableDecoratorCore<TDecorator, TInnerValue> left, TInnerValue right) => 
        left is null ? right is not null : left.CompareTo(right) < 0;

    /// <summary>
    ///     Less or equal operator
    /// </summary>
    /// <param name="left">The left.</param>
    /// <param name="right">The right.</param>
    /// <returns>The result.</returns>
    public static bool operator <=(BaseComparableDecoratorCore<TDecorator, TInnerValue> left, TDecorator right) 
        => LessThanOrEqualOperator(left, right);

    /// <summary>
    /// Any null left gives true, since null is below or equal to everything, null included.
    /// </summary>
    protected static bool LessThanOrEqualOperator(BaseComparableDecoratorCore<TDecorator, TInnerValue> left, TDecorator right) =>
        left is null || left.CompareTo(right) <= 0;

    /// <summary>
    ///     Less or equal operator
    /// </summary>
    /// <param name="left">The left.</param>
    /// <param name="right">The right.</param>
    /// <returns>The result.</returns>
    public static bool operator <=(BaseComparableDecoratorCore<TDecorator, TInnerValue> left, TInnerValue right) =>
        left is null || left.CompareTo(right) <= 0;

    /// <summary>
    ///     Greater operator
    /// </summary>
    /// <param name="left">The left.</param>
    /// <param name="right">The right.</param>
    /// <returns>The result.</returns>
    public static bool operator >(BaseComparableDecoratorCore<TDecorator, TInnerValue> left, TDecorator right) => GreaterThanOperator(left, right);

    /// <summary>
    /// A null left is never greater than anything; a non-null left is greater than a null right
    /// because CompareTo(null) is 1.
    /// </summary>
    protected static bool GreaterThanOperator(BaseComparableDecoratorCore<TDecorator, TInnerValue> left, TDecorator right) => left is not null && left.CompareTo(right) > 0;

    /// <summary>
    ///     Greater operator
    /// </summary>
    /// <param name="left">The left.</param>
    /// <param name="right">The right.</param>
    /// <returns>The result.</returns>
    public static bool operator >(BaseComparableDecoratorCore<TDecorator, TInnerValue> left, TInnerValue right) =>
        left is not null && left.CompareTo(right) > 0;

    /// <summary>
    ///     Greater or equal operator
    /// </summary>
    /// <param name="left">The left.</param>
    /// <param name="right">The right.</param>
    /// <returns>The result.</returns>
    public static bool operator >=(BaseComparableDecoratorCore<TDecorator, TInnerValue> left, TDecorator right) 
        => GreaterThanOrEqualOperator(left, right);

    /// <summary>
    /// A null left is greater than or equal only to null. For a non-null left, a null right gives
    /// CompareTo 1, so the result is true.
    /// </summary>
    protected static bool GreaterThanOrEqualOperator(BaseComparableDecoratorCore<TDecorator, TInnerValue> left, TDecorator right) =>
        left is null ? right is null : left.CompareTo(right) >= 0;

    /// <summary>
    ///     Greater or equal operator
    /// </summary>
    /// <param name="left">The left.</param>
    /// <param name="right">The right.</param>
    /// <returns>The result.</returns>
    public static bool operator >=(BaseComparableDecoratorCore<TDecorator, TInnerValue> left, TInnerValue right) =>
        left is null ? right is null : left.CompareTo(right) >= 0;

    /// <summary>
    /// Delegates to the base rules: both null are equal, one null is not, otherwise Equals on the
    /// inner value.
    /// </summary>
    public static bool operator ==(BaseComparableDecoratorCore<TDecorator, TInnerValue> left, TDecorator right) =>
        EqualityOperator(left, right);

    /// <summary>
    ///     Equality operator
    /// </summary>
    /// <param name="left">The left.</param>
    /// <param name="right">The right.</param>
    /// <returns>The result.</returns>
    public static bool operator ==(BaseComparableDecoratorCore<TDecorator, TInnerValue> left, TInnerValue right) =>
        EqualityOperator(left, right);

    /// <summary>
    /// Always the exact negation of the matching == overload.
    /// </summary>
    public static bool operator !=(BaseComparableDecoratorCore<TDecorator, TInnerValue> left, TDecorator right) =>
        !EqualityOperator(left, right);

    /// <summary>
    ///     Inequality operator
    /// </summary>
    /// <param name="left">The left.</param>
    /// <param name="right">The right.</param>
    /// <returns>The result.</returns>
    public static bool operator !=(BaseComparableDecoratorCore<TDecorator, TInnerValue> left, TInnerValue right) =>
        !EqualityOperator(left, right);


    /// <exclude />
    public override bool Equals(object? obj) => base.Equals(obj);

    /// <summary>
    /// These overrides only forward to the base. A type that declares == and != is expected to
    /// override Equals and GetHashCode too, otherwise the compiler warns.
    /// </summary>
    public override int GetHashCode() => base.GetHashCode();
}
