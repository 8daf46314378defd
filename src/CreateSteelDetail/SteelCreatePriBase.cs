/*
 * Places temporary base plates on picked columns. It asks for the columns and shows
 * SteelCreatePriBaseDlg only when at least one of them is a post. It then resolves the BasePlate
 * family definition and parameters and gathers existing bases through GetBaseElement. Inside one
 * transaction it creates a plate at each allowed position of each column and records it with
 * SetDetailStorage, committing only if at least one plate was made.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using RvCommon;
using RvSteel;

namespace CreateSteelDetail
{
    /// <summary>
    /// 仮ベースを配置するメイン処理クラス
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class SteelCreatePriBase : SteelCommandBase
    {
        /// <summary>
        /// メイン処理
        /// </summary>
        /// <param name="cmdData">外部コマンドデータ</param>
        /// <param name="msg">成功/失敗メッセージ</param>
        /// <param name="elems">配置した要素</param>
        /// <returns>処理結果</returns>
        public override Result ExecuteMain(ExternalCommandData cmdData,
            ref string msg,
            ElementSet elems)
        {
            Result Result = Result.Succeeded;

            // ステップ1(柱選択)
            List<FamilyInstance> InstList = new List<FamilyInstance>();
            // A negative pick result ends as Failed; an empty selection ends as Cancelled.
            if (SelectPickBuzai(ref InstList, ObjectType.Element, "仮ベース配置を行う柱を選択してください。", true, true, false, false, false) < 0) return Result.Failed;
            if (InstList.Count <= 0)
            {
                RvMessageBox.Info("仮ベース配置を行う柱が選択されていません。\r\n処理を中止します。");
                return Result.Cancelled;
            }

            // ダイアログオープンチェック
            // ダイアログセット
            bool bTop = false;
            // These are the dialog's defaults; bTop and bBase are read later only for columns that
            // are posts, so when no post is picked they have no effect.
            bool bBase = true;
            bool bPost = false;
            foreach (FamilyInstance Inst in InstList)
            {
                if (null == Inst) continue;

                SteelColm TstColm = new SteelColm(Inst);
                if (true == TstColm.IsInstanceNull()) continue;
                // The scan stops at the first post, since one post is enough to need the dialog.
                if (true == TstColm.IsPost())
                {
                    bPost = true;
                    break;
                }
            }
            if (true == bPost)
            {
                SteelCreatePriBaseDlg PriBaseDlg = new SteelCreatePriBaseDlg(bTop, bBase);
                PriBaseDlg.ShowDialog();
                // Both an explicit cancel and a dialog closed with no result (None) end as
                // Cancelled.
                if ((SteelCreatePriBaseDlg.ResultStatusValue.Result_CANCEL == PriBaseDlg.ResultStatus) ||
                    (SteelCreatePriBaseDlg.ResultStatusValue.None == PriBaseDlg.ResultStatus))
                {
                    // キャンセル
                    return Result.Cancelled;
                }
                // それ以外
                bTop = PriBaseDlg.IsTop;
                bBase = PriBaseDlg.IsBase;
            }

            // ベースのファミリチェック
            List<string> sNameKeyAry = SteelDefine.Instance.GetFamilyList(); // サポートのファミリ名
            if (sNameKeyAry.Count > 0)
            {
                CheckExistFamily(sNameKeyAry);
            }

            // ファミリ定義
            SteelDefine.FamilyDefine define = SteelDefine.Instance.GetFamilyDefine(SteelDefine.FamilyKind.BasePlate);
            if (null == define)
            {
                RvMessageBox.Error("ベースのファミリ定義を取得できませんでした。");
                return Result.Failed;
            }

            // ファミリパラメータ取得
            double dMortar = double.Parse(SteelSystemCommon.Instance.GetParamValue(SteelSystemCommon.ParamKey.MORTAR_THICK));
            double dSize = 610.0;
            string sType;
            Dictionary<string, RvCommonFuncs.ParamValue> paramAry = SteelPlate.GetFamilyParamValue(out sType, SteelDefine.FamilyKind.BasePlate, 12.0, dSize, dSize, dMortar, 0.0, 0.0, 0.0);

            // ステップ2(ファミリ・シンボル存在チェック、部材ロード)
            SteelAssemblyManager Manager = CreateAssemblyManager();
            SetLevelMgr();

            // ステップ3(モデル要素リスト作成)
            Dictionary<Element, RvSteelReadyMade> ModelList; // ベースのリスト取得
            HashSet<ElementId> PrimaryBeamIds = null; // 基礎梁の配置不具合回避 主力要素ID
            // ModelList holds the bases already in the model; IsOnBase checks each column against
            // it so that positions already carrying a base are skipped.
            GetBaseElement(null, null, Manager, out ModelList, ref PrimaryBeamIds);

            // ステップ4(仮ベース生成)
            using (Transaction TransGroup = new Transaction(DbDoc, RvCommonFuncs.MenuCmdSteelCreatePriBase))
            {
                TransGroup.Start();

                // 配置するベースのファミリシンボルを取得する
                FamilySymbol PlateSymbol = SymbolMgr.GetFamilySymbol(define.Name, define.Name, paramAry, TransGroup);
                // With no symbol the result becomes Failed, the loop below breaks at once, nothing
                // is created and the transaction is rolled back.
                if (null == PlateSymbol)
                {
                    RvMessageBox.Error(string.Format("ベースのファミリシンボル({0})を取得できませんでした。", define.Name));
                    Result = Result.Failed;
                }

                try
                {
                    int bCreateFlg = 0;
                    string projNo = SteelSystemCommon.Instance.GetParamValue(SteelSystemCommon.ParamKey.NAMING_BPL);

                    foreach (FamilyInstance ColmInst in InstList)
                    {
                        if (null == PlateSymbol) break;

                        if (null == ColmInst) continue;

                        SteelColm ColmClass = new SteelColm(ColmInst);
                        if (true == ColmClass.IsInstanceNull()) continue;

                        Element[] elem = new Element[2];
                        IsOnBase(ModelList, ColmClass, out elem[0], out elem[1]);

                        // bPost is reused here per column and replaces the any-post flag from the
                        // selection scan.
                        bPost = ColmClass.IsPost();

                        Boolean isExtBase = true;
                        Boolean isTopBase = true;
                        if (null != elem[0])
                        {
                            // ベースありならパス
                            isExtBase = false;
                        }
                        if (null != elem[1])
                        {
                            // ベースありならパス
                            isTopBase = false;
                        }

                        // Position 0 is governed by isExtBase and bBase, position 1 by isTopBase
                        // and bTop. Example: a post with no existing bases and the dialog defaults
                        // gets only position 0, and a column that is not a post never gets
                        // position 1, whatever the dialog said.
                        if (true == bPost)
                        {
                            // 柱ならベース作成
                            if (false == bBase)
                            {
                                isExtBase = false;
                            }
                            if (false == bTop)
                            {
                                isTopBase = false;
                            }
                        }
                        else
                        {
                            // 間柱ならベースを作成しない
                            isTopBase = false;
                        }
                        string sParamKey = "TempBase";

                        for (int i = 0; i < 2; i++)
                        {
                            if ((0 == i) && (false == isExtBase)) continue;
                            if ((1 == i) && (false == isTopBase)) continue;

                            XYZ vecBase;
                            Transform PosTransform;
                            Face pFace;
                            // A negative return from GetBasePosFace, or from GetBaseVector below,
                            // skips only that position, not the whole column.
                            if (0 > SteelColmBase.GetBasePosFace(ColmClass, i, out PosTransform, out pFace, out vecBase)) continue;

                            // ベクトル取得
                            XYZ vecNormal = PosTransform.BasisZ.Negate();
                            // If pFace is planar, its FaceNormal replaces the negated Z axis of
                            // PosTransform as the normal passed to GetBaseVector.
                            PlanarFace PFace = pFace as PlanarFace;
                            if (null != PFace)
                            {
                                vecNormal = PFace.FaceNormal;
                            }
                            
                            XYZ vecDirection;
                            if (0 > SteelColmBase.GetBaseVector(ColmClass, PosTransform, pFace, vecNormal, out vecDirection)) continue;

                            // 作成処理
                            SteelPlate PriBase = new SteelPlate();
                            // A nonzero CreateInstance result or an empty instance skips the
                            // position without any message.
                            if (0 != PriBase.CreateInstance(DbDoc, pFace, vecBase, vecDirection, PlateSymbol, SteelDefine.FamilyKind.BasePlate,
                                null, 0.0, 0.0, 0.0, 0.0)) continue;

                            if (true == PriBase.IsInstanceNull()) continue;

                            // Links the new plate to its column under the "TempBase" key, together
                            // with the NAMING_BPL value and the position index i.
                            SteelCommonFuncs.SetDetailStorage(DbDoc, PriBase.FamilyInstance.Id, ColmInst.Id, sParamKey, projNo, i);
                            if (0 == bCreateFlg)
                            {
                                bCreateFlg = 1;
                            }
                        }
                    }
                    // If every position was skipped, the transaction is rolled back and the model
                    // is left unchanged, yet the run still ends with EndMessageDialog unless
                    // Result was set to Failed.
                    if (1 == bCreateFlg)
                    {
                        TransGroup.Commit();
                    }
                    else
                    {
                        // キャンセル
                        TransGroup.RollBack();
                    }
                }
                catch (Exception)
                {
                    // Any exception during creation undoes all plates made so far and marks the
                    // result Failed.
                    TransGroup.RollBack();
                    Result = Result.Failed;
                }
            }
            // メッセージ
            if (Result.Failed == Result) {
                // Failed, whether from a missing symbol or an exception, leads here; every other
                // outcome, including a run that created nothing, uses EndMessageDialog.
                EndMessageErrDialog("");
            } else {
                EndMessageDialog("");
            }

            return Result;
        }

    }
}
