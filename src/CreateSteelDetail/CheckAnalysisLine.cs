/*
 * Checks whether each structural member's analysis line touches other analysis lines at its ends,
 * and colors the members in the active view: red when neither end connects, orange when only one
 * does. A dialog chooses between checking and clearing colors, and it also sets the tolerance and
 * which cases to report. In check mode the analysis manager builds one record per line, a
 * dictionary indexes those records by element, and per-type rules decide which end connections
 * count. A single transaction then recolors every target member, and a summary with counts and
 * elapsed time follows.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB.Structure;

using RvCommon;
using RvGeom;
using RvSteel;

namespace CreateSteelDetail
{
    /// <summary>
    /// 解析線チェック
    /// </summary>
    [Autodesk.Revit.Attributes.TransactionAttribute(TransactionMode.Manual)]
    class CheckAnalysisLine : SteelCommandBase
    {
        /// <summary>
        /// コマンド処理
        /// </summary>
        /// <param name="cmdData">コマンドデータ</param>
        /// <param name="msg">メッセージ</param>
        /// <param name="elems">要素タイプ設定</param>
        /// <returns>コマンド処理結果</returns>
        public override Result ExecuteMain(ExternalCommandData cmdData, ref string msg, Autodesk.Revit.DB.ElementSet elems)
        {

            // 色変更できないビューの場合は処理を中止する
            if (RvCommon.RvCommonFuncs.CheckViewForChangeColor(DbDoc.ActiveView) != 0)
            {
                // A nonzero result from the view check means colors cannot be overridden in this
                // view, so the command stops before any dialog or model change.
                RvMessageBox.Error(Properties.Resources.COM_CHANGE_COLOR_WARNING);
                return Result.Cancelled;
            }

            // 解析リンクが存在している場合は警告を表示する
            IEnumerable<AnalyticalLink> aliSet;

            // The out set of links is not used afterwards. Only the existence test drives the
            // notice, and the check still goes on.
            if (SteelAnalysisManager.IsExistAnalyticalLink(DbDoc, out aliSet))
            {
                RvMessageBox.Info("解析リンクが存在しています。\r\n離れた解析モデル同士を解析リンクで繋いでいる箇所は\r\nチェック対象となります。");
            }

            // 解析オプションを確認し、登録されていない鉄骨造のファミリが存在する場合は解析オプションに追加する
            AddAnalysisOptionRCSteelDefine();

            //初期設定値を取得
            bool ischeckboth = true;
            bool isconnectionfromgirdertobeam = true;
            double defwidth = RvGeomFuncs.AlwAnalysis;

            // The call with mode 0 fills the three ref variables that seed the dialog; a later
            // call with mode 1 passes them on after the dialog.
            SystemCommon.ParamToolConnectChkIO(0, AssemblyPath, ref defwidth, ref ischeckboth, ref isconnectionfromgirdertobeam);

            int ExeMode = 0;
            var appDlg = new CheckAnalysisLineDlg(defwidth, ischeckboth, isconnectionfromgirdertobeam);
            appDlg.ShowDialog();

            CheckAnalysisLineDlg.ResultStatusValue result = appDlg.ResultStatus;

            // Check sets ExeMode 1. Color-off sets 0, which skips the analysis and leaves every
            // member uncolored. Cancel or any other status returns before the mode 1 settings
            // call.
            switch (result)
            {
                case CheckAnalysisLineDlg.ResultStatusValue.Result_CHK:
                    ExeMode = 1;
                    break;
                case CheckAnalysisLineDlg.ResultStatusValue.Result_COLOROFF:
                    ExeMode = 0;
                    break;
                case CheckAnalysisLineDlg.ResultStatusValue.Result_CANCEL:
                    return Result.Cancelled;
                default:
                    return Result.Cancelled;

            }

            // The dialog values are copied back and handed to the mode 1 call before any work
            // starts, so a color-off run also passes them along.
            defwidth = appDlg.AlwPoint;
            ischeckboth = appDlg.IsCheckBoth;
            isconnectionfromgirdertobeam = appDlg.IsCheccSide;
            SystemCommon.ParamToolConnectChkIO(1, AssemblyPath, ref defwidth, ref ischeckboth, ref isconnectionfromgirdertobeam);


            //ここから処理開始
            // Stop watch stats
            System.Diagnostics.Stopwatch stopWatch = new System.Diagnostics.Stopwatch();
            stopWatch.Start();

            Dictionary<ElementId, int> DicNoAnalysisEnd = new Dictionary<ElementId, int>();

            bool[] buzaiflg = null;
            double[] paramD = null;
            bool IsAutoConnectFromTopToBottom = false;
            // Of the values filled here, only paramD is used afterwards, for the cutoff ratio, and
            // only in check mode.
            SystemCommon.ParamToolAutoConnectIO(0, AssemblyPath, ref buzaiflg, ref paramD, ref IsAutoConnectFromTopToBottom, DbDoc);
            List<FamilyInstance> elementIds = GetExportTargetFamily(true, true, true, true, 0);

            bool isRCS = IsRcsFlag();
            isRCS = true;
            // elementIds is passed by ref, so this call can change the target list. elementCount
            // is taken afterwards and reflects the list used for coloring and messages.
            GetAnalysisOptionRCElementIds(ref elementIds, true, true, false);
            int elementCount = elementIds.Count;
            int analysisCount = 0;

            if (ExeMode == 1)
            {
                // The manager and everything built from it exist only in check mode. In color-off
                // mode analysisCount stays 0 and DicNoAnalysisEnd stays empty.
                SteelAnalysisManager manager = new SteelAnalysisManager(DbDoc, SteelAnalysisManager.ProsessType.ANALYSIS, DbApp);
                manager.IsConnectionFromGirderToBeam = true;

                // paramD must have been filled by the settings call and hold at least nine values
                // for this index to succeed.
                double cutoffratio = paramD[8];//解析接続のカットオフ比率
                manager.InitAnalysisLineList(elementIds, defwidth, cutoffratio, isRCS, true);
                analysisCount = manager.AnalysisLineList.Count;

                //解析線リストから辞書に変換
                Dictionary<ElementId, SteelAnalysisManager.AnalysisLineInfo> dictionaryAnalysis = new Dictionary<ElementId, SteelAnalysisManager.AnalysisLineInfo>();

                // Add throws on a repeated ElemId, so the manager list must hold at most one
                // record per element. The dictionary lets each end look up the record of the
                // member it connects to.
                foreach (SteelAnalysisManager.AnalysisLineInfo info in manager.AnalysisLineList)
                {
                    ElementId elemIndex = info.ElemId;
                    dictionaryAnalysis.Add(elemIndex, info);
                }

                foreach (SteelAnalysisManager.AnalysisLineInfo analysisInfo in manager.AnalysisLineList)
                {
                    // IsNotExists counts the ends whose connection passes the rules below; it
                    // finishes at 0, 1 or 2.
                    int IsNotExists = 0;

                    // aloop 0 examines the start end and aloop 1 the end end. A continue inside
                    // any switch below jumps to the next aloop pass, so that end is not counted.
                    for (int aloop = 0; aloop < 2; aloop++)
                    {
                        ElementId thisCon = ElementId.InvalidElementId;
                        XYZ thiscurvePoint;

                        if (aloop == 0)
                        {
                            thisCon = analysisInfo.StartConnectElemId;
                            thiscurvePoint = analysisInfo.StartPoint; 
                        }
                        else
                        {
                            thisCon = analysisInfo.EndConnectElemId;                            
                            thiscurvePoint = analysisInfo.EndPoint;                            
                        }

                        // An end with no connected element is never counted.
                        if (thisCon != ElementId.InvalidElementId)
                        {

                            FamilyInstance thisConIns = DbDoc.GetElement(thisCon) as FamilyInstance;
                            SteelDefine.ModelType thisModel = SteelDefine.Instance.GetModelType(thisConIns);

                            // nodePostion records where this end meets the connected member's own
                            // line. It is 0 at that line's start, 1 at its end, and 2 when neither
                            // point is within defwidth or the connected member has no record.
                            // Example: a column whose start lies within defwidth of a lower
                            // column's end point gets 1.
                            int nodePostion = 2;
                            SteelAnalysisManager.AnalysisLineInfo aliInfo;
                            if (thisCon != null && dictionaryAnalysis.TryGetValue(thisCon, out aliInfo))
                            {
                                // The start point is tested first, so a connected line shorter
                                // than the tolerance reports 0.
                                if (RvGeomFuncs.IsEqualXYZ(thiscurvePoint, aliInfo.StartPoint, defwidth))
                                    nodePostion = 0;
                                else if (RvGeomFuncs.IsEqualXYZ(thiscurvePoint, aliInfo.EndPoint, defwidth))
                                    nodePostion = 1;
                            }

                            // Column start: a column or RC column counts only when met at its end
                            // point (nodePostion 1). Girders, RC girders and beams count at any
                            // position, and every other type is ignored.
                            if (analysisInfo.ModelType == SteelDefine.ModelType.Column || analysisInfo.ModelType == SteelDefine.ModelType.RCColumn) //柱
                            {
                                if (aloop == 0)
                                {
                                    switch (thisModel)
                                    {
                                        case SteelDefine.ModelType.Column:      //鉄骨柱
                                        case SteelDefine.ModelType.RCColumn:    //RC柱
                                        case SteelDefine.ModelType.Girder:      //鉄骨大梁
                                        case SteelDefine.ModelType.RCGirder:    //RC大梁
                                        case SteelDefine.ModelType.Beam:        //小梁
                                            if ((thisModel == SteelDefine.ModelType.Column || thisModel == SteelDefine.ModelType.RCColumn) && nodePostion != 1)
                                                continue;
                                            break;
                                        default:
                                            continue;
                                    }

                                }
                                else //終了側
                                {
                                    // Column end: a column, post or RC column counts only when met
                                    // at its start point, and girders and beams must meet one of
                                    // their end points. Any other connected type, such as a brace,
                                    // counts with no position check.
                                    if ((thisModel == SteelDefine.ModelType.Column || thisModel == SteelDefine.ModelType.Post || thisModel == SteelDefine.ModelType.RCColumn) && nodePostion != 0)
                                        continue;
                                    switch (thisModel)
                                    {
                                        case SteelDefine.ModelType.Girder:      //鉄骨大梁
                                        case SteelDefine.ModelType.RCGirder:    //RC大梁
                                        case SteelDefine.ModelType.Beam:        //小梁
                                            if (nodePostion == 2)
                                                continue;
                                            break;
                                        default:
                                            break;
                                    }

                                }
                            }
                            else if (analysisInfo.ModelType == SteelDefine.ModelType.Post)
                            {
                                // Post start: columns, RC columns and posts count only when met at
                                // their end point, the three beam types count at any position, and
                                // nothing else counts.
                                if (aloop == 0)
                                {
                                    switch (thisModel)
                                    {
                                        case SteelDefine.ModelType.Column:      //柱
                                        case SteelDefine.ModelType.RCColumn:    //柱
                                        case SteelDefine.ModelType.Post:        //間柱
                                        case SteelDefine.ModelType.Girder:      //鉄骨大梁
                                        case SteelDefine.ModelType.RCGirder:    //RC大梁
                                        case SteelDefine.ModelType.Beam:        //小梁
                                            if ((thisModel == SteelDefine.ModelType.Column || thisModel == SteelDefine.ModelType.Post || thisModel == SteelDefine.ModelType.RCColumn) && nodePostion != 1)
                                                continue;
                                            break;
                                        default:
                                            continue;
                                    }
                                }
                                else //終了側
                                {
                                    // Post end: another post must be met at its start point, and
                                    // the three beam types count at any position. Columns and any
                                    // other type do not count.
                                    switch (thisModel)
                                    {
                                        case SteelDefine.ModelType.Post:        //間柱
                                        case SteelDefine.ModelType.Girder:      //鉄骨大梁
                                        case SteelDefine.ModelType.RCGirder:    //RC大梁
                                        case SteelDefine.ModelType.Beam:        //小梁
                                            if (thisModel == SteelDefine.ModelType.Post && nodePostion != 0)
                                                continue;
                                            break;
                                        default:
                                            continue;
                                    }
                                }
                            }
                            else if (analysisInfo.ModelType == SteelDefine.ModelType.Girder || analysisInfo.ModelType == SteelDefine.ModelType.RCGirder || analysisInfo.ModelType == SteelDefine.ModelType.Beam)
                            {
                                // Girders, RC girders and beams accept any of the six column or
                                // beam types at either end, whatever nodePostion is.
                                switch (thisModel)
                                {
                                    case SteelDefine.ModelType.Column:      //柱
                                    case SteelDefine.ModelType.RCColumn:    //柱
                                    case SteelDefine.ModelType.Post:        //間柱
                                    case SteelDefine.ModelType.Girder:      //鉄骨大梁
                                    case SteelDefine.ModelType.RCGirder:    //RC大梁
                                    case SteelDefine.ModelType.Beam:        //小梁
                                        break;
                                    default:
                                        continue;
                                }
                            }
                            else if (analysisInfo.ModelType == SteelDefine.ModelType.Brace)
                            {
                                // Braces follow the same rule as beams, so a brace connected only
                                // to other braces counts no end.
                                switch (thisModel)
                                {
                                    case SteelDefine.ModelType.Column:      //柱
                                    case SteelDefine.ModelType.RCColumn:    //RC柱
                                    case SteelDefine.ModelType.Post:        //間柱
                                    case SteelDefine.ModelType.Girder:      //鉄骨大梁
                                    case SteelDefine.ModelType.RCGirder:    //RC大梁
                                    case SteelDefine.ModelType.Beam:        //小梁
                                        break;
                                    default:
                                        continue;
                                }
                            }
                            else
                            {
                                // Any other model type never counts an end, so its lines always
                                // finish with 0.
                                continue;
                            }

                            IsNotExists++;
                        }
                    }

                    // Example: a beam with only its start accepted has IsNotExists 1 and is
                    // recorded if isconnectionfromgirdertobeam is set. With both ends accepted it
                    // has 2 and is never recorded.
                    if (IsNotExists < 2)
                    {
                        // && binds tighter than ||, so this reads as (one end and
                        // isconnectionfromgirdertobeam) or (no end and ischeckboth).
                        if (isconnectionfromgirdertobeam && IsNotExists == 1 || ischeckboth && IsNotExists == 0)
                        {
                            DicNoAnalysisEnd.Add(analysisInfo.ElemId, IsNotExists);
                        }
                    }
                }
            }

            //未接続の解析線の部材数
            int lackedNoCount = 0;
            int lackedCount = 0;
            View currentView = DbDoc.ActiveView;
            // The fill pattern id is fetched once and reused for every color override in the loop.
            ElementId solidFillId = RvCommonFuncs.GetFillPatternId(DbDoc, "");

            using (Transaction transaction = new Transaction(DbDoc, RvCommonFuncs.MenuCmdCheckAnalysisLine))
            {
                transaction.Start();

                // Every target member is recolored, not only flagged ones. Unflagged members get a
                // null color, and in color-off mode all members do.
                foreach (FamilyInstance thisFamily in elementIds)
                {
                    Color setColor = null;

                    if (DicNoAnalysisEnd.ContainsKey(thisFamily.Id))
                    {

                        int DicCount = DicNoAnalysisEnd[thisFamily.Id];

                        // The stored value is the accepted-end count. 0 gives red and adds to the
                        // both-ends tally; 1 gives orange and adds to the one-end tally.
                        if (DicCount == 0)
                        {
                            setColor = new Color(255, 0, 0); // 赤色
                            lackedNoCount++;
                        }
                        else if (DicCount == 1)
                        {
                            setColor = new Color(205, 120, 49); // 橙色
                            lackedCount++;
                        }
                    }

                    RvCommonFuncs.SetFamilyColor(currentView, thisFamily.Id, setColor, solidFillId);
                }

                // All overrides are committed together in this one transaction.
                transaction.Commit();
            }

            //処理結果表示
            stopWatch.Stop();
            var duration = stopWatch.ElapsedMilliseconds;

            //処理完了
            if (ExeMode != 0) // 色解除の場合はメッセージを表示しない
            {
                // analysisCount is 0 when the manager built no lines, which the message reports as
                // no analysis model.
                if (analysisCount > 0)
                {
                    if (DicNoAnalysisEnd.Count == 0)
                        RvMessageBox.Info(string.Format("解析線は全て他の解析線に接しています。 \r\n\r\n対象部材数:{0}, 処理時間：{1} ﾐﾘ秒", elementCount, duration));
                    else
                        RvMessageBox.Error(string.Format("{0}／{1}本の解析線が他の解析線と接していません。 \r\n両端部未接続数：{2} \r\n片端部未接続数：{3}\r\n\r\n処理時間：{4} ﾐﾘ秒", DicNoAnalysisEnd.Count, elementCount, lackedNoCount, lackedCount, duration));
                }
                else
                {
                    RvMessageBox.Info(string.Format("解析モデルが存在しません。作成してください。 \r\n\r\n処理時間：{0} ﾐﾘ秒", duration));
                }
            }
            // Succeeded is returned in both modes, even after unconnected lines were reported.
            return Autodesk.Revit.UI.Result.Succeeded;
        }
    }
}
