/*
 * Repeatable assembly-level attribute that takes a type, passes it to ArgumentValidation.NotNull
 * and then does not store it anywhere.
 */
using System;

namespace LORDATRA.NetExtension.Attributes
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class AssemblyForceReferenceAttribute : Attribute
    {
        public AssemblyForceReferenceAttribute(Type forcedType)
        {
            ArgumentValidation.NotNull(forcedType, nameof(forcedType));
        }
    }
}
