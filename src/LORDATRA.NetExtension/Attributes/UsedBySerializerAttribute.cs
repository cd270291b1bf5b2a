using JetBrains.Annotations;
using System;

namespace LORDATRA.NetExtension.Attributes
{
    /// <summary>
    /// Indicates, that default constructor, all setters of this class should be used only for Serializer
    /// They should never be used in the code in order to avoid cyclic round trip with the serializer, that never complete,
    /// and indicates that this class/property should be revised.
    /// 
    /// You should access any properties without using setter.
    /// The only proper instantiation through the static named constructors.
    /// The setters are included for the Serializer only.
    /// </summary>

    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field)]
    [MeansImplicitUse]
    public sealed class UsedBySerializerAttribute : Attribute
    {
        /// <summary>
        /// Covers constructors, methods, properties and fields; with MeansImplicitUse, members
        /// reached only through the serializer are not reported as unused.
        /// </summary>
        public UsedBySerializerAttribute() { }
    }
}
