/*
 * A property attribute that picks which editor kind applies to the property, with an optional
 * items source string; MeansImplicitUse keeps annotated properties from being reported as unused.
 */
using System;
using JetBrains.Annotations;

namespace LORDATRA.NetExtension.Attributes.Editor
{

    public enum EditorType { Default, Date, DateYearAndMonth, DateTime, Time, TimeHourAndMinute, Collection };

    [PublicAPI, AttributeUsage(AttributeTargets.Property), MeansImplicitUse]
    public class EditorTypeAttribute : Attribute
    {
        public EditorType Type { get; }
        /// <summary>
        /// Left null when the single-argument constructor is used.
        /// </summary>
        public string ItemsSource { get; }

        public EditorTypeAttribute(EditorType type)
        {
            Type = type;
        }

        public EditorTypeAttribute(EditorType type, string itemsSource)
        {
            Type = type;
            ItemsSource = itemsSource;
        }
    }
}
