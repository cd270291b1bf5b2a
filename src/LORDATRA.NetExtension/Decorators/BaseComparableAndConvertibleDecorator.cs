/*
 * Extends the comparable decorator so that it also implements IConvertible, forwarding the type
 * code and every conversion to InnerValue with the caller's format provider.
 * CompareTo(TInnerValue) is overridden to call CompareTo through the IComparable constraint,
 * without the base class's check for IComparable<TInnerValue>.
 */
using System;

namespace LORDATRA.NetExtension.Decorators;

/// <summary>
///     Базовый class для всех декораторов, которые требуют стандартизации формата
///     СРАВНИВАЕМЫХ и КОНВЕРТИРУЕМЫХ объектов.
/// </summary>
public abstract class
    BaseComparableAndConvertibleDecorator<TDecorator, TInnerValue> : BaseComparableDecorator<TDecorator, TInnerValue>,
        IConvertible
    where TDecorator : BaseComparableDecorator<TDecorator, TInnerValue>
    where TInnerValue : IComparable, IConvertible
{
    /// <summary>
    ///     Сравнение с объектом из декоратора
    /// </summary>
    /// <param name="other">Обекат из декоратора для сравнения</param>
    public override int CompareTo(TInnerValue other) => InnerValue.CompareTo(other);

    /// <summary>
    /// Reports the wrapped value's TypeCode, so code using Convert treats the decorator like its
    /// inner value: for example, TypeCode.Double when a double is wrapped.
    /// </summary>
    public TypeCode GetTypeCode() => InnerValue.GetTypeCode();

    public bool ToBoolean(IFormatProvider provider) => InnerValue.ToBoolean(provider);

    public char ToChar(IFormatProvider provider) => InnerValue.ToChar(provider);

    public sbyte ToSByte(IFormatProvider provider) => InnerValue.ToSByte(provider);

    public byte ToByte(IFormatProvider provider) => InnerValue.ToByte(provider);

    public short ToInt16(IFormatProvider provider) => InnerValue.ToInt16(provider);

    public ushort ToUInt16(IFormatProvider provider) => InnerValue.ToUInt16(provider);

    /// <summary>
    /// Range and format errors, such as a long too large for int, come from the inner value's own
    /// implementation.
    /// </summary>
    public int ToInt32(IFormatProvider provider) => InnerValue.ToInt32(provider);

    public uint ToUInt32(IFormatProvider provider) => InnerValue.ToUInt32(provider);

    public long ToInt64(IFormatProvider provider) => InnerValue.ToInt64(provider);

    public ulong ToUInt64(IFormatProvider provider) => InnerValue.ToUInt64(provider);

    public float ToSingle(IFormatProvider provider) => InnerValue.ToSingle(provider);

    public double ToDouble(IFormatProvider provider) => InnerValue.ToDouble(provider);

    public decimal ToDecimal(IFormatProvider provider) => InnerValue.ToDecimal(provider);

    public DateTime ToDateTime(IFormatProvider provider) => InnerValue.ToDateTime(provider);

    public string ToString(IFormatProvider provider) => InnerValue.ToString(provider);

    /// <summary>
    /// The requested type is passed on unchanged, so the inner value decides whether the conversion
    /// is possible.
    /// </summary>
    public object ToType(Type conversionType, IFormatProvider provider) =>
        InnerValue.ToType(conversionType, provider);
}
