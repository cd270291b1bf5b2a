/*
 * Base for types that wrap a single inner value and take their equality, hash code and implicit
 * conversion from that value. A derived class supplies InnerValue and Clone and passes itself as
 * TDecorator, so the equality members and converters work with the concrete type. The nested
 * BaseTypeConverter lets TypeDescriptor build a decorator either from a string, through the
 * derived Parse, or from any other value that ConvertHelper can change into the inner type. An
 * optional FormatCulture, settable only at initialization, falls back to the current culture.
 */
using LORDATRA.NetExtension.Helpers;
using System.ComponentModel;
using JetBrains.Annotations;
using System;
using System.Globalization;

namespace LORDATRA.NetExtension.Decorators
{
    public abstract class BaseEquatableDecorator<TDecorator, TInnerValue> : IEquatable<TDecorator>, ICloneable
        where TDecorator : BaseEquatableDecorator<TDecorator, TInnerValue>
    {

        /// <summary>
        /// Carries parse output to CreateDecoratorFromParseResult; derived converters may subclass
        /// it to carry parsed data beyond Value.
        /// </summary>
        protected class TypeConverterParseResult
        {
            /// <summary>
            /// Needed by the new() constraint on TParseResult, which ConvertFrom uses for
            /// non-string input.
            /// </summary>
            public TypeConverterParseResult() { }
            public TypeConverterParseResult(TInnerValue value)
            {
                Value = value;
            }

            public TInnerValue Value { get; set; }
        }


        protected abstract class BaseTypeConverter<TParseResult> : TypeConverter
            where TParseResult : TypeConverterParseResult, new()
        {
            protected abstract TDecorator CreateDecoratorFromParseResult(TParseResult parseResult);

            protected abstract TParseResult Parse(string s, CultureInfo culture);

            /// <summary>
            /// Accepts every source type that the inner type's own converter accepts; anything else
            /// falls back to the base TypeConverter rules.
            /// </summary>
            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                var canConvertFromInnerType = TypeDescriptor.GetConverter(typeof(TInnerValue)).CanConvertFrom(sourceType);

                if (canConvertFromInnerType) return true;

                return base.CanConvertFrom(context, sourceType);
            }

            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            {
                TParseResult parseResult;

                var stringValue = value as string;

                // Non-string input, or a string with no culture, skips the derived Parse: the
                // value goes through ConvertHelper.ChangeType into a fresh TParseResult, so any
                // extra fields keep their defaults. Only a string with a culture reaches Parse.
                if (stringValue == null || culture == null)
                {
                    parseResult = new TParseResult()
                    {
                        Value = ConvertHelper.ChangeType<TInnerValue>(value, culture)
                    };
                }
                else
                {
                    parseResult = Parse(stringValue, culture);
                }

                return CreateDecoratorFromParseResult(parseResult);
            }
        }


        /// <summary>
        /// Shorthand for converters whose parse result needs nothing beyond Value.
        /// </summary>
        protected abstract class BaseTypeConverter : BaseTypeConverter<TypeConverterParseResult> { }


        public abstract TDecorator Clone();

        /// <summary>
        /// Marked NotNull because Equals and GetHashCode call members on it without checking for
        /// null.
        /// </summary>
        protected abstract TInnerValue InnerValue { [return: System.Diagnostics.CodeAnalysis.NotNull] get; }

        /// <summary>
        /// Unwraps a decorator to its inner value, so a decorator can be passed where TInnerValue
        /// is expected.
        /// </summary>
        public static implicit operator TInnerValue(BaseEquatableDecorator<TDecorator, TInnerValue> x)
        {
            return x.InnerValue;
        }

        /// <summary>
        /// The explicit ICloneable form delegates to the typed Clone and passes the result through
        /// AssertNoNull.
        /// </summary>
        object ICloneable.Clone()
        {
            return Clone().AssertNoNull();
        }

        /// <summary>
        /// Compares inner values only, so two decorators wrapping equal values are equal even if
        /// their FormatCulture differs.
        /// </summary>
        public virtual bool Equals(TDecorator other)
        {
            if (other is null) return false;
            return Equals(other.InnerValue);
        }

        public virtual bool Equals(TInnerValue other)
        {
            return InnerValue.Equals(other);
        }

        /// <summary>
        /// Accepts either a raw inner value or another decorator, testing for the inner type first;
        /// for example, a decorator wrapping 5 equals a boxed 5 and also another decorator wrapping
        /// 5.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj)) return true;
            if (obj is TInnerValue y) return Equals(y);
            return obj is TDecorator x && Equals(x);
        }

        /// <summary>
        /// Uses only the inner value, matching Equals, so equal decorators hash alike.
        /// </summary>
        public override int GetHashCode() => InnerValue.GetHashCode();

        public CultureInfo FormatCulture { get; init; }

        /// <summary>
        /// The culture is resolved at each call, so while FormatCulture is unset the result follows
        /// later changes to CultureInfo.CurrentCulture.
        /// </summary>
        public CultureInfo GetFormatCulture()
        {
            return FormatCulture ?? CultureInfo.CurrentCulture;
        }

        /// <summary>
        /// A null left side equals only a null right side; otherwise the virtual Equals decides.
        /// </summary>
        protected static bool EqualityOperator(BaseEquatableDecorator<TDecorator, TInnerValue> left, TDecorator right)
        {
            if (left is null)
                return right is null;

            return left.Equals(right);
        }

        /// <summary>
        /// Lets derived classes define == and != against raw inner values, using the same null
        /// rule; the only operators declared here take a decorator on the right.
        /// </summary>
        protected static bool EqualityOperator(BaseEquatableDecorator<TDecorator, TInnerValue> left, TInnerValue right)
        {
            if (left is null)
                return right is null;

            return left.Equals(right);
        }

        public static bool operator ==(BaseEquatableDecorator<TDecorator, TInnerValue> left, TDecorator right) =>
            EqualityOperator(left, right);

        public static bool operator !=(BaseEquatableDecorator<TDecorator, TInnerValue> left, TDecorator right) =>
            !EqualityOperator(left, right);
    }
}
