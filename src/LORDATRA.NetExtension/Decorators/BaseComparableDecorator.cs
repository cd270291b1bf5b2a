using System;

namespace LORDATRA.NetExtension.Decorators;

/// <summary>
///     Декоратор для объектов, которые реализуют <see cref="IComparable" />
/// </summary>
/// <typeparam name="TDecorator">
///     Тип декоратора, он является обязательным, чтобы сразу указать
///     наиболее конкретный тип декоратора, 
///     например
///     <example>
///         public class Distance : BaseComparableDecorator&lt;Distance, double&gt;
///     </example>
/// </typeparam>
/// <typeparam name="TInnerValue">Вложенный тип, сразу конкретный тип</typeparam>
public abstract class BaseComparableDecorator<TDecorator, TInnerValue> :
    BaseComparableDecoratorCore<TDecorator, TInnerValue>
    where TDecorator : BaseComparableDecorator<TDecorator, TInnerValue>
    where TInnerValue : IComparable
{
    public override int CompareTo(TInnerValue other)
    {
        if (InnerValue is IComparable<TInnerValue> comparable  )
            return comparable.CompareTo(other);
        
        return InnerValue.CompareTo(other);
    }
}
