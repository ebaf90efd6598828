/*
 * Sample members showing which members carry Translation attributes and in which combinations:
 * public, private and static fields and properties, attribute order next to SerializeField, shared
 * keys, and a derived class.
 */
using UnityEngine;
using Core.Localization.LinguaFranca.Runtime;

namespace Core.Localization.LinguaFranca.Testtime
{
    /// <summary>
    /// LFHandlerComponent reads attributes only from fields and properties, never from the class.
    /// </summary>
    [Translation("class_localization_key")]
    public class LocalizationExampleClass : MonoBehaviour 
    {

        //fields
        private string notLocalizedField1;

        [Translation("Name")]
        private string localizedFieldName;

        public string notLocalizedField2;

        [Translation("You have {0} posts", "You have {0} posts", "posts")]
        public string localizedFieldPost;

        public int postNumber;

        [Translation("publicField")]
        public string publicField;

        [Translation("protectedField")]
        [SerializeField]
        public string protectedField;

        [SerializeField]
        [Translation("privateFiled")]
        private string privateFiled;


        private static string notLocalizedField3;

        /// <summary>
        /// These two fields share the key "File" and differ only in the second argument.
        /// </summary>
        [Translation("File", "Menu|Open")]
        public string localizedFieldFileContext_1;

        [Translation("File", "metal tool with a roughened surface")]
        public string localizedFieldFileContext_2;

        public static string notLocalizedField4;

        /// <summary>
        /// LFHandlerComponent searches with the Instance binding flag, so static members like this
        /// one are never written by it.
        /// </summary>
        [Translation("test_key_for_public_static_field_4")]
        public static string localizedField4;


        /// <summary>
        /// These two fields share one key, as do the pair below, which also carry SerializeField
        /// with the attributes in both orders.
        /// </summary>
        [Translation("warning_for_this_key")]
        private string warningForFieldWithExistedLocalizationKey_1;

        [Translation("warning_for_this_key")]
        private string warningForFieldWithExistedLocalizationKey_2;


        [SerializeField]
        [Translation("no_warning_for_this_key")]
        private string noWarningForFieldWithExistedLocalizationKey_1;


        [Translation("no_warning_for_this_key")]
        [SerializeField]
        private string noWarningForFieldWithExistedLocalizationKey_2;


        //properties
        string notLocalizedProperty1 { get; set; }
        /// <summary>
        /// GetProperties with NonPublic and Instance still returns this private property on this
        /// class itself.
        /// </summary>
        [Translation("Message")]
        string localizedPropertyMessage { get; set; }

        public string notLocalizedProperty2 { get; set; }

        [Translation("publicProperty")]
        public string publicProperty { get; set; }

        [Translation("protectedProperty")]
        [SerializeField]
        public string protectedProp { get; set; }

        [Translation("privateProperty")]
        [SerializeField]
        private string privateProp { get; set; }


        static string notLocalizedProperty3 { get; set; }

        [Translation("test_key_for_private_static_property_3")]
        private static string localizedProperty3 { get; set; }

        [SerializeField]
        public static string notLocalizedProperty4 { get; set; }

        [Translation("test_key_for_public_static_property_4")]
        public static string localizedProperty4 { get; set; }
    }

    /// <summary>
    /// On this type, LFHandlerComponent reaches the base class's private fields through the
    /// base-class walk. GetProperties does not return the base class's private properties.
    /// </summary>
    public class LocalizationExampleClassDerived : LocalizationExampleClass
    {

        [Translation("publicFieldDerived")]
        public string publicFieldDerived;

        [Translation("protectedFieldDerived")]
        [SerializeField]
        public string protectedFieldDerived;

        [SerializeField]
        [Translation("privateFiledDerived")]
        private string privateFiledDerived;


        [Translation("publicPropertyDerived")]
        public string publicPropertyDerived { get; set; }

        [Translation("protectedPropertyDerived")]
        [SerializeField]
        public string protectedPropertyDerived { get; set; }

        [Translation("privatePropertyDerived")]
        [SerializeField]
        private string privatePropertyDerived { get; set; }
    }

}
