/*
 * Upcasts a value or a sequence to the base type TBase, and the compiler checks that T derives
 * from it.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;

namespace LORDATRA.NetExtension.Misc
{
    public static class BaseTypeCast<TBase>
    {
        [ContractAnnotation("notnull => notnull")]
        public static TBase? Do<T>(T instance) where T : TBase
        {
            return instance;
        }

        public static IEnumerable<TBase?> Enumerate<T>(IEnumerable<T> enumerable) where T : TBase
        {
            // Enumerable.Cast is lazy, so elements are converted only while the sequence is
            // enumerated.
            return enumerable.Cast<TBase>();
        }
    }
}
