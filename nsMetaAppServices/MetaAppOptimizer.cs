using System;
using System.Windows.Forms;
using nsCommon;
using nsComponents;
using nsEnums;
using nsMetaComponents;
using nsInterfaces;
using nsCommon.MDI;

namespace nsMetaAppServices
{
    public static partial class MetaAppOptimizer
    {
        /// <summary>
        /// Cache for CreatorEnabled: it is null until the first successful read, then holds the
        /// value read from MainGUI.dll for the rest of the process.
        /// </summary>
        private static bool? _creatorEnabled = null;
        private static bool CreatorEnabled
        {
            get
            {
                // The lookup runs only while the cache is null, so if it throws nothing is stored
                // and the next read tries again. ThisApplication.ApplicationPath is concatenated
                // directly with the file name, so it must already end with a path separator.
                if (_creatorEnabled == null) _creatorEnabled = DynamicObject.GetStaticPropertyValue<bool>(ThisApplication.ApplicationPath + @"MainGUI.dll", "nsMainGUI.FormMain", "CreatorEnabled");
                return _creatorEnabled.Value;
            }
        }

        #region Optimalizace CreateObject
        /// <summary>
        /// Returns a new instance of the type named by classType.Encoded, cast to TObject. The
        /// match is an exact, case-sensitive string comparison, so a code that differs only in
        /// casing or path spelling falls to the default branch. CreateAllHandles is called on any
        /// Control before it is returned.
        /// </summary>
        public static TObject CreateObject<TObject>(this ObjectType classType, bool methodCalledInGuiThread) where TObject : class
        {
            try
            {
                // The flag is the caller's own statement, and the thread itself is not checked
                // here. Passing false always ends in the wrapped exception from the catch block.
                if (!methodCalledInGuiThread) throw new Exception("Metóda CreateControl musí byť volaná v GUI vlákne");
                TObject objektPrototypu;
                switch (classType.Encoded)
                {
                    // optimalizované objekty
                    case @"$app\Components.dll@nsComponents.AdvancedGridTextColumn":
                        // The as cast yields null rather than throwing when the built object is
                        // not a TObject, and the null check after the switch turns that into an
                        // error.
                        objektPrototypu = new AdvancedGridTextColumn() as TObject;
                        break;
                    case @"$app\Components.dll@nsComponents.AdvancedGridNumberColumn":
                        objektPrototypu = new AdvancedGridNumberColumn() as TObject;
                        break;
                    case @"$app\Components.dll@nsComponents.AdvancedGridCurrencyColumn":
                        objektPrototypu = new AdvancedGridCurrencyColumn() as TObject;
                        break;
                    case @"$app\MetaComponents.dll@nsMetaComponents.MetaTextBoxWithLabel":
                        objektPrototypu = new MetaTextBoxWithLabel() as TObject;
                        break;
                    case @"$app\Components.dll@nsComponents.AdvancedGridCheckColumn":
                        objektPrototypu = new AdvancedGridCheckColumn() as TObject;
                        break;
                    case @"$app\MetaComponents.dll@nsMetaComponents.MetaAdvancedGroupBox":
                        objektPrototypu = new MetaAdvancedGroupBox() as TObject;
                        break;
                    case @"$app\MetaComponents.dll@nsMetaComponents.MetaLabel":
                        objektPrototypu = new MetaLabel() as TObject;
                        break;
                    case @"$app\MetaComponents.dll@nsMetaComponents.MetaAdvancedGridWithLabel":
                        objektPrototypu = new MetaAdvancedGridWithLabel() as TObject;
                        break;
                    case @"$app\MetaComponents.dll@nsMetaComponents.MetaCurrencyBoxWithLabel":
                        objektPrototypu = new MetaCurrencyBoxWithLabel() as TObject;
                        break;
                    case @"$app\MetaComponents.dll@nsMetaComponents.MetaComboBoxWithLabel":
                        objektPrototypu = new MetaComboBoxWithLabel() as TObject;
                        break;
                    case @"$app\MetaComponents.dll@nsMetaComponents.MetaNumberBoxWithLabel":
                        objektPrototypu = new MetaNumberBoxWithLabel() as TObject;
                        break;
                    case @"$app\MetaComponents.dll@nsMetaComponents.MetaAdvancedGrid":
                        objektPrototypu = new MetaAdvancedGrid() as TObject;
                        break;
                    case @"$app\MetaComponents.dll@nsMetaComponents.MetaCheckBox":
                        objektPrototypu = new MetaCheckBox() as TObject;
                        break;
                    case @"$app\MetaComponents.dll@nsMetaComponents.MetaPictureFileBox":
                        objektPrototypu = new MetaPictureFileBox() as TObject;
                        break;
                    case @"$app\MetaComponents.dll@nsMetaComponents.MetaTabControl":
                        objektPrototypu = new MetaTabControl() as TObject;
                        break;
                    case @"$app\MetaComponents.dll@nsMetaComponents.MetaAdvancedComboBoxWithLabel":
                        objektPrototypu = new MetaAdvancedComboBoxWithLabel() as TObject;
                        break;
                    case @"$app\Components.dll@nsComponents.AdvancedGridDateTimeColumn":
                        objektPrototypu = new AdvancedGridDateTimeColumn() as TObject;
                        break;
                    case @"$app\MetaComponents.dll@nsMetaComponents.MetaEnumeratorWithLabel":
                        objektPrototypu = new MetaEnumeratorWithLabel() as TObject;
                        break;
                    case @"$app\MetaComponents.dll@nsMetaComponents.MetaTextBox":
                        objektPrototypu = new MetaTextBox() as TObject;
                        break;
                    case @"$app\Components.dll@nsComponents.AdvancedGridDateColumn":
                        objektPrototypu = new AdvancedGridDateColumn() as TObject;
                        break;
                    case @"$app\MetaComponents.dll@nsMetaComponents.MetaMultilineBox":
                        objektPrototypu = new MetaMultilineBox() as TObject;
                        break;
                    case @"$app\MetaComponents.dll@nsMetaComponents.MetaTabButton":
                        objektPrototypu = new MetaTabButton() as TObject;
                        break;
                    case @"$app\MetaComponents.dll@nsMetaComponents.MetaEnumerator":
                        objektPrototypu = new MetaEnumerator() as TObject;
                        break;
                    case @"$app\MetaComponents.dll@nsMetaComponents.MetaDateTimePickerWithLabel":
                        objektPrototypu = new MetaDateTimePickerWithLabel() as TObject;
                        break;
                    case @"$app\Components.dll@nsComponents.PasswordBox":
                        objektPrototypu = new PasswordBox() as TObject;
                        break;
                    case @"$app\MetaComponents.dll@nsMetaComponents.MetaMultilineBoxRTF":
                        objektPrototypu = new MetaMultilineBoxRTF() as TObject;
                        break;
                    case @"$app\MetaComponents.dll@nsMetaComponents.MetaNumericUpDownWithLabel":
                        objektPrototypu = new MetaNumericUpDownWithLabel() as TObject;
                        break;
                    case @"$app\MetaComponents.dll@nsMetaComponents.MetaButton":
                        objektPrototypu = new MetaButton() as TObject;
                        break;
                    case @"$app\MetaComponents.dll@nsMetaComponents.MetaDateTimePicker":
                        objektPrototypu = new MetaDateTimePicker() as TObject;
                        break;
                    case @"$app\MetaComponents.dll@nsMetaComponents.MetaGroupBox":
                        objektPrototypu = new MetaGroupBox() as TObject;
                        break;
                    case @"$app\Components.dll@nsComponents.AdvancedGridMultilineTextColumn":
                        objektPrototypu = new AdvancedGridMultilineTextColumn() as TObject;
                        break;
                    case @"$app\MetaComponents.dll@nsMetaComponents.MetaFileBox":
                        objektPrototypu = new MetaFileBox() as TObject;
                        break;
                    case @"$app\Components.dll@nsComponents.AdvancedTabControl":
                        objektPrototypu = new AdvancedTabControl() as TObject;
                        break;
                    case @"$app\MetaComponents.dll@nsMetaComponents.MetaSplitContainer":
                        objektPrototypu = new MetaSplitContainer() as TObject;
                        break;
                    case @"$app\MetaComponents.dll@nsMetaComponents.MetaPercentageBoxWithLabel":
                        objektPrototypu = new MetaPercentageBoxWithLabel() as TObject;
                        break;
                    case @"$app\MetaComponents.dll@nsMetaComponents.MetaNumberBoxWithSymbolWithLabel":
                        objektPrototypu = new MetaNumberBoxWithSymbolWithLabel() as TObject;
                        break;
                    case @"$app\Components.dll@nsComponents.AdvancedGridPercentageColumn":
                        objektPrototypu = new AdvancedGridPercentageColumn() as TObject;
                        break;
                    default:
                        // Types without a case are still built through DynamicObject, so a missing
                        // case does not stop creation. The message box appears only when
                        // CreatorEnabled reads true.
                        objektPrototypu = DynamicObject.Create<TObject>(classType);
                        if (CreatorEnabled)
                            MDI.ShowMessageBox(classType.Encoded + " nie je zaradený do spracovania cez MetaAppOptimizer.\n\nTento typ GUI elementu je potrebné pridať do optimalizovaného spracovania.", "Neoptimalizovaný GUI element", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        break;
                }
                // Catches a null from any of the as casts above as well as a null returned by the
                // fallback.
                if (objektPrototypu == null) throw new Exception("Objekt sa nepodarilo vytvoriť.");
                // The detour through Object is needed because C# does not allow a direct cast from
                // the type parameter TObject to the class Control.
                if (objektPrototypu is Control) ((Control)(Object)objektPrototypu).CreateAllHandles();
                return objektPrototypu;
            }
            catch (Exception ex)
            {
                // Only the original message is kept, plus its stack trace when
                // ThisApplication.DebugMode is set. The original exception is not attached as an
                // inner exception.
                throw new Exception("Chyba pri vytváraní GUI elementu typu " + classType.Encoded + "\n\n" + ex.Message + (ThisApplication.DebugMode ? "\n\n" + ex.StackTrace : string.Empty));
            }
        }
        #endregion Optimalizace CreateObject

        #region Optimalizace GetPropertyValue
        /// <summary>
        /// Typed wrapper over the non-generic GetPropertyValue overload. For value types the cast
        /// is an unboxing, so T must match the stored type exactly: a boxed int read as long throws
        /// InvalidCastException, and a null result read as a value type throws
        /// NullReferenceException.
        /// </summary>
        public static T GetPropertyValue<T>(this Object guiElement, string propertyName, bool methodCalledInGuiThread)
        {
            return (T)guiElement.GetPropertyValue(propertyName, methodCalledInGuiThread);
        }
        #endregion Optimalizace GetPropertyValue

        #region Optimalizace SetMetaPropertyValue
        /// <summary>
        /// Assigns a meta-property from its text form. Names are matched exactly and
        /// case-sensitively. ElementId, ZIndex and MasterKeyFk go through ToInt and State through
        /// ToEnum, so text those conversions reject surfaces as the wrapped exception.
        /// </summary>
        public static void SetMetaPropertyValue(this IMetaComponent guiElement, string propertyName, string propertyValue, bool methodCalledInGuiThread)
        {
            try
            {
                // Same caller-asserted guard as in CreateObject.
                if (!methodCalledInGuiThread) throw new Exception("Metóda SetMetaPropertyValue musí byť volaná v GUI vlákne");
                switch (propertyName)
                {
                    // optimalizované meta-vlastnosti
                    case "State":
                        guiElement.State = propertyValue.ToEnum<MetaComponentState>();
                        break;
                    case "ElementData":
                        guiElement.ElementData = propertyValue;
                        break;
                    case "DataProperty":
                        guiElement.DataProperty = propertyValue;
                        break;
                    case "DisplayData":
                        guiElement.DisplayData = propertyValue;
                        break;
                    case "DataDefault":
                        guiElement.DataDefault = propertyValue;
                        break;
                    case "RefTabDale":
                        guiElement.RefTabDale = propertyValue;
                        break;
                    case "ElementId":
                        guiElement.ElementId = propertyValue.ToInt();
                        break;
                    case "ParentWnd":
                        // ParentWnd always throws, since per its message it cannot be set from a
                        // text string.
                        throw new Exception("IMetaComponent.ParentWnd nie je možné nastaviť na základe textového reťazca");
                    case "MasterKeyFk":
                        // Elements that do not implement IMetaCreatorForm skip MasterKeyFk
                        // silently instead of throwing.
                        if (guiElement is IMetaCreatorForm)
                            ((IMetaCreatorForm)guiElement).MasterKeyFk = propertyValue.ToInt();
                        break;
                    case "Alias":
                        guiElement.Alias = propertyValue;
                        break;
                    case "ZIndex":
                        guiElement.ZIndex = propertyValue.ToInt();
                        break;
                        
                    // These three names are accepted and ignored, so callers can pass them without
                    // an error. Any other unlisted name reaches the default branch and throws.
                    case "AnalyzedMetaElement":
                    case "ElementType":
                    case "HasData":
                        break;

                    default:
                        throw new Exception("Neexistujúca alebo neoptimalizovaná meta-vlastnosť IMetaComponent." + propertyName);
                }
            }
            catch (Exception e)
            {
                // Wraps the error with the property name, so it reads as the name followed by the
                // inner message. Unlike CreateObject, no stack trace is kept here.
                throw new Exception("Chyba pri nastavovaní meta-vlastnosti " + propertyName + "\n\n" + e.Message);
            }
        }
        #endregion Optimalizace SetMetaPropertyValue
    }
}
