/*
 * Constant warning messages for members meant only for a serializer; being const, they can be used
 * directly as attribute arguments.
 */
namespace LORDATRA.NetExtension.Attributes
{
    public static class CodeWarnings
    {
        public const string DefaultConstructorIsForSerializerOnly = "Do not use default constructor for explicit entity creation. Use parameterized constructor instead";

        public const string PropertySetterIsForSerializerOnly = "Do not use proerty setter explicitly. It is for serializer only";

    }
}
