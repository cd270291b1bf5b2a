/*
 * Declares an implicit commit policy enum and an untyped interface for an array indexed by enum
 * keys, which exposes its value type, its keys and a reset.
 */
using System;

namespace LORDATRA.NetExtension.Misc
{
    public enum DeferrableObservableCollectionImplicitCommitPolicy { Allowed, Prohibited }

    [JetBrains.Annotations.PublicAPIAttribute]
    public interface IEnumeratedArray
    {
        void ResetToDefaults();

        Type ValueType { get; }

        Enum[] GetKeys();

        object this[Enum aKey]
        {
            get;
            set;
        }
    }
}
