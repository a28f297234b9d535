using System;
using System.ComponentModel;
using nsCommon;

namespace nsMetaAppServices
{
    public static partial class MetaAppOptimizer
    {
        #region Optimalizace SetPropertyValue
        /// <summary>
        /// Sets a property of a GUI element by reflection. A string value (as stored in the
        /// database, in invariant form, e.g. "10, 10" or "Fill") is converted to the type of the
        /// property; null or DBNull (no value) is set as the property's declared default where it is a
        /// value type (FileId: -1, no file), else as null.
        /// </summary>
        public static void SetPropertyValue(this Object guiElement, string propertyName, Object propertyValue, bool methodCalledInGuiThread)
        {
            try
            {
                if (!methodCalledInGuiThread) throw new Exception("Metóda SetPropertyValue musí byť volaná v GUI vlákne");
                PropertyDescriptor property = TypeDescriptor.GetProperties(guiElement)[propertyName];
                if (property == null) throw new Exception("Vlastnosť " + propertyName + " triedy " + guiElement.GetType().FullName + " nebola nájdená");
                if (propertyValue == null || propertyValue is DBNull)
                {
                    DefaultValueAttribute noValue = (DefaultValueAttribute)property.Attributes[typeof(DefaultValueAttribute)];
                    propertyValue = noValue != null && property.PropertyType.IsValueType ? noValue.Value : null;
                }
                if (propertyValue is string && !property.PropertyType.IsAssignableFrom(typeof(string)))
                    propertyValue = DynamicObject.ConvertToValueOfType((string)propertyValue, property.PropertyType);
                property.SetValue(guiElement, propertyValue);
            }
            catch (Exception e)
            {
                throw new Exception("Chyba pri nastavovaní vlastnosti " + propertyName + "\n\n" + e.Message);
            }
        }
        #endregion Optimalizace SetPropertyValue

        #region Optimalizace GetPropertyValue
        /// <summary>
        /// Reads a property of a GUI element by reflection.
        /// </summary>
        public static Object GetPropertyValue(this Object guiElement, string propertyName, bool methodCalledInGuiThread)
        {
            try
            {
                if (!methodCalledInGuiThread) throw new Exception("Metóda GetPropertyValue musí byť volaná v GUI vlákne");
                return DynamicObject.GetPropertyValue(guiElement, propertyName);
            }
            catch (Exception e)
            {
                throw new Exception("Chyba pri čítaní vlastnosti " + propertyName + "\n\n" + e.Message);
            }
        }
        #endregion Optimalizace GetPropertyValue
    }
}
