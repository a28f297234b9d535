/*
 * Converts a grid's row style conditions to and from a single text string, and gives a data table
 * a default sort. GetRowStyleConditions writes the conditions joined by '|', each one a '¦'-joined
 * list of Name~Value pairs. SetRowStyleConditions parses that same format back, so the two methods
 * must change together. Both take the set of appearance properties that may appear from the
 * private property lists. Every failure is rethrown as a plain Exception whose message adds a
 * prefix to the original message only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraEditors;
using nsCommon;

namespace nsComponents
{
    public static class AdvancedGridServices
    {
        /// <summary>
        /// Serializes each condition in order: its expression, then each listed appearance property
        /// whose value differs from the default, then HighPriority when it differs from its
        /// default. A color equal to Color.Empty, or a font equal to fontGrid, counts as unset, so
        /// fontGrid must not be null when a Font value is present. A condition with no expression
        /// and only default values is left out. Example: expression "[Qty] &gt; 5" with only
        /// BackColor set gives "Expression~[Qty] &gt; 5¦BackColor~" followed by the color text from
        /// DynamicObject.ConvertToString.
        /// </summary>
        public static string GetRowStyleConditions(StyleFormatConditionCollection sfcCollection, Font fontGrid)
        {
            try
            {
                List<string> possibleAppearanceProperties = PossibleRowStyleConditionAppearanceProperties;
                string condition = String.Empty;
                string rowStyleCondition = String.Empty;
                object appearanceValue;
                object appearanceDefaultValue;
                
                foreach (StyleFormatCondition sfc in sfcCollection)
                {
                    // The condition text starts over for each entry and begins with the
                    // expression, so Expression is the first pair whenever it is present.
                    condition = String.IsNullOrEmpty(sfc.Expression) ? String.Empty : "Expression~" + sfc.Expression;

                    foreach (String appearanceProperty in possibleAppearanceProperties)
                    {
                        appearanceValue = DynamicObject.GetPropertyValue(sfc.Appearance, appearanceProperty);
                        appearanceDefaultValue = DynamicObject.GetPropertyDefaultValue(sfc.Appearance, appearanceProperty);

                        // An empty color is treated as no value, so it is compared with the
                        // default as null.
                        if (appearanceValue is Color)
                        {
                            if (((Color)appearanceValue).IsEmpty) appearanceValue = null;
                        }

                        if (appearanceValue is Font)
                        {
                            if (fontGrid.Equals(appearanceValue)) appearanceValue = null;
                        }

                        // A property is written when exactly one of value and default is null, or
                        // when both exist and their text forms differ. Because text forms are
                        // compared, two equal values held in different instances count as
                        // unchanged.
                        if (appearanceValue == null && appearanceDefaultValue != null ||
                            appearanceValue != null && appearanceDefaultValue == null ||
                            appearanceValue != null && appearanceDefaultValue != null &&
                            DynamicObject.ConvertToString(appearanceValue) != DynamicObject.ConvertToString(appearanceDefaultValue))
                        {
                            /* Vlastnost vzhľadu s danou predvolenou hodnotou sa nenachádza v zozname.
                             * uložená/existujúca a predvolená hodnota vlastnosti vzhľadu nemusí byť null. 
                             * V prípade rôznych hodnôt uložená/existujúca a predvolená hodnota vlastnosti vzhľadu sa vlastnosť zaradí do zoznamu.
                             * V tomto príklade -> BackColor~Color [LightGreen]|Font~Microsoft Sans Serif, 8.25pt|ForeColor~Color [Red]
                             */
                            condition = condition + (String.IsNullOrEmpty(condition) ? String.Empty : "¦") + appearanceProperty + "~" + DynamicObject.ConvertToString(appearanceValue);
                        }
                    }

                    // HighPriority is checked only for conditions that already have content, so a
                    // condition that differs only in priority is not saved.
                    if (!String.IsNullOrEmpty(condition))
                    {
                        if (DynamicObject.GetPropertyDefaultValue<bool>(sfc.Appearance.Options, "HighPriority") != sfc.Appearance.Options.HighPriority)
                        {
                            condition = condition + "¦HighPriority~" + sfc.Appearance.Options.HighPriority.ToString();
                        }
                    }

                    // Conditions are joined with '|' and nothing is escaped. A value holding '|',
                    // '¦' or '~' would therefore not split back into the same pairs when parsed.
                    if (!String.IsNullOrEmpty(condition))
                        rowStyleCondition = rowStyleCondition + (String.IsNullOrEmpty(rowStyleCondition) ? String.Empty : "|") + condition; // rowStyle conditions separator
                }

                return rowStyleCondition;
            }
            catch (Exception e)
            {
                throw new Exception("Chyba pri zisťovaní podmieneného formátovania gridu" +
                    "\n\n" + e.Message);
            }
        }

        /// <summary>
        /// Replaces the collection's contents with conditions parsed from the format
        /// GetRowStyleConditions writes. The collection is cleared before parsing, so an empty or
        /// blank string leaves it empty, and a null string throws on Trim after the clear. Each
        /// condition is added as soon as it is parsed, so conditions before a bad one stay in the
        /// collection when an exception is thrown.
        /// </summary>
        public static void SetRowStyleConditions(StyleFormatConditionCollection sfcCollection, string rowStyleConditionsValue)
        {
            try
            {
                StyleFormatCondition sfc;

                List<string> possibleAppearanceProperties = PossibleRowStyleConditionAppearanceProperties;
                Dictionary<string, string> appearanceProperties = RowStyleConditionAppearancePropertiesOptions;

                nsCommon.MDI.Threads.MDIx.MainGuiThreadSafeExecution((MethodInvoker)delegate { sfcCollection.Clear(); }); // Vymazem všechky kolekce podmíněného formátování

                if (String.IsNullOrEmpty(rowStyleConditionsValue.Trim())) return;

                foreach (string styleCondition in rowStyleConditionsValue.Split('|')) // rowStyle conditions separator
                {
                    // Each parsed condition applies to the whole row and is evaluated as an
                    // expression.
                    sfc = new StyleFormatCondition();
                    sfc.ApplyToRow = true;
                    sfc.Condition = FormatConditionEnum.Expression;

                    foreach (string appearanceOption in styleCondition.Split('¦'))
                    {
                        // Every pair must split into exactly two parts, so a missing or extra '~'
                        // throws.
                        string[] split = appearanceOption.Split('~');

                        if (split.Length != 2) throw new Exception("Nenájdená dvojica vlastnosť - hodnota");

                        split[0] = split[0].Trim();
                        split[1] = split[1].Trim();

                        if (split[0] == "Expression")
                        {
                            sfc.Expression = split[1];
                        }
                        else if (possibleAppearanceProperties.Contains(split[0]))
                        {
                            // Setting a property also sets its mapped Use option to true. Both
                            // BackColor entries map to UseBackColor, and GradientMode has no
                            // entry, so only its value is set.
                            DynamicObject.SetPropertyValueFromString(sfc.Appearance, split[0], split[1]);

                            if (appearanceProperties.ContainsKey(split[0]))
                            {
                                DynamicObject.SetPropertyValue(sfc.Appearance.Options, appearanceProperties[split[0]], true);
                            }
                        }
                        else if (split[0] == "HighPriority")
                        {
                            // Only the exact text "True", as written by bool.ToString(), turns
                            // HighPriority on; any other value turns it off.
                            sfc.Appearance.Options.HighPriority = split[1] == "True";
                        }
                        else
                        {
                            throw new Exception("Neznáma vlastnosť formátu: " + split[0]);
                        }
                    }

                    // IsValid is checked before the condition is added, and the error message
                    // quotes the condition text.
                    if (!sfc.IsValid) throw new Exception("Podmienený formát nie je platný." + "\n" + "Formát: " + styleCondition);

                    // Adding goes through the same MainGuiThreadSafeExecution helper as the clear
                    // above, while parsing does not.
                    nsCommon.MDI.Threads.MDIx.MainGuiThreadSafeExecution((MethodInvoker)delegate { sfcCollection.Add(sfc); });
                }
            }
            catch (Exception e)
            {
                throw new Exception("Chyba pri nastavovaní podmieneného formátovania gridu" + 
                    "\n\n" + e.Message);
            }
        }

        /// <summary>
        /// Returns a new list on each access. It names the appearance properties both methods read
        /// and write, and its order sets the order of the pairs in the saved text.
        /// </summary>
        private static List<string> PossibleRowStyleConditionAppearanceProperties
        {
            get
            {
                return new List<string>() { "BackColor", "BackColor2", "BorderColor", "Font", "ForeColor", "GradientMode" };
            }
        }

        /// <summary>
        /// Maps appearance properties to the option flag that is set when the property is loaded. A
        /// new dictionary is built on each access.
        /// </summary>
        private static Dictionary<string, string> RowStyleConditionAppearancePropertiesOptions
        {
            get
            {
                return new Dictionary<string, string>() { 
                    { "BackColor", "UseBackColor" }, 
                    { "BackColor2", "UseBackColor" }, 
                    { "BorderColor", "UseBorderColor" }, 
                    { "Font", "UseFont" }, 
                    { "ForeColor", "UseForeColor" } };
            }
        }

        /// <summary>
        /// Gives the new source's table a sort when it has none: the old table's sort if an old
        /// source exists and its table is sorted, otherwise the first column. For example, an old
        /// sort of "Name DESC" is copied as is, and with no old source a table whose first column
        /// is Id gets "Id". The new source must hold a DataTable, and oldDataSourceTable must be
        /// set whenever oldDataSource is, or the access throws. A table with no columns also
        /// throws.
        /// </summary>
        public static void SetDataSourceSorting(BindingSource newDataSource, BindingSource oldDataSource, DataTable oldDataSourceTable)
        {
            try
            {
                if (newDataSource != null && newDataSource.DataSource != null &&
                    String.IsNullOrEmpty((newDataSource.DataSource as DataTable).DefaultView.Sort))
                {
                    if (oldDataSource == null || String.IsNullOrEmpty(oldDataSourceTable.DefaultView.Sort))
                    {
                        (newDataSource.DataSource as DataTable).DefaultView.Sort = (newDataSource.DataSource as DataTable).Columns[0].ColumnName;
                    }
                    else
                    {
                        (newDataSource.DataSource as DataTable).DefaultView.Sort = oldDataSourceTable.DefaultView.Sort;
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception("Chyba pri nastavovaní zoraďovania dátového zdroja" + 
                    "\n\n" + e.Message);
            }
        }
    }
}
