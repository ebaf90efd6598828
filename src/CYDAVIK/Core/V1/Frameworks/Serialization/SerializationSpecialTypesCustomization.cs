/*
 * Copies model property values into Unity UI components and back again, choosing the conversion by
 * property type. CustomUITypeDescriptor keeps static, process-wide registries: one default
 * converter per type, plus converters stored under a name for each type. Each converter has three
 * hooks: CreateComponent adds a UI component, SetGameObjectByModelObject reads the property by
 * reflection and writes it to the component, and SetModelObjectByGameObject reads the component
 * and writes the property. When the required component is missing, a hook logs an error and
 * returns false. Converters must be registered before lookup, and registering the same key twice
 * throws from Dictionary.Add.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Core.Localization.LinguaFranca.Runtime;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Frameworks.Serialization
{
    /// <summary>
    /// Binds a bool property to a Toggle. Writing searches only the object itself, while reading
    /// back also searches its children.
    /// </summary>
    public class BoolUITypeConverter : CustomUITypeConverter
    {

        /// <summary>
        /// Only adds the Toggle and reports success without copying the value, so
        /// SetGameObjectByModelObject must run afterwards to show the model state.
        /// </summary>
        public override bool CreateComponent(GameObject gameObject, SerializableObject modelObject, PropertyInfo propertyInfo, object typeConvertorParam)
        {
            gameObject.AddComponent<Toggle>();
            return true;
        }

        public override bool SetGameObjectByModelObject(GameObject gameObject, SerializableObject modelObject, PropertyInfo propertyInfo, object typeConvertorParam)
        {
            // The unboxing cast runs before the component check, so a property that is not a bool
            // throws instead of returning false.
            var value = (bool)propertyInfo.GetValue(modelObject, null);
            Toggle toggle = gameObject.GetComponent<UnityEngine.UI.Toggle>();
            if (toggle == null)
            {
                UnityEngine.Debug.LogError("Property with type " + propertyInfo.PropertyType + " require component Toggle in gameObject.name=" + gameObject.name);
                return false;
            }
            toggle.isOn = value;
            return true;
        }

        public override bool SetModelObjectByGameObject(GameObject gameObject, SerializableObject modelObject, PropertyInfo propertyInfo, object typeConvertorParam)
        {
            // Lookup order: the object's own Toggle, then a child picked by name, then the first
            // child Toggle found.
            Toggle toggle = gameObject.GetComponent<UnityEngine.UI.Toggle>();
            if (toggle == null)
            {
                var toggles = gameObject.GetComponentsInChildren<UnityEngine.UI.Toggle>();
                // Each match overwrites the previous one, so the last toggle that meets either
                // rule wins. For example, with children CorrectA, Opt and CorrectB and a parameter
                // of "Opt", CorrectB is chosen.
                foreach (var toggleTmp in toggles)
                {
                    // Matches the exact name "ToggleCorrect", or any name that starts with
                    // "correct" in any letter case.
                    if (toggleTmp.name == "ToggleCorrect" || toggleTmp.name.ToLower().StartsWith("correct"))
                    {
                        toggle = toggleTmp;
                    }
                    // The parameter counts only when it is a string equal to the toggle's name;
                    // other parameter types are ignored.
                    if (typeConvertorParam != null
                        && typeConvertorParam is string && (typeConvertorParam as string) == toggleTmp.name)
                    {
                        toggle = toggleTmp;
                    }
                }
                // GetComponentsInChildren skips inactive objects by default, so hidden toggles are
                // never chosen.
                if (toggle == null && toggles.Length > 0)
                {
                    toggle = toggles[0];
                }
            }
            if (toggle == null)
            {
                Debug.LogError("Property with type " + propertyInfo.PropertyType + " require component Toggle in gameObject.name=" + gameObject.name);
                return false;
            }
            // Stores the boxed bool, so the property must accept a bool value.
            propertyInfo.SetValue(modelObject, toggle.isOn, null);
            return true;
        }

    }

    /// <summary>
    /// Base converter. Each hook only logs a warning and returns true, so a hook that a subclass
    /// does not override still counts as a success.
    /// </summary>
    public class CustomUITypeConverter
    {
        public virtual bool CreateComponent(GameObject gameObject, SerializableObject modelObject, PropertyInfo propertyInfo, object typeConvertorParam)
        {
            Debug.LogWarning("You need ovverride this function to cutomize you gui for type propertyInfo = " + propertyInfo.PropertyType + " for object " + gameObject.name);
            return true;
        }

        public virtual bool SetGameObjectByModelObject(GameObject gameObject, SerializableObject modelObject, PropertyInfo propertyInfo, object typeConvertorParam)
        {
            Debug.LogWarning("You need ovverride this function to cutomize you gui for type propertyInfo = " + propertyInfo.PropertyType + " for object " + gameObject.name);
            return true;
        }

        public virtual bool SetModelObjectByGameObject(GameObject gameObject, SerializableObject modelObject, PropertyInfo propertyInfo, object typeConvertorParam)
        {
            Debug.LogWarning("You need ovverride this function to cutomize you gui for type propertyInfo = " + propertyInfo.PropertyType + " for object " + gameObject.name);
            return true;
        }
    }

    public class CustomUITypeDescriptor
    {
        /// <summary>
        /// Converters stored under a name, keyed first by property type and then by converter name.
        /// </summary>
        private static Dictionary<Type, Dictionary<string, CustomUITypeConverter>> conveters = new Dictionary<Type, Dictionary<string, CustomUITypeConverter>>();

        /// <summary>
        /// One converter per property type, used when no converter name is given.
        /// </summary>
        private static Dictionary<Type, CustomUITypeConverter> defaultConveters = new Dictionary<Type, CustomUITypeConverter>();

        /// <summary>
        /// A null name registers the type's default converter. Any other name adds a named entry.
        /// Each call creates a single TC instance, which every later lookup shares.
        /// </summary>
        public static void Register<T, TC>(string convertorName = null) where TC : CustomUITypeConverter, new()
        {
            if (convertorName == null)
            {
                defaultConveters.Add(typeof(T), new TC());
            }
            else
            {
                Dictionary<string, CustomUITypeConverter> typeConvertors = null;
                // Fetches the inner dictionary for the type, or creates and stores it on first
                // use.
                if (conveters.ContainsKey(typeof(T)))
                    typeConvertors = conveters[typeof(T)];
                else
                {
                    typeConvertors = new Dictionary<string, CustomUITypeConverter>();
                    conveters.Add(typeof(T), typeConvertors);
                }
                // Registering the same name twice for a type throws an ArgumentException.
                typeConvertors.Add(convertorName, new TC());
            }
        }

        /// <summary>
        /// A null or empty name searches only the defaults; any other name searches only the named
        /// converters, with no fallback to the default. Types must match exactly, so a converter
        /// for a base type is not found. Returns null when nothing matches.
        /// </summary>
        public static CustomUITypeConverter GetCustomConverter(Type type, string typeConvertorName)
        {
            if (String.IsNullOrEmpty(typeConvertorName))
            {
                if (defaultConveters.ContainsKey(type))
                    return defaultConveters[type];
            }
            else
            {
                if (conveters.ContainsKey(type))
                {
                    var typeConvertors = conveters[type];
                    if (typeConvertors.ContainsKey(typeConvertorName))
                        return typeConvertors[typeConvertorName];
                }
            }
            return null;
        }

    }


    /// <summary>
    /// Shows an int property as text and parses it back from text.
    /// </summary>
    public class IntUITypeConverter : CustomUITypeConverter
    {

        public override bool CreateComponent(GameObject gameObject, SerializableObject modelObject, PropertyInfo propertyInfo, object typeConvertorParam)
        {
            // Adds a legacy Text component, not a TextMeshPro one.
            gameObject.AddComponent<Text>();
            return true;
        }

        public override bool SetGameObjectByModelObject(GameObject gameObject, SerializableObject modelObject, PropertyInfo propertyInfo, object typeConvertorParam)
        {
            var propertyValue = propertyInfo.GetValue(modelObject, null);
            // A null property value becomes null text instead of throwing.
            var value = propertyValue != null ? propertyValue.ToString() : null;
            // Writing checks only the object itself: legacy Text first, then TextMeshProUGUI.
            // Children are not searched here, unlike SetModelObjectByGameObject.
            Text textComponent = gameObject.GetComponent<UnityEngine.UI.Text>();
            if (textComponent == null)
            {
                TextMeshProUGUI tmProText = gameObject.GetComponent<TMPro.TextMeshProUGUI>();
                if (tmProText == null)
                {
                    Debug.LogError("Property with type " + propertyInfo.PropertyType + " require component Text or TextMeshPro in gameObject.name=" + gameObject.name);
                    return false;
                }
                tmProText.text = value;
                return true;
            }
            textComponent.text = value;
            return true;
        }

        public override bool SetModelObjectByGameObject(GameObject gameObject, SerializableObject modelObject, PropertyInfo propertyInfo, object typeConvertorParam)
        {
            // Read order: the object's own Text, then a child Text chosen by name, then the first
            // child Text, and finally the object's own TextMeshProUGUI.
            Text textComponent = gameObject.GetComponent<UnityEngine.UI.Text>();
            if (textComponent == null)
            {
                var texts = gameObject.GetComponentsInChildren<UnityEngine.UI.Text>();
                foreach (var text in texts)
                {
                    // The last child whose name matches wins. GetComponentsInChildren also returns
                    // only active components here.
                    if (text.name == "Text" || text.name == "text" || text.name == "target")
                    {
                        textComponent = text;
                    }
                }
                if (textComponent == null && texts.Length > 0)
                {
                    textComponent = texts[0];
                }
            }
            if (textComponent == null)
            {
                TextMeshProUGUI tmProText = gameObject.GetComponent<TMPro.TextMeshProUGUI>();
                if (tmProText == null)
                {
                    Debug.LogError("Property with type " + propertyInfo.PropertyType + " require component Text or TextMeshPro in gameObject.name=" + gameObject.name);
                    return false;
                }

                var tmpTextValue = tmProText.text;
                // Both branches convert the text through ViewExtensions.ToInt before storing it.
                propertyInfo.SetValue(modelObject, ViewExtensions.ToInt(tmpTextValue), null);
                return true;
            }

            var value = textComponent.text;
            propertyInfo.SetValue(modelObject, ViewExtensions.ToInt(value), null);
            return true;
        }

    }

  


    /// <summary>
    /// Edits an int property through a Slider. The converter parameter can give the slider's range.
    /// </summary>
    public class IntUITypeConverterSlider : CustomUITypeConverter
    {

        public override bool CreateComponent(GameObject gameObject, SerializableObject modelObject, PropertyInfo propertyInfo, object typeConvertorParam)
        {
            gameObject.AddComponent<Slider>();
            return true;
        }

        public override bool SetGameObjectByModelObject(GameObject gameObject, SerializableObject modelObject, PropertyInfo propertyInfo, object typeConvertorParam)
        {
            // The unboxing cast throws if the property is not an int or holds null.
            var value = (int)propertyInfo.GetValue(modelObject, null);
            Slider slider = gameObject.GetComponent<UnityEngine.UI.Slider>();
            if (slider == null)
            {
                // Falls back to the first Slider found below the object when the object itself has
                // none.
                slider = gameObject.GetComponentInChildren<UnityEngine.UI.Slider>();
            }
            if (slider == null)
            {
                Debug.LogError("Property with type " + propertyInfo.PropertyType + " require component Slider in gameObject.name=" + gameObject.name + " property name = " + propertyInfo.Name);
                return false;
            }
            // A Point parameter sets the range, with x as the minimum and y as the maximum; for
            // example, Point(10, 50) gives 10 to 50. Without a Point the range is 0 to 100.
            if (!(typeConvertorParam is Point))
            {
                Debug.LogWarning("[WARNING]: " + " default value min= 0, max= 100 will be set for slider in IntUITypeConverterSlider require for type" + propertyInfo.PropertyType + " require Point Param" + gameObject.name + " property name = " + propertyInfo.Name + string.Empty);
                slider.minValue = 0;
                slider.maxValue = 100;
            }
            else
            {
                Point point = (Point)typeConvertorParam;
                slider.minValue = point.x;
                slider.maxValue = point.y;
            }
            // The range is set before the value, so the Slider clamps the value to the new range;
            // for example, 150 with the default range shows as 100.
            slider.value = value;
            return true;
        }

        public override bool SetModelObjectByGameObject(GameObject gameObject, SerializableObject modelObject, PropertyInfo propertyInfo, object typeConvertorParam)
        {
            Slider slider = gameObject.GetComponent<UnityEngine.UI.Slider>();
            if (slider == null)
            {
                slider = gameObject.GetComponentInChildren<UnityEngine.UI.Slider>();
            }
            if (slider == null)
            {
                Debug.LogError("Property with type " + propertyInfo.PropertyType + " require component Text in gameObject.name=" + gameObject.name);
                return false;
            }

            // Slider values are floats, so they are rounded: 42.6 becomes 43, and a halfway value
            // goes to the even integer (2.5 becomes 2).
            propertyInfo.SetValue(modelObject, Mathf.RoundToInt(slider.value), null);
            return true;
        }

    }


    /// <summary>
    /// Shows a List&lt;Texture2D&gt; across several Image components, pairing textures with images
    /// by index.
    /// </summary>
    public class ListTexture2DUITypeConverter : CustomUITypeConverter
    {

        public override bool CreateComponent(GameObject gameObject, SerializableObject modelObject, PropertyInfo propertyInfo, object typeConvertorParam)
        {
            Debug.LogWarning("Not sure that list of texture can be correctly shown by this way");
            gameObject.AddComponent<Image>();
            return true;
        }


        public override bool SetGameObjectByModelObject(GameObject gameObject, SerializableObject modelObject, PropertyInfo propertyInfo, object typeConvertorParam)
        {
            // A null property, or a value that is not a List<Texture2D>, leaves the UI unchanged
            // and still reports success.
            var value = propertyInfo.GetValue(modelObject, null) as System.Collections.Generic.List<Texture2D>;
            if (value == null)
                return true;
            // Passing true includes inactive images. This lets images hidden by an earlier call
            // receive textures again when the list grows.
            UnityEngine.UI.Image[] images = gameObject.GetComponentsInChildren<UnityEngine.UI.Image>(true);

            if (images.Length == 0)
            {
                Debug.LogError("Property with type " + propertyInfo.PropertyType + " require component Image in gameObject.name=" + gameObject.name);
                return false;
            }
            int i = 0;
            // The extra textures are logged and then skipped; for example, 5 textures and 3 images
            // logs that 2 are ignored, and the call still succeeds.
            if (images.Length < value.Count)
            {
                Debug.LogError(" Model object has to many texure2d in list than component images in children in game object(so " + (value.Count - images.Length).ToString() + " image will be igored) model object type" + modelObject +
                    "Property with type " + propertyInfo.PropertyType + " require component Image in gameObject.name=" + gameObject.name);

            }
            // Image i gets texture i, and images past the end of the list are deactivated; for
            // example, 2 textures and 4 images hides the last two images.
            foreach (var image in images)
            {
                if (i < value.Count)
                {
                    // Each call builds a new sprite that covers the whole texture, with its pivot
                    // at the centre.
                    Rect rect = new Rect(0, 0, value[i].width, value[i].height);
                    image.sprite = Sprite.Create(value[i], rect, new Vector2(0.5f, 0.5f));
                    image.sprite.name = value[i].name;
                    image.gameObject.SetActive(true);
                }
                else
                {
                    image.gameObject.SetActive(false);
                }
                i++;
            }
            return true;
        }

        /// <summary>
        /// Reads only the object's own Image and stores a one-item list. If the image's main
        /// texture is not a Texture2D, the list holds a single null.
        /// </summary>
        public override bool SetModelObjectByGameObject(GameObject gameObject, SerializableObject modelObject, PropertyInfo propertyInfo, object typeConvertorParam)
        {
            Image image = gameObject.GetComponent<UnityEngine.UI.Image>();
            if (image == null)
            {
                Debug.LogError("Property with type " + propertyInfo.PropertyType + " require component Image in gameObject.name=" + gameObject.name);
                return false;
            }
            var texture2D = image.mainTexture as Texture2D;
            propertyInfo.SetValue(modelObject, new List<Texture2D> { texture2D }, null);
            return true;
        }

    }

    /// <summary>
    /// Binds a string property to legacy Text or TextMeshProUGUI on the object itself.
    /// </summary>
    public class StringUITypeConverter : CustomUITypeConverter
    {

        public override bool CreateComponent(GameObject gameObject, SerializableObject modelObject, PropertyInfo propertyInfo, object typeConvertorParam)
        {
            gameObject.AddComponent<Text>();
            return true;
        }


        public override bool SetGameObjectByModelObject(GameObject gameObject, SerializableObject modelObject, PropertyInfo propertyInfo, object typeConvertorParam)
        {
            var value = propertyInfo.GetValue(modelObject, null) as string;
            // The value is localized before display. SetModelObjectByGameObject copies the
            // displayed text, so after a round trip the model holds the localized form, not the
            // stored string.
            value = TranslationInterpreter.instance.LocalizeString(value);
            Text textComponent = gameObject.GetComponent<UnityEngine.UI.Text>();
            if (textComponent == null)
            {
                TextMeshProUGUI tmProText = gameObject.GetComponent<TMPro.TextMeshProUGUI>();
                if (tmProText == null)
                {
                    Debug.LogError("Property with type " + propertyInfo.PropertyType + " require component Text or TextMeshPro in gameObject.name=" + gameObject.name);
                    return false;
                }
                tmProText.text = value;
                return true;
            }
            textComponent.text = value;
            return true;
        }


        public override bool SetModelObjectByGameObject(GameObject gameObject, SerializableObject modelObject, PropertyInfo propertyInfo, object typeConvertorParam)
        {
            // Only the object's own components are checked; children are not searched, unlike
            // IntUITypeConverter.
            Text text = gameObject.GetComponent<UnityEngine.UI.Text>();
            if (text == null)
            {
                TextMeshProUGUI tmProText = gameObject.GetComponent<TMPro.TextMeshProUGUI>();
                if (tmProText == null)
                {
                    Debug.LogError("Property with type " + propertyInfo.PropertyType + " require component Text or TextMeshPro in gameObject.name=" + gameObject.name);
                    return false;
                }

                var tmpTextValue = tmProText.text;
                propertyInfo.SetValue(modelObject, tmpTextValue, null);
                return true;

            }

            var textStr = text.text;
            propertyInfo.SetValue(modelObject, textStr, null);
            return true;
        }

    }
 
    /// <summary>
    /// Binds a single Texture2D property to the object's own Image through a sprite.
    /// </summary>
    public class Texture2DUITypeConverter : CustomUITypeConverter
    {

        public override bool CreateComponent(GameObject gameObject, SerializableObject modelObject, PropertyInfo propertyInfo, object typeConvertorParam)
        {
            gameObject.AddComponent<Image>();
            return true;
        }


        public override bool SetGameObjectByModelObject(GameObject gameObject, SerializableObject modelObject, PropertyInfo propertyInfo, object typeConvertorParam)
        {
            // A null texture leaves the Image's current sprite in place and still reports success.
            var value = propertyInfo.GetValue(modelObject, null) as Texture2D;
            if (value == null)
                return true;
            UnityEngine.UI.Image image = gameObject.GetComponent<UnityEngine.UI.Image>();
            if (image == null)
            {
                Debug.LogError("Property with type " + propertyInfo.PropertyType + " require component Image in gameObject.name=" + gameObject.name);
                return false;
            }
            // Each call builds a new sprite that covers the whole texture, with its pivot at the
            // centre.
            Rect rect = new Rect(0, 0, value.width, value.height);
            image.sprite = Sprite.Create(value, rect, new Vector2(0.5f, 0.5f));
            image.sprite.name = value.name;
            return true;
        }

        public override bool SetModelObjectByGameObject(GameObject gameObject, SerializableObject modelObject, PropertyInfo propertyInfo, object typeConvertorParam)
        {
            Image image = gameObject.GetComponent<UnityEngine.UI.Image>();
            if (image == null)
            {
                Debug.LogError("Property with type " + propertyInfo.PropertyType + " require component Image in gameObject.name=" + gameObject.name);
                return false;
            }
            // If the Image's main texture is not a Texture2D, the property is set to null.
            var texture2D = image.mainTexture as Texture2D;
            propertyInfo.SetValue(modelObject, texture2D, null);
            return true;
        }

     }
}
