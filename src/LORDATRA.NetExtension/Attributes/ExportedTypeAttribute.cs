using System;

namespace LORDATRA.NetExtension.Attributes
{


    /// <summary>
    /// Types with this attribute should be sent to client
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Interface)]
    public sealed class ExportedTypeAttribute : Attribute
    {
        /// <summary>
        /// It has no members, so only its presence on a type carries meaning.
        /// </summary>
        public ExportedTypeAttribute() { }
    }
}
