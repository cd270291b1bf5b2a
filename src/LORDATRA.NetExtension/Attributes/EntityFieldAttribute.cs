/*
 * Data-free marker for properties; MeansImplicitUse keeps marked properties from being flagged as
 * unused.
 */
using JetBrains.Annotations;
using System;

namespace LORDATRA.NetExtension.Attributes
{

    [AttributeUsage(AttributeTargets.Property)]
    [MeansImplicitUse]
    public sealed class EntityFieldAttribute : Attribute
    {
        public EntityFieldAttribute()
        {

        }

    }
}
