/*
 * Reads attributes attached to enum members by finding the public static field whose name matches
 * the value's text, and builds display text from them. GetDisplayName tries a DisplayAttribute
 * name first, then a DisplayNameAttribute, and finally the value's own name. Both attribute
 * lookups share one locked cache per attribute type, keyed by enum type and value, so repeated
 * calls skip reflection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using JetBrains.Annotations;

namespace LORDATRA.NetExtension
{
    public static class EnumExtensions
    {
        /// <summary>
        /// This lookup is not cached; a value whose text names no field returns null, such as an
        /// undefined number or a flags combination like "A, B".
        /// </summary>
        public static TAttribute? GetCustomAttribute<TAttribute>(this Enum enumElement) where TAttribute : Attribute
        {
            var memInfo = enumElement.GetType().GetField(enumElement.ToString());
            if (memInfo == null)
                return null;

            return memInfo
                .GetCustomAttributes<TAttribute>(false)
                .FirstOrDefault();
        }

        #region Display name

        private static readonly Dictionary<string, DisplayNameAttribute> CachedDisplayNames = new();
        private static readonly Dictionary<string, DisplayAttribute> CachedDisplays = new();

        private static T? GetAttributeInternal<T>(Dictionary<string, T> storage, Enum enumElement) where T : Attribute
        {
            Type etype = enumElement.GetType();

            lock (storage)
            {
                // The full type name keeps equal member names of different enums apart; a miss is
                // stored too, so an absent attribute is cached as null.
                string key = $"{etype.FullName}:{enumElement}";
                if (!storage.TryGetValue(key, out T? attr))
                {
                    FieldInfo? field = etype.GetField(enumElement.ToString("G"));
                    if (field != null)
                    {
                        attr = field.GetCustomAttributes<T>(false).FirstOrDefault();
                    }

                    storage.Add(key, attr);
                }

                return attr;
            }
        }

        private static DisplayNameAttribute? GetDisplayNameAttribute(this Enum enumElement)
        {
            return GetAttributeInternal(CachedDisplayNames, enumElement);
        }

        private static DisplayAttribute? GetDisplayAttribute(this Enum enumElement)
        {
            return GetAttributeInternal(CachedDisplays, enumElement);
        }

        private static string? GetDisplayNameOrNull(this Enum enumElement)
        {
            // GetName returns null when the Display attribute carries no name, which lets the
            // DisplayName attribute be tried next.
            string? value = enumElement.GetDisplayAttribute()?.GetName();
            if (value != null)
                return value;

            value = enumElement.GetDisplayNameAttribute()?.DisplayName;
            if (value != null)
                return value;

            return null;
        }

        public static string GetDisplayName(this Enum enumElement)
        {
            return enumElement.GetDisplayNameOrNull() ?? enumElement.ToString();
        }

        #endregion
    }
}
