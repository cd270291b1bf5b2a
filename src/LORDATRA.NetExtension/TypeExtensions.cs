/*
 * Reflection helpers that classify types: matching implemented generic interfaces and pulling out
 * their type arguments, recognising integral, floating-point and Nullable<T> types, and testing
 * inheritance or interface assignability. Each method is a stateless check, except that
 * IsSystemType compares against an assembly captured once in a static field.
 */
using JetBrains.Annotations;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using Attribute = System.Attribute;

namespace LORDATRA.NetExtension
{
    [PublicAPI]
    public static class TypeExtensions
    {
        /// <summary>
        /// This is the assembly that defines object; types from other framework assemblies do not
        /// count as system types.
        /// </summary>
        private static readonly Assembly _systemAssembly = typeof(object).Assembly;

        /// <summary>
        /// Matching compares each interface's generic definition with destType, so destType has to
        /// be an open definition such as typeof(IEnumerable&lt;&gt;). Only the interfaces the type
        /// implements are searched, not the type itself, and the first type argument of the first
        /// match is returned.
        /// </summary>
        public static bool IsGenericInterface(this Type type, Type destType, [NotNullWhen(returnValue: true)] out Type? genericType1)
        {
            var interfaceType = type.GetInterfaces().FirstOrDefault(i => i.AssertNoNull().IsGenericType && i.GetGenericTypeDefinition() == destType);
            if (interfaceType != null)
            {
                if (interfaceType.GenericTypeArguments.Length > 0)
                {
                    genericType1 = interfaceType.GenericTypeArguments[0];
                    return true;
                }
            }

            genericType1 = null;
            return false;
        }

        /// <summary>
        /// Uses the same search, but succeeds only when the matched interface has at least two type
        /// arguments; e.g. Dictionary&lt;string,int&gt; with typeof(IDictionary&lt;,&gt;) yields
        /// string and int.
        /// </summary>
        public static bool IsGenericInterface(this Type type, Type destType, [NotNullWhen(returnValue: true)] out Type? genericType1,
            [NotNullWhen(returnValue: true)] out Type? genericType2)
        {
            var interfaceType = type.GetInterfaces().FirstOrDefault(i => i.AssertNoNull().IsGenericType && i.GetGenericTypeDefinition() == destType);
            if (interfaceType != null)
            {
                if (interfaceType.GenericTypeArguments.Length > 1)
                {
                    genericType1 = interfaceType.GenericTypeArguments[0];
                    genericType2 = interfaceType.GenericTypeArguments[1];
                    return true;
                }
            }

            genericType1 = null;
            genericType2 = null;
            return false;
        }

        public static bool IsSystemType(this Type type)
        {
            return type.Assembly == _systemAssembly;
        }

        #region Integral and floating point types

        /// <summary>
        /// Returns true iff type is one of integer types, including nullable
        /// </summary>
        public static bool IsIntegralType(this Type type, bool allowNullableTypes = false)
        {
            if (type == typeof(sbyte) || type == typeof(byte) || type == typeof(char) ||
                type == typeof(short) || type == typeof(ushort) ||
                type == typeof(int) || type == typeof(uint) ||
                type == typeof(long) || type == typeof(ulong))
            {
                return true;
            }

            // Unwraps only one Nullable level and recurses with the flag off, so int? passes only
            // when allowNullableTypes is true.
            if (allowNullableTypes)
            {
                Type? t = Nullable.GetUnderlyingType(type);
                return t != null && IsIntegralType(t);
            }

            return false;
        }

        /// <summary>
        /// Returns true iff type is one of floating-point types, including nullable
        /// </summary>
        public static bool IsFloatingPointType(this Type type, bool allowNullableTypes = false)
        {
            // decimal counts as floating point here, alongside float and double.
            if (type == typeof(float) || type == typeof(double) || type == typeof(decimal))
                return true;

            if (allowNullableTypes)
            {
                Type? t = Nullable.GetUnderlyingType(type);
                return t != null && IsFloatingPointType(t);
            }

            return false;
        }

        #endregion

        public static bool IsNullableType(this Type type)
        {
            return Nullable.GetUnderlyingType(type) != null;
        }

        public static Type SkipNullable(this Type type)
        {
            // e.g. int? becomes int, while string or int is returned unchanged.
            return Nullable.GetUnderlyingType(type) ?? type;
        }

        public static bool IsTypeOrDerivedType(this Type type, Type baseType)
        {
            // IsSubclassOf follows only base classes, so the interface clause is needed for
            // implemented interfaces; e.g. List<int> against IList<int> is true only through that
            // clause.
            return type == baseType || type.IsSubclassOf(baseType) || baseType.IsInterface && baseType.IsAssignableFrom(type);
        }

        public static bool IsTypeOrDerivedType<T>(this Type type)
        {
            return type.IsTypeOrDerivedType(typeof(T));
        }
    }
}
