/*
 * A set of Revit external commands for steel members. Each picks elements and then does one job:
 * it tags columns and beams with a usage value, rotates a brace and reports its centre line before
 * and after, toggles join permission at framing ends, sums material volume, shows the
 * section-shape code, writes settings to an ini file, or snaps one analytical member line onto
 * another. All but the last derive from SteelCommandBase and use its UiDoc and DbDoc.
 * SelectAnalysisLineConnectionTest implements IExternalCommand itself and fills its own document
 * fields in Execute. Every command that picks returns Cancelled when the user aborts the
 * selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Diagnostics;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;

using RvSteel;
using RvCommon;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Structure.StructuralSections;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace CreateSteelDetail
{
    /// <summary>
    /// 柱／梁の用途パラメータにMiddle／Post値のパラメータ追加
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    class SetBuzaiUseParameter : CreateSteelDetail.SteelCommandBase
    {

        /// <summary>
        /// The work runs in two passes over the same picked ids. The first pass makes sure each
        /// family carries the 部材用途 parameter. The second sets the value inside one transaction, so
        /// the parameter already exists when the value is written.
        /// </summary>
        public override Result ExecuteMain(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            // Only ids are kept here, and each element is fetched again in both passes so that it
            // reflects any family change made between them.
            List<ElementId> elemIdList = new List<ElementId>();
            try
            {
                // PickObjects throws OperationCanceledException when the user presses Esc; that
                // case ends the command before anything is changed.
                IList<Reference> pickList = UiDoc.Selection.PickObjects(Autodesk.Revit.UI.Selection.ObjectType.Element, "パラメータに部材用途を追加する柱／梁を選択してください。");
                foreach (Reference pick in pickList)
                {
                    Element pickElem = UiDoc.Document.GetElement(pick);
                    elemIdList.Add(pickElem.Id);
                }
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException e)
            {
                return Result.Cancelled;
            }

            // The prompt says Yes means Middle and No means Post, so the code treats 0 as the No
            // answer and any other value as Yes.
            int yesNo = RvMessageBox.YesNo("インスタンスパラメータ[識別情報]-[部材用途]に「Middle」を設定しますか？\n[はい]で「Middle」設定\n[いいえ]で「Post」設定");

            string parameterName = "部材用途";
            string parameterValue = string.Empty;
            if (yesNo == 0)
            {
                parameterValue = "Post";
            }
            else
            {
                parameterValue = "Middle";
            }

            // インスタンスパラメータ[識別情報]-[部材用途]追加定義
            Dictionary<string, RvCommonFuncs.ParamInfo> ExParamAddInfo = new Dictionary<string, RvCommonFuncs.ParamInfo>();
            // These dictionaries are passed empty and only AddParamList carries the parameter
            // definition into SymbolMgr.ParameterChangeAdd.
            Dictionary<string, string> AddParamAdjustInfo = new Dictionary<string, string>();
            List<RvCommonFuncs.ParamInfo> AddParamList = new List<RvCommonFuncs.ParamInfo>();
            // パラメータ追加情報
            RvCommonFuncs.ParamInfo sfParamInfo = new RvCommonFuncs.ParamInfo(parameterName, "Text", "PG_IDENTITY_DATA", true, "", false, null, true);
            AddParamList.Add(sfParamInfo);

            // 対象部材のファミリ名一覧
            List<string> familyList = new List<string>();
            // Non-FamilyInstance picks and instances that RvSteel reports as null are skipped
            // silently in both passes.
            foreach (ElementId elemId in elemIdList)
            {
                Element pickElem = DbDoc.GetElement(elemId);
                if (pickElem is FamilyInstance)
                {
                    RvSteel.RvSteel rvSteel = new RvSteel.RvSteel(pickElem as FamilyInstance);
                    if (false == rvSteel.IsInstanceNull())
                    {
                        string familyName = rvSteel.FamilyInstance.Symbol.FamilyName;
                        // familyList makes each family go through the parameter check once. With
                        // three beams of one family, only the first beam's family is checked and
                        // possibly edited.
                        if (false == familyList.Contains(familyName))
                        {
                            familyList.Add(familyName);

                            // ファミリシンボルにパラメータが未定義であればパラメータ追加
                            if (null == RvCommonFuncs.GetFamilyParameter(rvSteel.FamilyInstance, parameterName))
                            {
                                // A nonzero return is treated as failure. The error is shown and
                                // the loop goes on to the next family, so one failing family does
                                // not stop the others.
                                int ret = SymbolMgr.ParameterChangeAdd(null, familyName, ExParamAddInfo, AddParamList, AddParamAdjustInfo, null);
                                if (ret != 0)
                                {
                                    RvMessageBox.Error("ファミリシンボルに部材用途パラメータ追加に失敗 ファミリ名[" + familyName + "]");
                                }
                            }
                        }
                    }
                }               
            }

            // 柱／梁の"部材用途"パラメータにMiddle／Post値を設定
            using (Transaction tran = new Transaction(DbDoc, "SetBuzaiUseParameter"))
            {
                // One outer transaction wraps all value writes, and each element gets its own
                // sub-transaction inside it.
                _ = tran.Start();
                foreach (ElementId elemId in elemIdList)
                {
                    Element pickElem = DbDoc.GetElement(elemId);
                    if (pickElem is FamilyInstance)
                    {
                        RvSteel.RvSteel rvSteel = new RvSteel.RvSteel(pickElem as FamilyInstance);
                        if (false == rvSteel.IsInstanceNull())
                        {
                            Parameter targetParameter = RvCommonFuncs.GetFamilyParameter(rvSteel.FamilyInstance, parameterName);
                            if (null != targetParameter)
                            {
                                // If SetParameterValue throws for one element, only that element's
                                // sub-transaction is rolled back. The outer transaction still
                                // commits the values set on the other elements.
                                using (SubTransaction tran2 = new SubTransaction(DbDoc))
                                {
                                    _ = tran2.Start();
                                    try
                                    {
                                        RvCommonFuncs.SetParameterValue(targetParameter, parameterValue);
                                        _ = tran2.Commit();
                                    }
                                    catch (Exception e)
                                    {
                                        _ = tran2.RollBack();
                                    }
                                }
                            }
                        }
                    }
                }
                _ = tran.Commit();
            }

            return Result.Succeeded;
        }
    }
    /// <summary>
    /// 座屈用パラメータの設定
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    class SetBraceRotateParameter : CreateSteelDetail.SteelCommandBase
    {
        /// <summary>
        /// The centre line is read, the brace is rotated in a transaction, and the line is read
        /// again, so the message shows both end points before and after the change.
        /// </summary>
        public override Result ExecuteMain(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            Reference pick;
            try
            {
                pick = UiDoc.Selection.PickObject(Autodesk.Revit.UI.Selection.ObjectType.Element);
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException e)
            {
                return Result.Cancelled;
            }
            FamilyInstance inst = DbDoc.GetElement(pick) as FamilyInstance;
            if (null == inst)
            {
                return Result.Cancelled;
            }

            // Picks that are not FamilyInstance end the command as Cancelled before SteelBrace is
            // built.
            SteelBrace sBrace = new SteelBrace(inst);
            // 部材のCenterZ(中央）、CenterY(中央）断面中心線座標取得
            double oldHaba = -0.02;
            XYZ[] oldEndCoord = new XYZ[2];
            // The line is taken at the section centre in both Z and Y with XYZ.BasisX as reference
            // direction, and the same arguments are used after rotation so the two results are
            // comparable.
            sBrace.GetSolidJustificationLine(out oldEndCoord[0], out oldEndCoord[1], ZJustification.Center, YJustification.Center, XYZ.BasisX);
            // Coordinates come back in Revit internal feet and are converted to millimetres for
            // display; 1 ft becomes 304.8 mm.
            XYZ[] oldEndCoordMm = RvGeom.RvGeomFuncs.FeetToMm(oldEndCoord);

            // 座屈用パラメータの取得と設定
            using (Transaction tran = new Transaction(DbDoc, "SetBraceRotateParameter"))
            {
                _ = tran.Start();
                try
                {
                    // If SetRotate throws, the transaction is rolled back and the command returns
                    // Cancelled without showing any message.
                    sBrace.SetRotate(oldHaba);
                    _ = tran.Commit();
                }
                catch (Exception e)
                {
                    _ = tran.RollBack();
                    return Result.Cancelled;
                }
            }

            // 変化後の値を取得して確認
            XYZ[] newEndCoord = new XYZ[2];
            // This second read happens after Commit, so it sees the committed rotation.
            sBrace.GetSolidJustificationLine(out newEndCoord[0], out newEndCoord[1], ZJustification.Center, YJustification.Center, XYZ.BasisX);
            XYZ[] newEndCoordMm = RvGeom.RvGeomFuncs.FeetToMm(newEndCoord);

            // Each row holds X, Y and Z of one end point with three decimals, start point first
            // and end point second.
            StringBuilder strMsg = new StringBuilder("■ 変換前\n");
            strMsg.AppendFormat(oldEndCoordMm[0].X.ToString("f3") + ", " + oldEndCoordMm[0].Y.ToString("f3") + ", " + oldEndCoordMm[0].Z.ToString("f3") + "\n");
            strMsg.AppendFormat(oldEndCoordMm[1].X.ToString("f3") + ", " + oldEndCoordMm[1].Y.ToString("f3") + ", " + oldEndCoordMm[1].Z.ToString("f3") + "\n");
            strMsg.AppendFormat("■ 変換後\n");
            strMsg.AppendFormat(newEndCoordMm[0].X.ToString("f3") + ", " + newEndCoordMm[0].Y.ToString("f3") + ", " + newEndCoordMm[0].Z.ToString("f3") + "\n");
            strMsg.AppendFormat(newEndCoordMm[1].X.ToString("f3") + ", " + newEndCoordMm[1].Y.ToString("f3") + ", " + newEndCoordMm[1].Z.ToString("f3") + "\n");

            RvMessageBox.Info(strMsg.ToString());

            return Result.Succeeded;
        }
    }
    /// <summary>
    /// 鉄骨の継手が可能あるかどうか
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    class SteelJointCheck : CreateSteelDetail.SteelCommandBase
    {
        /// <summary>
        /// The command first lists the elements joined at each end of the picked member, then
        /// offers to flip join permission based on the current state of both ends.
        /// </summary>
        public override Result ExecuteMain(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            Reference pick;
            try
            {
                pick = UiDoc.Selection.PickObject(Autodesk.Revit.UI.Selection.ObjectType.Element);
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException e)
            {
                return Result.Cancelled;
            }
            FamilyInstance fInst = DbDoc.GetElement(pick) as FamilyInstance;
            if (null == fInst)
            {
                return Result.Cancelled;
            }

            // ファミリインスタンスの結合状態を取得
            LocationCurve lCurve = fInst.Location as LocationCurve;
            // Elements without a curve location, such as point-based families, skip the join
            // listing but still reach the allow/disallow prompt below.
            if (null != lCurve)
            {
                StringBuilder strMsg = new StringBuilder();
                ElementArray elemArray;
                    
                // 結合状態を取得（始端、終端）
                for (int i = 0; i < 2; ++i)
                {
                    strMsg.AppendFormat("{0}\n", (i == 0) ? "始端" : "終端");
                    // Index 0 is the start end and 1 is the end end, matching the labels written
                    // just above; an end with no joins prints only its label.
                    elemArray = lCurve.get_ElementsAtJoin(i);
                    foreach(Element elem in elemArray)
                    {
                        strMsg.AppendFormat("[{0}]\n", elem.Id.ToString());
                    }
                }

                RvMessageBox.Info(strMsg.ToString());
            }


            // The same 0/1 end indices are used for both the permission checks and the later
            // Allow/Disallow calls.
            bool IsJoinAllowedAtStart = StructuralFramingUtils.IsJoinAllowedAtEnd(fInst, 0);
            bool IsJoinAllowedAtEnd = StructuralFramingUtils.IsJoinAllowedAtEnd(fInst, 1);

            // The prefix is built from whichever ends allow joins: both ends give 始終端, start only
            // gives 始端, and end only gives 終端.
            string mes = string.Concat((IsJoinAllowedAtStart ? "始" : ""), (IsJoinAllowedAtEnd ? "終" : ""), "端で結合が許可されています。結合を禁止しますか？");
            // When neither end allows joins, the question changes to offering permission at both
            // ends instead.
            if (!IsJoinAllowedAtStart && !IsJoinAllowedAtEnd)
            {
                mes = "両端で結合禁止されています。結合を許可しますか？";
            }

            // A 0 answer leaves the member unchanged and still reports success.
            int yesNo = RvMessageBox.YesNo(mes);
            if (0 == yesNo)
            {
                return Result.Succeeded;
            }

            using (Transaction tran = new Transaction(DbDoc, "SteelJointCheck"))
            {
                _ = tran.Start();
                try
                {
                    // Only the ends that currently allow joins are disallowed. With only the start
                    // allowed, the end end keeps its state.
                    if (IsJoinAllowedAtStart)
                    {
                        StructuralFramingUtils.DisallowJoinAtEnd(fInst, 0);
                    }
                    if (IsJoinAllowedAtEnd)
                    {
                        StructuralFramingUtils.DisallowJoinAtEnd(fInst, 1);
                    }
                    // This branch runs only in the both-disallowed case and re-enables both ends
                    // together.
                    if (!IsJoinAllowedAtStart && !IsJoinAllowedAtEnd)
                    {
                        StructuralFramingUtils.AllowJoinAtEnd(fInst, 0);
                        StructuralFramingUtils.AllowJoinAtEnd(fInst, 1);
                    }
                    _ = tran.Commit();
                }
                catch (Exception e)
                {
                    _ = tran.RollBack();
                    return Result.Cancelled;
                }
            }

            return Result.Succeeded;
        }
    }
    [Transaction(TransactionMode.Manual)]
    class GetSelectElmVolume : CreateSteelDetail.SteelCommandBase
    {
        /// <summary>
        /// Reports how many materials the picked element has and the sum of its volumes per
        /// material.
        /// </summary>
        public override Result ExecuteMain(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            Reference pick;
            try
            {
                pick = UiDoc.Selection.PickObject(Autodesk.Revit.UI.Selection.ObjectType.Element, "ファミリ or ダイレクトシェイプ要素を選択して下さい。");
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException e)
            {
                return Result.Cancelled;
            }
            // The same reference is cast two ways, and anything that is neither a FamilyInstance
            // nor a DirectShape ends the command.
            FamilyInstance fInst = DbDoc.GetElement(pick) as FamilyInstance;
            DirectShape dShape = DbDoc.GetElement(pick) as DirectShape;
            if (null == fInst && null == dShape)
            {
                return Result.Cancelled;
            }

            // 選択インスタンスを取得
            Element pickElem = null;
            if (null != fInst)
            {
                pickElem = fInst;
            }
            else if (null != dShape)
            {
                pickElem = dShape;
            }
            if (null == pickElem)
            {
                return Result.Cancelled;
            }

            StringBuilder strMsg = new StringBuilder();

            // マテリアルID配列取得
            ICollection<ElementId> mats = pickElem.GetMaterialIds(false);
            // GetMaterialIds(false) returns non-paint materials. Paint materials are used only
            // when the element has none of those, so the two sets are never added together.
            if (mats.Count == 0)
            {
                mats = pickElem.GetMaterialIds(true);
            }

            // GetMaterialVolume returns Revit internal units, and the total is printed without
            // conversion, so the figure is in cubic feet.
            double vols = 0.0;
            foreach (ElementId mat in mats)
            {
                double vol = pickElem.GetMaterialVolume(mat);
                vols += vol;
            }

            // An element with no materials at all shows a count of 0 and a volume of 0.
            strMsg.AppendFormat("■マテリアル数 {0}\n", mats.Count().ToString());
            strMsg.AppendFormat("■体積 {0}\n", vols.ToString());

            RvMessageBox.Info(strMsg.ToString());


            return Result.Succeeded;
        }
    }

    [Transaction(TransactionMode.Manual)]
    class GetSectionShape : CreateSteelDetail.SteelCommandBase
    {
        /// <summary>
        /// Reads the structural section shape from the picked instance's type and shows both its
        /// integer code and its StructuralSectionShape name.
        /// </summary>
        public override Result ExecuteMain(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            Reference pick;
            try
            {
                pick = UiDoc.Selection.PickObject(ObjectType.Element, "ファミリ 要素を選択して下さい。");
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException e)
            {
                return Result.Cancelled;
            }

            FamilyInstance fInst = DbDoc.GetElement(pick) as FamilyInstance;
            if (null == fInst)
            {
                RvMessageBox.Error("ファミリ取得失敗");
                return Result.Cancelled;
            }

            // ファミリインスタンスからファミリシンボルを取得
            Element famSymbol = fInst;
            ElementId typeId = fInst.GetTypeId();
            // The type is looked up only when the id's integer value is non-negative, so an
            // invalid (negative) type id leaves famSymbol as the instance itself.
            if (0 <= int.Parse(typeId.ToString()))
            {
                famSymbol = DbDoc.GetElement(typeId);
            }
            if (null == famSymbol)
            {
                RvMessageBox.Error("要素取得失敗");
                return Result.Cancelled;
            }

            // 断面形状パラメータ取得
            Parameter parameter = famSymbol.get_Parameter(BuiltInParameter.STRUCTURAL_SECTION_SHAPE);
            // The parameter is read from famSymbol, which is either the type or, if no valid type
            // id exists, the instance.
            if (null == parameter)
            {
                RvMessageBox.Error("断面形状(STRUCTURAL_SECTION_SHAPE)取得失敗");
                return Result.Cancelled;
            }

            // 断面形状を表示
            int secShape = parameter.AsInteger();
            // Codes that match no StructuralSectionShape member give null, which is replaced by an
            // empty name so the message still shows the number.
            string secShapeName = Enum.GetName(typeof(StructuralSectionShape), secShape);
            if (secShapeName == null)
            {
                secShapeName = string.Empty;
            }
            RvMessageBox.Info(string.Format("断面形状[{0}:{1}]", secShape, secShapeName));

            return Result.Succeeded;
        }
    }

    [Transaction(TransactionMode.Manual)]
    class IniTest : CreateSteelDetail.SteelCommandBase
    {
        /// <summary>
        /// Reads the Setting section of SfxEnviroment.ini into SettingInfo, overwrites CmdArg3 to
        /// CmdArg6, writes the section back, and reports the elapsed time.
        /// </summary>
        public override Result ExecuteMain(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();

            // inifileの読み込み、テスト
            SteelCommandBase.SettingInfo setInfo = RvIniFile.Read<SteelCommandBase.SettingInfo>("Setting", "SfxEnviroment.ini");

            // 片肘梁スラブ用SFXインポートファイルテスト
            setInfo.CmdArg3 = @"D:\SFX_Ver3.8\u\sfxwin\RevitProject2017\TestData\梁テスト用_角型鋼管_間柱１本_Import.cst";
            // The values assigned here replace whatever those four fields held in the file, and
            // all other fields are written back as they were read.
            setInfo.CmdArg4 = "inptkrv";
            setInfo.CmdArg5 = @"D:\SFX_Ver3.8\u\sfxwin\RevitProject2017\TestData\梁テスト用_角型鋼管_間柱１本_CreateSteelDetail.log";
            setInfo.CmdArg6 = "0";

            // Read and Write use the same section name and file name, so the round trip updates
            // the section that was read.
            RvIniFile.Write<SteelCommandBase.SettingInfo>("Setting", setInfo, "SfxEnviroment.ini");

            sw.Stop();
            RvMessageBox.Info(string.Format("処理が終了しました。({0}ms)", sw.ElapsedMilliseconds));

            return Result.Succeeded;
        }

    }

    /// <summary>
    /// 解析線分接続テスト
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class SelectAnalysisLineConnectionTest : IExternalCommand
    {
        // グローバル変数
        Autodesk.Revit.ApplicationServices.Application RvApp;
        Document RvDoc;
        UIDocument RvUIDoc;

        // 実行メソッド
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // The application, UI document and document are stored in fields on every run, before
            // any picking, so that the helper methods and later steps share them.
            UIApplication uiApp = commandData.Application;

            RvUIDoc = uiApp.ActiveUIDocument;
            RvApp = uiApp.Application;
            RvDoc = RvUIDoc.Document;

            // 部材選択：解析線分を調整する部材
            Reference tmpRef, adjRef;
            try
            {
                adjRef = RvUIDoc.Selection.PickObject(ObjectType.Element, "解析線分を調整する部材を選択して下さい。");
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException e)
            {
                return Result.Cancelled;
            }
            // 部材選択：解析線分を接続する部材（調整先部材）
            try
            {
                tmpRef = RvUIDoc.Selection.PickObject(ObjectType.Element, "解析線分を接続する調整先部材を選択して下さい。");
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException e)
            {
                return Result.Cancelled;
            }

            // Both picks are cast without a null check. A non-FamilyInstance pick fails inside the
            // transaction, and the catch rolls back and returns Cancelled.
            FamilyInstance adjectFamInst = RvDoc.GetElement(adjRef) as FamilyInstance;
            FamilyInstance tmpFamInst = RvDoc.GetElement(tmpRef) as FamilyInstance;

            // The association manager maps each physical member id to its analytical element id
            // and is used for both picked members.
            AnalyticalToPhysicalAssociationManager analyAssMgr = AnalyticalToPhysicalAssociationManager.GetAnalyticalToPhysicalAssociationManager(RvDoc);

            using (Transaction tran = new Transaction(RvDoc, "AnalyticalAdjust"))
            {
                _ = tran.Start();
                try
                {
                    // 調整線分情報の取得＜調整先部材＞
                    ElementId analyElemIdAdjust;
                    // The first pick is the member whose analytical line is moved; its element id
                    // is kept so the element can be read again after the edit.
                    AnalyticalElement anaElemAdjust = GetAnalyticalElement(out analyElemIdAdjust, RvDoc, analyAssMgr, adjectFamInst);

                    AnalyticalMember analyMembAdjust;
                    XYZ lineStartAdjust, lineEndAdjust;
                    GetAnalyticalLine(out analyMembAdjust, out lineStartAdjust, out lineEndAdjust, anaElemAdjust);
                    TraceCoord(lineStartAdjust, lineEndAdjust, "-1- 移動元線分");

                    // 調整用線分情報の取得＜調整先部材＞
                    ElementId analyElemId;
                    AnalyticalElement anaElem = GetAnalyticalElement(out analyElemId, RvDoc, analyAssMgr, tmpFamInst);

                    AnalyticalMember analyMemb;
                    XYZ lineStart, lineEnd;
                    GetAnalyticalLine(out analyMemb, out lineStart, out lineEnd, anaElem);

                    // The second member's analytical line becomes a bounded Line that the moved
                    // member's end will be projected onto.
                    Line tmpLine = Line.CreateBound(lineStart, lineEnd);
                    TraceCoord(lineStart, lineEnd, "-2- 移動先線分");

                    // 調整する梁投影座標算出 （調整用線分始点(lineStart) <= 調整用線分終点(lineEnd)とする)
                    IntersectionResult inStart = tmpLine.Project(lineStartAdjust);
                    IntersectionResult inEnd = tmpLine.Project(lineEndAdjust);

                    // Only the end nearer to the target line is moved onto it, and the other end
                    // stays put. Example: start 0.5 ft away and end 3 ft away gives start =
                    // projected point. The tiny tolerance sends exact ties to the end point.
                    if (inStart.Distance < inEnd.Distance - 0.0000000001)
                    {
                        lineStartAdjust = inStart.XYZPoint;
                    }
                    else
                    {
                        lineEndAdjust = inEnd.XYZPoint;
                    }

                    // 調整線分の設定＜調整先部材＞
                    Line newCurve = Line.CreateBound(lineStartAdjust, lineEndAdjust);
                    // The new curve keeps the original direction, start to end, so only the chosen
                    // end changes.
                    analyMembAdjust.SetCurve(newCurve);
                    TraceCoord(lineStartAdjust, lineEndAdjust, "-3- 移動後線分");

                    // 調整後の調整線分の取得＜調整先部材＞
                    anaElemAdjust = RvDoc.GetElement(analyElemIdAdjust) as AnalyticalElement;

                    // The stored curve is read back before and after Commit, which lets the trace
                    // show whether Revit kept the set curve or adjusted it.
                    GetAnalyticalLine(out analyMembAdjust, out lineStartAdjust, out lineEndAdjust, anaElemAdjust);
                    TraceCoord(lineStartAdjust, lineEndAdjust, "-4- 移動後線分 <コミット前>");

                    // コミット
                    _ = tran.Commit();

                    // 調整後の調整線分確認（調整先部材）
                    anaElemAdjust = RvDoc.GetElement(analyElemIdAdjust) as AnalyticalElement;

                    // This read happens after Commit. If it throws, RollBack is still called in
                    // the catch even though the transaction has already committed.
                    GetAnalyticalLine(out analyMembAdjust, out lineStartAdjust, out lineEndAdjust, anaElemAdjust);
                    TraceCoord(lineStartAdjust, lineEndAdjust, "-5- 移動後線分 <コミット後>");
                }
                catch
                {
                    _ = tran.RollBack();
                    return Result.Cancelled;
                }
            }
            return Result.Succeeded;
        }

        /// <summary>
        /// elemId is always set from the manager, even when no element is found, and the result is
        /// null both for a missing element and for one that is not an AnalyticalElement.
        /// </summary>
        public AnalyticalElement GetAnalyticalElement(out ElementId elemId, Document doc, AnalyticalToPhysicalAssociationManager analyAssMgr, FamilyInstance inst)
        {
            elemId = analyAssMgr.GetAssociatedElementId(inst.Id);
            Element element = doc.GetElement(elemId);
            if (null == element)
            {
                return null;
            }
            return element as AnalyticalElement;
        }

        /// <summary>
        /// Returns false for null or non-member elements and for members without a curve; in those
        /// cases the points stay XYZ.Zero and analyMemb may be null. The callers ignore the return
        /// value.
        /// </summary>
        public bool GetAnalyticalLine(out AnalyticalMember analyMemb, out XYZ lineStart, out XYZ lineEnd, AnalyticalElement dstAnalyElem)
        {
            analyMemb = null;
            lineStart = XYZ.Zero;
            lineEnd = XYZ.Zero;

            // 鉄骨柱／梁のみ
            analyMemb = dstAnalyElem as AnalyticalMember;
            if (null == analyMemb)
            {
                return false;
            }

            // 解析線分座標取得
            Curve curve = analyMemb.GetCurve();
            if (curve == null)
            {
                return false;
            }

            // 始点と終点の座座標
            lineStart = curve.GetEndPoint(0);
            lineEnd = curve.GetEndPoint(1);

            return true;
        }

        /// <summary>
        /// Converts each coordinate from feet to millimetres through UnitUtils, so (1, 0, 2) ft
        /// becomes (304.8, 0, 609.6) mm.
        /// </summary>
        public XYZ FeetToMm(XYZ feet)
        {
            double x = UnitUtils.Convert(feet.X, UnitTypeId.Feet, UnitTypeId.Millimeters);
            double y = UnitUtils.Convert(feet.Y, UnitTypeId.Feet, UnitTypeId.Millimeters);
            double z = UnitUtils.Convert(feet.Z, UnitTypeId.Feet, UnitTypeId.Millimeters);

            return new XYZ(x, y, z);
        }

        /// <summary>
        /// Writes one line to the System.Diagnostics trace listeners, with the title followed by
        /// the start and end points in millimetres. It does not appear in the Revit UI.
        /// </summary>
        public void TraceCoord(XYZ feetStart, XYZ feetEnd, String sTitle)
        {
            XYZ mmStart = FeetToMm(feetStart);
            XYZ mmEnd = FeetToMm(feetEnd);

            String sLog = sTitle + " " + String.Format("S=({0}, {1}, {2}) E=({3}, {4}, {5})", mmStart.X, mmStart.Y, mmStart.Z, mmEnd.X, mmEnd.Y, mmEnd.Z);
            Trace.WriteLine(sLog);
        }
    }

}
