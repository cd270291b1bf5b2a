/*
 * Data-free, sealed marker attribute allowed on properties, fields, events, parameters and return
 * values.
 */
using System;

namespace LORDATRA.NetExtension.Attributes
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class ValidatedNotNullAttribute : Attribute
    {
        public ValidatedNotNullAttribute() { }
    }
}
