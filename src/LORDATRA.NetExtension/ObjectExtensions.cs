using JetBrains.Annotations;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using NotNullAttribute = System.Diagnostics.CodeAnalysis.NotNullAttribute;

namespace LORDATRA.NetExtension
{
    [PublicAPI]
    public static class ObjectExtensions
    {
        #region GetValueOrThrow

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [ContractAnnotation("null=>halt")]
        public static T GetValueOrThrow<T>([Attributes.ValidatedNotNull] this T? value) where T : struct
        {
            // Nullable structs throw InvalidOperationException here, while the class overload
            // below throws ArgumentNullException.
            if (value == null)
            {
                throw new InvalidOperationException(Properties.Resources.ObjectExtensions_GetValueOrThrow_Value_cannot_be_null);
            }

            return value.Value;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [ContractAnnotation("value:null=>halt")]
        public static T GetValueOrThrow<T>([Attributes.ValidatedNotNull] this T? value, string errorMessage)
            where T : struct
        {
            if (value == null)
            {
                throw new InvalidOperationException(errorMessage);
            }

            return value.Value;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [ContractAnnotation("null=>halt")]
        public static T GetValueOrThrow<T>([Attributes.ValidatedNotNull][NotNull] this T? value)
            where T : class
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value), Properties.Resources.ObjectExtensions_GetValueOrThrow_Value_cannot_be_null);
            }

            return value;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [ContractAnnotation("value:null=>halt")]
        public static T GetValueOrThrow<T>([Attributes.ValidatedNotNull][NotNull] this T? value, string errorMessage)
            where T : class
        {
            if (value == null)
            {
                throw new InvalidOperationException(errorMessage);
            }

            return value;
        }

        #endregion

        #region AssertNoNull

        /// <summary>
        /// Makes the <paramref name="obj"/> the 'not null'.
        /// For use in various methods in this library which are interested in interface nullability contract.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [ContractAnnotation("null=>halt")]
        [AssertionMethod]
        public static T AssertNoNull<T>([AssertionCondition(AssertionConditionType.IS_NOT_NULL)]
            [Attributes.ValidatedNotNull][NotNull] this T? obj)
            where T : class
        {
            // There is no runtime check. The attributes only tell nullability analysis that obj is
            // not null from here on.
            return obj;
        }

        /// <summary>
        /// Makes the <paramref name="obj"/> the 'not null'.
        /// For use in various methods in this library which are interested in interface nullability contract.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [ContractAnnotation("null=>halt")]
        [AssertionMethod]
        public static T AssertNoNull<T>([AssertionCondition(AssertionConditionType.IS_NOT_NULL)]
            [Attributes.ValidatedNotNull][NotNull] this T? obj)
            where T : struct
        {
            // Value throws InvalidOperationException when obj has no value.
            return obj.Value;
        }

        /// <summary>
        /// Makes the <paramref name="obj"/> the 'not null'.
        /// For use in various methods in this library which are interested in interface nullability contract.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [ContractAnnotation("null=>halt")]
        [AssertionMethod]
        public static object AssertNoNull([AssertionCondition(AssertionConditionType.IS_NOT_NULL)]
            [Attributes.ValidatedNotNull][NotNull] this object? obj)
        {
            return obj;
        }

        #endregion

        #region CopyPropertiesTo

        /// <summary>
        /// Copies all properties from this object to other.
        /// </summary>
        public static void CopyPropertiesTo<T>(this T srcObject, T dstObject)
        {
            // Both the null checks and the property lookup below act on the runtime types, not on
            // T.
            ArgumentValidation.NotNull(srcObject, nameof(srcObject));
            ArgumentValidation.NotNull(dstObject, nameof(dstObject));

            var srcProperties = srcObject.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetProperty);
            var dstProperties = dstObject.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.SetProperty);

            foreach (var src in srcProperties)
            {
                // Names are matched case-sensitively. With duplicate names, the first one found
                // wins.
                var dst = dstProperties.FirstOrDefault(x => x.AssertNoNull().Name == src.Name);
                if (dst == null) continue;
                if (!dst.CanWrite) continue; // Check we can write to the property
                // Indexers are skipped because GetValue would need index arguments.
                if (!src.CanRead || src.GetIndexParameters().Length > 0) continue; // Check we can read the property without an index

                // Only exactly equal types are copied, so int -> long or derived -> base pairs are
                // skipped.
                if ((src.PropertyType != dst.PropertyType)) continue; // Check the source property type and destination are the same

                // Get the value from the property and set it on the destination
                var value = src.GetValue(srcObject, null);
                // The copy is shallow: reference-typed values end up shared by both objects.
                dst.SetValue(dstObject, value, null);
            }
        }
        #endregion

        #region DebugFormatProperties

        /// <summary>
        /// obj must not be null. Every public instance property is read, which runs its getter.
        /// </summary>
        public static string DebugFormatProperties(this object obj)
        {
            var parts = new List<string>();
            foreach (var p in obj.GetType().GetProperties())
            {
                if (!p.CanRead || p.GetIndexParameters().Length > 0) continue;

                var value = p.GetValue(obj);
                var valueRepr = value?.ToString() ?? "<null>";
                // Collections are shown by size instead of their ToString, which is usually just
                // the type name.
                if (value is ICollection c)
                    valueRepr = $"Count={c.Count}";

                parts.Add(p.Name + "=" + valueRepr);
            }
            return string.Join(", ", parts);
        }
        #endregion
    }
}
