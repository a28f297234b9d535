using System.ComponentModel;

namespace nsMetaComponents
{
    /// <summary>
    /// Edits the id of the window a component refers to (RefWindowId) as a number.
    /// </summary>
    public class RefWindowIdConverter : Int32Converter
    {
    }

    /// <summary>
    /// Edits a check box's default value (DataDefault, a string) as "True" or "False".
    /// </summary>
    public class DataDefaultBoolConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(new[] { "True", "False" });
        }
    }
}
