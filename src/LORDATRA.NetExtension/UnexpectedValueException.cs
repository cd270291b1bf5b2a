/*
 * Reports an enum value that the calling code does not handle, as a NotSupportedException whose
 * message names both the value and its enumeration type.
 */
namespace LORDATRA.NetExtension;

using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

[Serializable]
public class UnexpectedValueException : NotSupportedException {
    /// <summary>
    /// For example, DayOfWeek.Sunday yields "Value 'Sunday' of enumeration 'DayOfWeek' is not
    /// supported".
    /// </summary>
    public UnexpectedValueException(Enum enumValue) : base($"Value '{enumValue}' of enumeration '{enumValue.GetType().Name}' is not supported") {
    }

    [Obsolete(DiagnosticId = "SYSLIB0051")]
    protected UnexpectedValueException(SerializationInfo serializationInfo, StreamingContext streamingContext) : base(serializationInfo, streamingContext) {
    }
}
