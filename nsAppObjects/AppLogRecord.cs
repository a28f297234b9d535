/*
 * Records one logged application operation: context fields filled from within the assembly, plus
 * start and end timestamps and a duration in milliseconds. StartOperation must run first and
 * creates a private Stopwatch. EndOperation then stops it, stores the end time and the clamped
 * duration, and drops the stopwatch. A record can be used only once, since a second start or end
 * is refused. Identity rests only on the identifier passed to the constructor, where -1 means
 * none.
 */
using System;
using System.Diagnostics;

using nsEnums;

namespace nsAppObjects
{
    [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public class AppLogRecord : IEquatable<AppLogRecord>
    {
        #region "Súkromné premenné"

        /// <summary>
        /// -1 marks a missing identifier; HasOperationId tests for it and OperationId throws on it.
        /// </summary>
        private int _operationId = -1;
        private Stopwatch _stopWatch;

        #endregion


        #region "Konštruktor"

        /// <summary>
        /// The three timing properties start as null, which is the state StartOperation requires.
        /// </summary>
        public AppLogRecord(int uniqueOperationId)
        {
            _operationId = uniqueOperationId;
            OperationStart = null;
            OperationEnd = null;
            OperationDuration = null;
        }

        #endregion


        #region "Objektové premenné"

        public bool HasOperationId
        {
            get
            {
                return (_operationId != -1);
            }
        }

        public int OperationId
        {
            get
            {
                // GetHashCode and Equals read this property, so a record built with -1 throws when
                // it is hashed or compared.
                if (HasOperationId == false)
                {
                    throw new Exception("Interný identifikátor logovanej operácie neexistuje");
                }

                return _operationId;
            }
        }

        /// <summary>
        /// Internal setters let code in this assembly fill in the context after construction;
        /// values left unset stay 0 or null.
        /// </summary>
        public int SessionId { get; internal set; }

        public string ServerName { get; internal set; }

        public string DbName { get; internal set; }

        public string AppVersion { get; internal set; }

        public int UserId { get; internal set; }

        public string UserName { get; internal set; }

        public int WindowId { get; internal set; }

        public string WindowName { get; internal set; }

        public int ElementId { get; internal set; }

        public string ElementName { get; internal set; }

        public AppLogOperationType OperationType { get; internal set; }

        public DateTime? OperationStart { get; private set; }

        public string OperationStartDate
        {
            get
            {
                if (OperationStart != null)
                {
                    // Gives an empty string instead of throwing while the operation has not
                    // started.
                    return OperationStart.Value.ToString("dd.MM.yyyy");
                }

                return String.Empty;
            }
        }

        public string OperationStartTime
        {
            get
            {
                if (OperationStart != null)
                {
                    // The escaped colons appear literally rather than as the culture's time
                    // separator, giving for example 14:07:09.123.
                    return OperationStart.Value.ToString("HH\\:mm\\:ss.fff");
                }

                return String.Empty;
            }
        }

        public DateTime? OperationEnd { get; private set; }

        public string OperationEndDate
        {
            get
            {
                if (OperationEnd != null)
                {
                    return OperationEnd.Value.ToString("dd.MM.yyyy");
                }

                return String.Empty;
            }
        }

        public string OperationEndTime
        {
            get
            {
                if (OperationEnd != null)
                {
                    // Same format as OperationStartTime, and empty until EndOperation has run.
                    return OperationEnd.Value.ToString("HH\\:mm\\:ss.fff");
                }

                return String.Empty;
            }
        }

        /// <summary>
        /// Taken from the stopwatch rather than from the two DateTime.Now values, so changes to the
        /// system clock do not affect it.
        /// </summary>
        public int? OperationDuration { get; private set; }

        public AppLogOperationInfo OperationInfo { get; internal set; }

        #endregion


        #region "Metódy"

        public void StartOperation()
        {
            try
            {
                // A set timestamp means the record was already used, so a record cannot be started
                // again even after it has ended.
                if (OperationStart != null)
                {
                    throw new Exception("Opätovné spustenie už spustenej operácie nie je povolené");
                }

                if (OperationEnd != null)
                {
                    throw new Exception("Opätovné spustenie už ukončenej operácie nie je povolené");
                }

                // čiastkový reset čítača
                _stopWatch = new Stopwatch();
                _stopWatch.Reset();

                // spustenie merania trvania čítača
                _stopWatch.Start();

                // zaznamenanie začiatku operácie
                OperationStart = DateTime.Now;

                // čiastkový reset in-objektových hodnôt
                OperationEnd = null;
                OperationDuration = null;
            }
            catch (Exception ex)
            {
                // Only the inner message text survives, appended after the outer description.
                throw new Exception("Chyba pri zaznamenávaní začiatku operácie" + "\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// Stops the stopwatch, stamps OperationEnd and stores ElapsedMilliseconds clamped to
        /// Int32.MaxValue, so anything above 2,147,483,647 ms (about 24.8 days) is recorded as that
        /// maximum.
        /// </summary>
        public void EndOperation()
        {
            try
            {
                // StartOperation must have run first, because only it creates _stopWatch; this
                // check catches only a repeated end.
                if (OperationEnd != null)
                {
                    throw new Exception("Ukončenie už ukončenej operácie nie je povolené");
                }

                // zastavenie merania trvania čítača
                _stopWatch.Stop();

                // zaznamenanie konca operácie
                OperationEnd = DateTime.Now;

                // zaznamenanie doby trvania operácie (vyjadrené v milisekundách)
                OperationDuration = ((_stopWatch.ElapsedMilliseconds > Int32.MaxValue) ? Int32.MaxValue : (int)_stopWatch.ElapsedMilliseconds);

                // zruš interne použitý čítač
                _stopWatch = null;
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri zaznamenávaní ukončenia operácie" + "\n\n" + ex.Message);
            }
        }

        #endregion


        #region "Operators"

        public override int GetHashCode()
        {
            // Hashes only OperationId, which keeps it consistent with Equals.
            return this.OperationId.GetHashCode();
        }

        public override bool Equals(Object obj)
        {
            if (obj == null || !(obj is AppLogRecord))
            {
                return false;
            }

            return Equals((AppLogRecord)obj);
        }

        public bool Equals(AppLogRecord logRecord)
        {
            // Records with equal identifiers are equal whatever their timing or context values.
            if ((Object)logRecord == null)
            {
                return false;
            }

            // porovnanie sa vykonáva iba na základe "interného identifikátora operácie"
            return (OperationId == logRecord.OperationId);
        }

        public static bool operator ==(AppLogRecord a, AppLogRecord b)
        {
            // Returns true for the same instance or for both operands null; the null test after it
            // keeps a.Equals from being called on null.
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            if ((Object)a == null || (Object)b == null)
            {
                return false;
            }

            return a.Equals(b);
        }

        public static bool operator !=(AppLogRecord a, AppLogRecord b)
        {
            return !(a == b);
        }

        #endregion
    }
}
