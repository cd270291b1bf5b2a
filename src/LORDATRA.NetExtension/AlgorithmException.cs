/*
 * An exception type that adds nothing to Exception except its own type, so callers can catch it
 * apart from other errors. Its constructors pass their arguments straight to the matching base
 * constructors.
 */
namespace LORDATRA.NetExtension;

using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Security.Permissions;

[Serializable]
public class AlgorithmException : Exception {
    public AlgorithmException()
    : base() {
    }

    [Obsolete(DiagnosticId = "SYSLIB0051")]
    protected AlgorithmException(SerializationInfo info, StreamingContext context)
    : base(info, context) {
    }

    public AlgorithmException(string message)
        : base(message) {
    }

    public AlgorithmException(string message, Exception innerException)
        : base(message, innerException) {
    }
}
