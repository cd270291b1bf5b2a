namespace LORDATRA.NetExtension.Properties {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static System.Resources.ResourceManager resourceMan;
        
        private static System.Globalization.CultureInfo resourceCulture;
        
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager("LORDATRA.NetExtension.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string ArgumentValidation_CheckExpectedType_Type {
            get {
                return ResourceManager.GetString("ArgumentValidation_CheckExpectedType_Type", resourceCulture);
            }
        }
        
        internal static string ArgumentValidation_Equal_The_value_must_be_equal_to {
            get {
                return ResourceManager.GetString("ArgumentValidation_Equal_The_value_must_be_equal_to", resourceCulture);
            }
        }
        
        internal static string ArgumentValidation_GreaterOrEqual_The_value_must_be_greater_or_equal_to_ {
            get {
                return ResourceManager.GetString("ArgumentValidation_GreaterOrEqual_The_value_must_be_greater_or_equal_to_", resourceCulture);
            }
        }
        
        internal static string ArgumentValidation_NotEmpty_Collection_is_empty {
            get {
                return ResourceManager.GetString("ArgumentValidation_NotEmpty_Collection_is_empty", resourceCulture);
            }
        }
        
        internal static string ArgumentValidation_NotEmptyString_String_is_empty {
            get {
                return ResourceManager.GetString("ArgumentValidation_NotEmptyString_String_is_empty", resourceCulture);
            }
        }
        
        internal static string ArgumentValidation_NotInfinity_The_number_is_infinity {
            get {
                return ResourceManager.GetString("ArgumentValidation_NotInfinity_The_number_is_infinity", resourceCulture);
            }
        }
        
        internal static string ArgumentValidation_NotNaN_The_number_is_NaN {
            get {
                return ResourceManager.GetString("ArgumentValidation_NotNaN_The_number_is_NaN", resourceCulture);
            }
        }
        
        internal static string ArgumentValidation_NotNegative_The_number_is_negative {
            get {
                return ResourceManager.GetString("ArgumentValidation_NotNegative_The_number_is_negative", resourceCulture);
            }
        }
        
        internal static string ArgumentValidation_Positive_The_number_must_be_positive {
            get {
                return ResourceManager.GetString("ArgumentValidation_Positive_The_number_must_be_positive", resourceCulture);
            }
        }
        
        internal static string BaseComparableDecoratorCore_CompareTo_Type_is_not_supported_for_comparison {
            get {
                return ResourceManager.GetString("BaseComparableDecoratorCore_CompareTo_Type_is_not_supported_for_comparison", resourceCulture);
            }
        }
        
        internal static string ObjectExtensions_GetValueOrThrow_Value_cannot_be_null {
            get {
                return ResourceManager.GetString("ObjectExtensions_GetValueOrThrow_Value_cannot_be_null", resourceCulture);
            }
        }
    }
}
