/*
 * Declares a marker attribute with no data that may be placed only on interfaces.
 */
namespace LORDATRA.NetExtension.Attributes
{
    [System.AttributeUsage(System.AttributeTargets.Interface)]
    public class AbstractDeclarationAttribute : System.Attribute
    {
        public AbstractDeclarationAttribute() { }
    }
}
