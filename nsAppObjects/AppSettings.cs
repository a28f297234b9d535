/*
 * Turns a table of name/value rows into a string dictionary of application settings and reads
 * typed values from it. The version settings throw when their key is missing and are converted
 * through ConvertValue.VersionToInt32. The timeout and log level fall back to 0 and 2.
 * CurrentAppVersion is static, so every instance shares it, and AppLog reads it.
 */
using System;
using System.Collections.Generic;
using System.Data;

using nsCommon;

namespace nsAppObjects
{
    public class AppSettings : Dictionary<string, string>
    {
        public AppSettings(DataTable appSettingsTable)
        {
            try
            {
                foreach (DataRow AppSettingRow in appSettingsTable.Rows)
                {
                    // Uses indexer assignment rather than Add, so a repeated property name
                    // overwrites the earlier value instead of throwing.
                    this[AppSettingRow["propertyname"].ToString()] = AppSettingRow["propertyvalue"].ToString();
                }
            }
            catch (Exception Exc)
            {
                throw (new Exception("Chyba pri inicializácii triedy AppSettings\n\n" + Exc.Message));
            }
        }

        public Int32 DBModelVersion
        {
            get
            {
                if (!HasDBModelVersion)
                {
                    throw new Exception("Nastavenie DBModelVersion nie je definované");
                }
                // Versions become Int32 values here, and IsDBModelVersionOrHigher compares them as
                // plain integers.
                return ConvertValue.VersionToInt32(this["DBModelVersion"]); 
            }
        }

        public Int32 MinAppVersion
        {
            get 
            {
                if (!HasMinAppVersion)
                {
                    throw new Exception("Nastavenie MinAppVersion nie je definované");
                }
                return ConvertValue.VersionToInt32(this["MinAppVersion"]); 
            }
        }

        public Int32 MaxAppVersion
        {
            get
            {
                if (!HasMaxAppVersion)
                {
                    throw new Exception("Nastavenie MaxAppVersion nie je definované");
                }
                return ConvertValue.VersionToInt32(this["MaxAppVersion"]);
            }
        }

        public Boolean HasDBModelVersion
        {
            get { return ContainsKey("DBModelVersion"); }
        }

        /// <summary>
        /// The &amp;&amp; short-circuits, so a missing DBModelVersion gives false instead of
        /// letting the DBModelVersion getter throw.
        /// </summary>
        public Boolean IsDBModelVersionOrHigher(string dbModelVersion)
        {
            return   HasDBModelVersion && (DBModelVersion >= ConvertValue.VersionToInt32(dbModelVersion));
        }

        public Boolean HasMinAppVersion
        {
            get { return ContainsKey("MinAppVersion"); }
        }

        public Boolean HasMaxAppVersion
        {
            get { return ContainsKey("MaxAppVersion"); }
        }

        public static string CurrentAppVersion { get; set; } 

        /// <summary>
        /// A missing key gives 0. A value that Convert.ToInt32 cannot parse throws, and the
        /// exception is rewrapped with a message prefix.
        /// </summary>
        public Int32 DefaultDBTimeOut
        {
            get
            {
                try
                {
                    if (!ContainsKey("DefaultDBTimeOut"))
                    {
                        return 0;
                    }
                    else
                    {
                        return Convert.ToInt32 (this["DefaultDBTimeOut"]);
                    }
                }
                catch (Exception Exc)
                {
                    throw (new Exception("Chyba pri zisťovaní predvolenej hodnoty TimeOut pre databázové operácie\n\n" + Exc.Message));
                }
            }
        }

        /// <summary>
        /// Without a LogLevel entry the level is 2, which meets every threshold in AppLog, so all
        /// operation types get recorded.
        /// </summary>
        public Int32 LogLevel
        {
            get
            {
                try
                {
                    if (!ContainsKey("LogLevel"))
                    {
                        return 2;
                    }
                    else
                    {
                        return Convert.ToInt32(this["LogLevel"]);
                    }
                }
                catch (Exception Exc)
                {
                    throw (new Exception("Chyba pri zisťovaní úrovne logovania sledovaných operácií aplikácie\n\n" + Exc.Message));
                }
            }
        }
    }
} 
