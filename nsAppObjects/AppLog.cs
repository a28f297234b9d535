/*
 * Keeps an in-memory list of timed operation records for the current database session.
 * StartOperation checks the connection and session, then compares the configured log level with
 * the threshold for the operation type. It either returns -2, or adds a new record, starts it and
 * returns its id. EndOperation takes that id back, ignores -2, and ends the record that Find
 * locates. Ids come from a counter owned by each AppLog instance.
 */
using System;
using System.Collections.Generic;

using nsEnums;

namespace nsAppObjects
{
    public class AppLog : List<AppLogRecord>
    {
        #region Attributes

        /// <summary>
        /// Next id to hand out. It starts at 1, so the first ids stay clear of the -1 and -2 values
        /// that EndOperation checks for.
        /// </summary>
        private int _operationId = 1;

        /// <summary>
        /// Minimum configured log level each operation type needs before it is recorded; an
        /// operation type missing from this map makes the lookup in StartOperation throw.
        /// </summary>
        private Dictionary<AppLogOperationType, int> _logLevelSettings = new Dictionary<AppLogOperationType, int>();

        #endregion Attributes

        public AppLog()
        {
            _logLevelSettings[AppLogOperationType.InsertOrChange] = 1;
            _logLevelSettings[AppLogOperationType.Insert] = 1;
            _logLevelSettings[AppLogOperationType.Change] = 1;
            // Save needs level 2 while every other listed type needs 1. With a configured level of
            // 1, a save gives 1 < 2 and StartOperation returns -2.
            _logLevelSettings[AppLogOperationType.Save] = 2;
            _logLevelSettings[AppLogOperationType.Delete] = 1;
            _logLevelSettings[AppLogOperationType.Refresh] = 1;
            _logLevelSettings[AppLogOperationType.ViewOpen] = 1;
            _logLevelSettings[AppLogOperationType.ViewClose] = 1;
            _logLevelSettings[AppLogOperationType.Other] = 1;
        }

        #region Properties

        /// <summary>
        /// Post-increment: each read returns the current value and then advances the counter, so
        /// the first record gets 1 and the next gets 2.
        /// </summary>
        private int UniqueOperationId { get { return _operationId++; } }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Any failure, including the connection and session checks, is rethrown as a new Exception
        /// whose message puts a prefix before the original message; the original exception type is
        /// not kept.
        /// </summary>
        public int StartOperation(int windowId, string windowName, int elementId, string elementName, AppLogOperationType operationType, AppLogOperationInfo operationInfo)
        {
            try
            {
                if (!nsDB.DB.IsConnected)
                {
                    throw (new Exception("Nie je možné zaznamenávať log operácií, pokiaľ aplikácia nie je pripojená na databázu"));
                }
                if (nsDB.DB.SessionId == 0)
                {
                    throw (new Exception("Nie je možné zaznamenávať log operácií, pokiaľ nie je vytvorená session"));
                }

                // Example: the default level 2 records every type, while a configured 0 skips them
                // all. The -2 result tells EndOperation to do nothing.
                if (AppData.AppSettings.LogLevel < _logLevelSettings[operationType])
                {
                    return -2;
                }
                
                AppLogRecord AppLogRecordInstance = new AppLogRecord(UniqueOperationId);
                AppLogRecordInstance.SessionId = nsDB.DB.SessionId;
                AppLogRecordInstance.ServerName = nsDB.DB.ServerName;
                AppLogRecordInstance.DbName = nsDB.DB.DbName;
                AppLogRecordInstance.AppVersion = AppSettings.CurrentAppVersion;
                AppLogRecordInstance.UserId = Access.CurrentUserId;
                AppLogRecordInstance.UserName = Access.CurrentUserName;
                AppLogRecordInstance.WindowId = windowId;
                AppLogRecordInstance.WindowName = windowName;
                AppLogRecordInstance.ElementId = elementId;
                AppLogRecordInstance.ElementName = elementName;
                AppLogRecordInstance.OperationType = operationType;
                AppLogRecordInstance.OperationInfo = operationInfo;
                // The record goes into the list before it is started, so EndOperation can later
                // reach it through Find by its id.
                Add(AppLogRecordInstance);
                AppLogRecordInstance.StartOperation();

                return AppLogRecordInstance.OperationId;
            }
            catch (Exception Exc)
            {
                throw (new Exception("Chyba pri spúšťaní logovania operácie\n\n" + Exc.Message));
            }
        }

        public void EndOperation(int operationId)
        {
            try
            {
                // -1 is rejected as a non-existent operation; -2 is the skip result from
                // StartOperation and is accepted silently.
                if (operationId == -1)
                {
                    throw (new Exception("Nie je možné ukončiť logovanie neexistujúcej operácie"));
                }
                else if (operationId == -2)
                {
                    return;
                }

                AppLogRecord AppLogRecordInstance = Find(operationId);

                if (AppLogRecordInstance == null)
                {
                    throw (new Exception("Záznam logu danej operácie nebol nájdený"));
                }
                else
                {
                    AppLogRecordInstance.EndOperation();
                }
            }
            catch (Exception Exc)
            {
                throw (new Exception("Chyba pri ukončovaní logovania operácie\n\n" + Exc.Message));
            }
        }
        
        /// <summary>
        /// Linear search by OperationId. List.Find yields null when nothing matches, and
        /// EndOperation turns that null into an error.
        /// </summary>
        public AppLogRecord Find(int operationId)
        {
            try
            {
                    return (base.Find(delegate(AppLogRecord logRecordInList) { return logRecordInList.OperationId == operationId; }));
            }
            catch (Exception Exc)
            {
                throw (new Exception("Chyba pri hľadaní zadanej operácie v zozname logu\n\n" + Exc.Message));
            } 
        }
        #endregion Methods
    }
}
