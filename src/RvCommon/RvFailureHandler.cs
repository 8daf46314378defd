/*
 * Suppresses warnings and decides rollback for Revit failures raised during a transaction, and
 * records which elements failed. PreprocessFailures reads WarningSwallowerFlag on each call: 0
 * passes everything through, 2 limits handling to the ids given by SetFailureIdList, and 3 keeps
 * errors from rolling back. Each handled warning is deleted. Each handled error's element ids are
 * collected, and the transaction is rolled back. When a RvLogOut is supplied, one line per failure
 * is traced, built from its prefix, the description and the failing element ids.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace RvCommon
{
    /// <summary>
    /// 上手にドキュメント登録できていない要素（既存要素など）を参照する際のエラー（警告）を無効にするためのクラス。
    /// </summary>
    public class RvFailureHandler : IFailuresPreprocessor
    {
        private List<FailureDefinitionId> m_FailuresIdList = new List<FailureDefinitionId>();

        /// <summary>
        /// Failure definition ids to handle while WarningSwallowerFlag is 2; failures not in the
        /// list are left to Revit untouched.
        /// </summary>
        public List<FailureDefinitionId> FailuresIdList { get; set; }

        /// <summary>
        /// Mode switch read by PreprocessFailures: 0 leaves failures alone, 1 handles every
        /// failure, 2 handles only listed ids, and 3 handles like 1 but never requests rollback.
        /// </summary>
        public int WarningSwallowerFlag { get; set; }

        /// <summary>
        /// Both lists are cleared at the start of each PreprocessFailures call, so after a
        /// transaction they hold only the elements from its last failure pass.
        /// </summary>
        public IList<ElementId> ErrorElementIds { get; set; }
        public IList<ElementId> WarningElementIds { get; set; }

        public RvLogOut LogOutClass { get; set; }  // ログ出力クラス
        public string LogOutPrefix { get; set; } // ログ出力文字列へ付加する文字列（呼び出し元クラスと関数名を指定）

        /// <summary>
        /// Starts in mode 1, so every warning is swallowed and any error rolls back until the
        /// caller changes the flag or sets a list.
        /// </summary>
        public RvFailureHandler(RvLogOut logOut = null, string logOutPrefix = null)
        {
            WarningSwallowerFlag = 1;
            ErrorElementIds = new List<ElementId>();
            WarningElementIds = new List<ElementId>();

            if (logOut != null)
            {
                this.LogOutClass = logOut; 
            }
            if (logOutPrefix != null)
            {
                this.LogOutPrefix = logOutPrefix;
            }
        }

        /// <summary>
        /// An empty list returns early and leaves the mode and any earlier list as they were; a
        /// non-empty list switches to filtered mode 2.
        /// </summary>
        public void SetFailureIdList(List<FailureDefinitionId> failuresIdList)
        {
            if (failuresIdList.Count <= 0)
            {
                return;
            }
            FailuresIdList = failuresIdList;
            WarningSwallowerFlag = 2;
        }

        public FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor)
        {
            // Mode 0 returns before reading any message, so the ElementId lists keep whatever the
            // previous call left in them.
            if (WarningSwallowerFlag == 0)
            {
                return FailureProcessingResult.Continue;
            }

            IList<FailureMessageAccessor> failList = failuresAccessor.GetFailureMessages(); // errors or failures on the current document
            List<FailureResolutionType> failureResolutionTypes = new List<FailureResolutionType>();
            string strErrorText = "";

            // Process Warnings and Errors
            ErrorElementIds.Clear();
            WarningElementIds.Clear();
            bool bErrFlg = false;
            foreach (FailureMessageAccessor failureMessageAccessor in failList)
            {
                FailureDefinitionId failureDefId =
                    failureMessageAccessor.GetFailureDefinitionId();
                // The list filter applies only in mode 2, and a null list still lets every failure
                // through.
                if (WarningSwallowerFlag != 2 || FailuresIdList == null || FailuresIdList.Contains(failureDefId))
                {
                    FailureSeverity failureSeverity = failureMessageAccessor.GetSeverity();
                    RvLogOut.logInfoLevel logLevel = RvLogOut.logInfoLevel.Info;
                    RvLogOut.logOutLevel outLevel = RvLogOut.logOutLevel.Debug;
                    // Errors are logged at Log output level and warnings at Debug level; any other
                    // severity is skipped entirely, so it is neither logged nor deleted.
                    if (failureSeverity == FailureSeverity.Error)
                    {
                        logLevel = RvLogOut.logInfoLevel.Error;
                        outLevel = RvLogOut.logOutLevel.Log;
                    }
                    else if (failureSeverity == FailureSeverity.Warning)
                    {
                        logLevel = RvLogOut.logInfoLevel.Warning;
                    }
                    else
                    {
                        continue;
                    }
                    // Example of the traced text: GetPreStr output, then the description, then "
                    // 要素ID:101,102" for two failing elements.
                    if (LogOutClass != null)
                    {
                        string prefix = (LogOutPrefix != null ? LogOutPrefix : "");
                        strErrorText = LogOutClass.GetPreStr(logLevel, prefix) + failureMessageAccessor.GetDescriptionText();
                    }
                    // Counts ids already appended, so the label goes before the first id and
                    // commas go between later ones.
                    int nCnt = 0;
                    foreach (ElementId eId in failureMessageAccessor.GetFailingElementIds())
                    {
                        // One error element anywhere in the loop is enough to request rollback at
                        // the end.
                        if (failureSeverity == FailureSeverity.Error)
                        {
                            bErrFlg = true;
                            ErrorElementIds.Add(eId);
                        }
                        else if (failureSeverity == FailureSeverity.Warning)
                        {
                            WarningElementIds.Add(eId);
                        }

                        if (LogOutClass != null)
                        {
                            if (nCnt == 0)
                            {
                                strErrorText += " 要素ID:";
                            }
                            else
                            {
                                strErrorText += ",";
                            }
                            strErrorText += eId;
                            nCnt++;
                        }
                    }
                    if (LogOutClass != null)
                    {
                        LogOutClass.Trace(outLevel, CtrlLogNum.None, strErrorText);
                    }

                    // Deleting the warning here keeps Revit from showing it to the user; errors
                    // are not resolved and are left for the rollback decision.
                    if (failureSeverity == FailureSeverity.Warning)
                    {
                        failuresAccessor.DeleteWarning(failureMessageAccessor);
                    }
                }

            }

            // Rollback is requested only when an error was handled and the mode is not 3;
            // otherwise Revit continues with the remaining failures.
            if (bErrFlg == true && WarningSwallowerFlag != 3)
            {
                return FailureProcessingResult.ProceedWithRollBack;
            }

            return FailureProcessingResult.Continue;
        }
    }
}
