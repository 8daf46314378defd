/*
 * Replaces picked steel members with column instances of family types the user chooses. First, a
 * dialog maps each source type id to a target symbol, which is stored in FamilySymbolMapping with
 * the model type Post. Next, the placement of each member is captured in FamilyReplaceInfo: end
 * points in mm, rotation and cutbacks. Girders, beams and braces are turned so their start point
 * is the lower one. Finally, one transaction handles each member whose type is mapped. It creates
 * a column between the levels nearest its ends and moves any analytical association to the new
 * column. It then pins both ends, colours it and deletes the original.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Autodesk.Revit;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Autodesk.Revit.ApplicationServices;
using System.Windows.Forms;
using Autodesk.Revit.DB.Structure;
using RvCommon;
using RvGeom;
using RvSteel;

namespace CreateSteelDetail
{
    /// <summary>
    /// Manual transaction mode means the command opens and commits its own transaction below.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    class FamilyReplacement : SteelCommandBase
    {
        /// <summary>
        /// The mapping is keyed by the element id of a member's current family type. It is looked
        /// up with the symbol recorded for each member.
        /// </summary>
        private Dictionary<ElementId, FamilyTypeReplaceInfo> m_FamilySymbolMapping =
           new Dictionary<ElementId, FamilyTypeReplaceInfo>();
        public Dictionary<ElementId, FamilyTypeReplaceInfo> FamilySymbolMapping
        {
            get { return m_FamilySymbolMapping; }
            set { m_FamilySymbolMapping = value; }
        }

        // ファミリ変換情報
        private List<FamilyReplaceInfo> m_FamilyReplaceInfoList = new List<FamilyReplaceInfo>();
        /// <summary>
        /// ファミリ変換情報リスト
        /// </summary>
        public List<FamilyReplaceInfo> FamilyReplaceInfoList
        {
            get { return m_FamilyReplaceInfoList; }
            set { m_FamilyReplaceInfoList = value; }
        }


        /// <summary>
        /// マネージャメイン処理
        /// </summary>
        /// <remarks></remarks>
        public override Autodesk.Revit.UI.Result ExecuteMain(Autodesk.Revit.UI.ExternalCommandData cmdData
        , ref string msg, Autodesk.Revit.DB.ElementSet elems)
        {
            // These locals only label the positional switches passed to the pick routine.
            bool bUseGirderPlateFamilyCache = false;
            bool bUseColumnPlateFamilyCache = false;
            bool bExclusiveBoltFamily = false;
            bool bOpenExclusiveBoltFamilyDoc = true;
            bool bNotifyGirderPlateFamilyAddingFailure = true;
            bool bRoundExclusiveBoltLengthUp = false;

            // ベース部材を選択
            List<FamilyInstance> famInstList = new List<FamilyInstance>();
            // A negative return from the pick gives Failed. An empty selection gives Cancelled.
            if (SelectPickBuzai(ref famInstList, ObjectType.Element, "入れ替えする部材を選択してください。", bUseGirderPlateFamilyCache, bUseColumnPlateFamilyCache, bExclusiveBoltFamily, bOpenExclusiveBoltFamilyDoc,
            bNotifyGirderPlateFamilyAddingFailure, bRoundExclusiveBoltLengthUp, false) < 0)
            {
                return Autodesk.Revit.UI.Result.Failed;
            }
            if (famInstList.Count <= 0)
            {
                // 部材が取れていない時
                RvMessageBox.Info("入れ替えする部材が選択されていません。\r\n処理を中止します。");
                return Autodesk.Revit.UI.Result.Cancelled;
            }

            // ファミリタイプの組み合わせ設定
            ChangeFamilyDlg dlg = new ChangeFamilyDlg(UiApp, famInstList);
            // The dialog is modal, so the mapping is read only after the user closes it.
            dlg.ShowDialog();

            // 処理終了(×ボタン押下)
            if (dlg.ResultStatus != ChangeFamilyDlg.ResultStatusValue.Result_OK)
            {
                return Autodesk.Revit.UI.Result.Cancelled;
            }

            // ファミリ定義Shared/Analyzeを取得---
            foreach (KeyValuePair<ElementId, FamilySymbol> item in dlg.ChgFamilyInfo)
            {
                // Every entry gets the model type Post, so each mapped member is rebuilt as a
                // column. Repeated keys overwrite the earlier entry through the indexer.
                FamilyTypeReplaceInfo repInfo = new FamilyTypeReplaceInfo();
                repInfo.FamSymb = item.Value;
                repInfo.ModelType = SteelDefine.ModelType.Post;
                FamilySymbolMapping[item.Key] = repInfo;
            }
            //     ---ファミリ定義Shared/Analyze 取得

            double dRotAngle;
            // These arrays are reused for every member. Rotation and cutbacks are reset to zero
            // for each member that has a model type.
            double[] dblCutback = new double[2];
            XYZ[] startEndPoint = new XYZ[2];
            // The list is cleared so a second run on the same instance starts empty.
            FamilyReplaceInfoList.Clear();

            foreach (FamilyInstance famInst in famInstList)
            {
                SteelDefine.ModelType nModel = SteelDefine.ModelType.None;
                SteelDefine.Instance.GetFamilyDefine(famInst);

                nModel = SteelDefine.Instance.GetModelType(famInst);

                // ファミリ種別が取れたオブジェクトに変換情報セット---
                if (nModel != SteelDefine.ModelType.None)
                {
                    // 初期化
                    dRotAngle = 0;
                    dblCutback[0] = dblCutback[1] = 0;

                    // Column and post members keep zero rotation and zero cutbacks.
                    if (nModel == SteelDefine.ModelType.Column || nModel == SteelDefine.ModelType.Post)
                    {
                        // 柱系
                        // 何もしない
                    }
                    else if (nModel == SteelDefine.ModelType.Girder
                        || nModel == SteelDefine.ModelType.Beam
                        || nModel == SteelDefine.ModelType.Brace)
                    {
                        // それ以外
                        RvSteel.RvSteel steelFrame = new RvSteel.RvSteel(famInst);
                        // A member whose steel wrapper has no instance is skipped, and no
                        // replacement info is recorded for it.
                        if (steelFrame.IsInstanceNull())
                        {
                            continue;
                        }

                        // 始終点の方向を取得
                        steelFrame.GetLocationPoint(out startEndPoint[0], out startEndPoint[1]);
                        dRotAngle = steelFrame.GetRotate();
                        dblCutback[0] = steelFrame.GetParamStartJoinCutback();
                        dblCutback[1] = steelFrame.GetParamEndJoinCutback();

                        // Z方向が下から上で無い場合
                        if (RvGeomFuncs.CompareDouble(startEndPoint[0].Z, startEndPoint[1].Z) > 0)
                        {
                            // 始終点を反転する
                            XYZ xyzTemp = startEndPoint[0];
                            // When the start is higher than the end, the ends and their cutbacks
                            // are swapped and π is added to the rotation. The result is wrapped
                            // below 2π. For example, 1.5π becomes 2.5π, which wraps to 0.5π.
                            startEndPoint[0] = startEndPoint[1];
                            startEndPoint[1] = xyzTemp;
                            double dCutback = dblCutback[0];
                            dblCutback[0] = dblCutback[1];
                            dblCutback[1] = dCutback;

                            dRotAngle += Math.PI;
                            if (RvGeomFuncs.CompareDouble(dRotAngle, Math.PI * 2) >= 0)
                            {
                                dRotAngle -= (Math.PI * 2);
                            }
                        }
                    }
                    else
                    {
                        // Members of any other model type are skipped and stay untouched.
                        continue;
                    }

                    FamilyReplaceInfo famReplInfo = new FamilyReplaceInfo();
                    famReplInfo.ElemId = famInst.Id;
                    // This is the member's current symbol. It is the key used at the mapping
                    // lookup, not the target type.
                    famReplInfo.FamSymb = famInst.Symbol;
                    famReplInfo.ModelType = nModel;
                    // The points are stored in mm because the level heights below are compared in
                    // mm.
                    famReplInfo.StartPoint = RvGeomFuncs.FeetToMm(startEndPoint[0]);
                    famReplInfo.EndPoint = RvGeomFuncs.FeetToMm(startEndPoint[1]);
                    famReplInfo.RotAngle = dRotAngle;
                    famReplInfo.CutbackS = dblCutback[0];
                    famReplInfo.CutbackE = dblCutback[1];
                    FamilyReplaceInfoList.Add(famReplInfo);
                }
                // ---ファミリ定義情報 取得
            }

            // With nothing collected, the command returns Failed before any transaction starts.
            if (FamilyReplaceInfoList.Count <= 0)
            {
                return Autodesk.Revit.UI.Result.Failed;
            }

            // レベル取得
            SetLevelMgr();

            // 解析関連マネージャ取得
            AnalyticalToPhysicalAssociationManager analyManager = AnalyticalToPhysicalAssociationManager.GetAnalyticalToPhysicalAssociationManager(DbDoc);

            // 検索レベルの高さ関連変数
            double[] dblSearchLevelHeight = new double[2];

            bool bHStruct = SteelDefine.Instance.HStructFlg;
            bool bStandardColor = true;
            // RGB (255, 0, 255) is the colour applied to each new column.
            Color colorAnalysisColor = new Color((byte)255, (byte)0, (byte)255);
            ElementId nIdFillAnalysys = RvCommonFuncs.GetFillPatternId(DbDoc, RvCommonFuncs.STR_FILLPATTERN_ANALYSYS);

            // 正規トランザクション
            using (Transaction dbTrans = new Transaction(DbDoc, RvCommonFuncs.MenuCmdFamilyReplace))
            {
                // Failure避け用トランザクションハンドラ準備
                if (dbTrans.GetStatus() != TransactionStatus.Started)
                {
                    // トランザクションを明示的に作ってからなのに
                    dbTrans.Start();

                    // Failure避け用トランザクションハンドラを追加
                    RvCommonFuncs.CreateTransactionWarningSwallower(dbTrans, 3);
                }

                // The transaction is started just above and given the warning handler. Every
                // creation and deletion happens inside it and is committed once at the end. An
                // exception shows its message and rolls back all changes, and the command still
                // returns Succeeded.
                try
                {
                    foreach (FamilyReplaceInfo info in FamilyReplaceInfoList)
                    {
                        FamilyTypeReplaceInfo typeReplInfo;
                        // Members whose current type has no mapping entry are left as they are.
                        if (FamilySymbolMapping.TryGetValue(info.FamSymb.Id, out typeReplInfo))
                        {
                            SteelDefine.ModelType nExportModel = typeReplInfo.ModelType;
                            FamilySymbol famSymb = typeReplInfo.FamSymb;

                            if (nExportModel == SteelDefine.ModelType.Column || nExportModel == SteelDefine.ModelType.Post)
                            {
                                // ---柱系
                                string strBldKind = KIND_CONDITION_CLI.KC_OTHER.ToString();
                                string strBldKindType = KIND_CONDITION_CLI.KC_OTHER.ToString();

                                startEndPoint[0] = info.StartPoint;
                                startEndPoint[1] = info.EndPoint;
                                // 始終点の高さ(mm)
                                dblSearchLevelHeight[0] = startEndPoint[0].Z;
                                dblSearchLevelHeight[1] = startEndPoint[1].Z;

                                // レベルm_levelMgr
                                Level[] levels = new Level[2];
                                // Each end takes the level nearest to its height in mm.
                                levels[0] = LevelMgr.GetNearLevel(dblSearchLevelHeight[0]);
                                levels[1] = LevelMgr.GetNearLevel(dblSearchLevelHeight[1]);

                                // When both ends are nearest to the same level, the end closer to
                                // it keeps that level and the other end moves a level up or down.
                                // For example, with a level at 3000 and ends at 2900 and 3300, the
                                // distances are 100 and 300. The start keeps the level and the end
                                // takes the upper level. Equal distances move the start down.
                                if (levels[0].Id == levels[1].Id)
                                {
                                    // 同じレベルが取れた時
                                    double dTarget = RvGeomFuncs.FeetToMm(levels[0].Elevation);
                                    if (RvGeomFuncs.CompareDouble(Math.Abs(dTarget - dblSearchLevelHeight[0]), Math.Abs(dTarget - dblSearchLevelHeight[1])) < 0)
                                    {
                                        // 始点の方が近いので終点を上のレベルへ
                                        levels[1] = LevelMgr.GetUpperLevel(levels[0]);
                                    }
                                    else
                                    {
                                        // 終点の方が近いので始点を下のレベルへ
                                        levels[0] = LevelMgr.GetLowerLevel(levels[1]);
                                    }
                                }

                                // When there is no upper or lower level, the member is skipped and
                                // the original is not deleted.
                                if (levels[0] == null || levels[1] == null)
                                {
                                    continue;
                                }

                                // The heights become offsets in mm from each end's chosen level.
                                dblSearchLevelHeight[0] = startEndPoint[0].Z - RvGeomFuncs.FeetToMm(levels[0].Elevation);
                                dblSearchLevelHeight[1] = startEndPoint[1].Z - RvGeomFuncs.FeetToMm(levels[1].Elevation);

                                SteelColm steelColm = new SteelColm();
                                // When the column cannot be created, the member is skipped and the
                                // original is kept.
                                if (!steelColm.CreateInstance(DbDoc, famSymb,
                                     levels[0], levels[1],
                                     startEndPoint[0], startEndPoint[1],
                                     1, 1,
                                     dblSearchLevelHeight[0], dblSearchLevelHeight[1],
                                     info.RotAngle, strBldKind, strBldKindType))
                                {
                                    continue;
                                }

                                // 解析モデルが作成されている場合
                                AnalyticalElement anaE;
                                // Only a member that already has an analytical element gets the
                                // association and role updates below.
                                RvGeomFuncs.GetAnalyticalElement(DbDoc, analyManager, info.ElemId, out anaE);
                                if (anaE != null)
                                {
                                    // 変換前に解析モデルと関連部材を切る
                                    analyManager.RemoveAssociation(info.ElemId);

                                    // Hストラット解析モデル対応（ForRevit対応用）
                                    anaE.StructuralRole = AnalyticalStructuralRole.StructuralRoleColumn;

                                    // 解析モデルと新規作成した部材を関連付け
                                    analyManager.AddAssociation(anaE.Id, steelColm.FamilyInstance.Id);
                                }

                                // 両端ピン
                                steelColm.SetAnalyticalRelease(0, ReleaseType.Pin);
                                // Both ends of the new column, index 0 and index 1, are released
                                // as pins.
                                steelColm.SetAnalyticalRelease(1, ReleaseType.Pin);

                                // フィルタ色
                                RvCommonFuncs.SetFamilyColor(DbDoc.ActiveView, steelColm.FamilyInstance.Id, colorAnalysisColor, nIdFillAnalysys);
                                // ---柱系
                            }
                            else if (nExportModel == SteelDefine.ModelType.Girder
                                  || nExportModel == SteelDefine.ModelType.Beam
                                  || nExportModel == SteelDefine.ModelType.Brace)
                            {
                                // ---梁系
                                // 変換元の削除のみ行う
                            }
                            else
                            {
                                // Model types other than column, post, girder, beam or brace are
                                // skipped without deleting the original. Girder, beam and brace
                                // entries only delete the original.
                                continue;
                            }

                            // 変換元の部材を削除
                            DbDoc.Delete(info.ElemId);
                        }
                    }

                    // All replacements are committed together, so an exception during any member
                    // undoes every earlier one in this run.
                    dbTrans.Commit();
                }
                catch (Exception ex)
                {
                    RvMessageBox.Error(String.Format("ファミリ変換で例外が発生：{0}", ex.Message));
                    dbTrans.RollBack();
                }
            }


            // Succeeded is returned even when the transaction was rolled back after an exception.
            return Autodesk.Revit.UI.Result.Succeeded;
        }

        // ファミリ変換対象情報
        public class FamilyReplaceInfo
        {
            // インスタンスの要素ID
            private ElementId m_ElemId;
            /// <summary>
            /// This is the id of the member to replace, and it is deleted once the replacement is
            /// done.
            /// </summary>
            public ElementId ElemId
            {
                get { return m_ElemId; }
                set { this.m_ElemId = value; }
            }

            // 変換後ファミリ定義
            private FamilySymbol m_FamilySymbol = null;
            /// <summary>
            /// This holds the member's own symbol, which is used as the mapping key.
            /// </summary>
            public FamilySymbol FamSymb
            {
                get { return m_FamilySymbol; }
                set { this.m_FamilySymbol = value; }
            }
            // 変換後ファミリ定義種別
            private SteelDefine.ModelType m_ModelType;
            /// <summary>
            /// This is the model type read from the source member. It decides whether its rotation
            /// and cutbacks are captured.
            /// </summary>
            public SteelDefine.ModelType ModelType
            {
                get { return m_ModelType; }
                set { this.m_ModelType = value; }
            }
            // 始点
            private XYZ m_XYZStart;
            /// <summary>
            /// The start point is in mm. For girders, beams and braces it is the lower end after
            /// the swap.
            /// </summary>
            public XYZ StartPoint
            {
                get { return m_XYZStart; }
                set { this.m_XYZStart = value; }
            }
            // 終点
            private XYZ m_XYZEnd;
            public XYZ EndPoint
            {
                get { return m_XYZEnd; }
                set { this.m_XYZEnd = value; }
            }

            // 始点側の切り欠き長さ
            private double m_dblCutbackS;
            /// <summary>
            /// Cutbacks are swapped together with the ends, so each stays paired with its point.
            /// </summary>
            public double CutbackS
            {
                get { return m_dblCutbackS; }
                set { this.m_dblCutbackS = value; }
            }
            // 終点側の切り欠き長さ
            private double m_dblCutbackE;
            public double CutbackE
            {
                get { return m_dblCutbackE; }
                set { this.m_dblCutbackE = value; }
            }
            // 回転量
            private double m_dblRotAngle;
            /// <summary>
            /// The rotation comes from GetRotate, plus π when the ends were swapped.
            /// </summary>
            public double RotAngle
            {
                get { return m_dblRotAngle; }
                set { this.m_dblRotAngle = value; }
            }

            /// <summary>
            /// The constructor sets defined defaults: zero points, no model type and zero amounts.
            /// </summary>
            public FamilyReplaceInfo()
            {
                this.m_ElemId = null;
                this.m_FamilySymbol = null;
                this.m_ModelType = SteelDefine.ModelType.None;
                this.m_XYZStart = XYZ.Zero;
                this.m_XYZEnd = XYZ.Zero;
                this.m_dblCutbackS = 0;
                this.m_dblCutbackE = 0;
                this.m_dblRotAngle = 0;
            }
        }

        //ファミリ変換対象の情報
        public class FamilyTypeReplaceInfo
        {
            // 情報
            private FamilySymbol m_FamilySymbol;
            /// <summary>
            /// This is the target symbol the new instance is created from.
            /// </summary>
            public FamilySymbol FamSymb
            {
                get { return m_FamilySymbol; }
                set { this.m_FamilySymbol = value; }
            }
            private SteelDefine.ModelType m_ModelType;
            /// <summary>
            /// This model type chooses the branch at replacement time. Entries from the dialog
            /// always carry Post.
            /// </summary>
            public SteelDefine.ModelType ModelType
            {
                get { return m_ModelType; }
                set { this.m_ModelType = value; }
            }

            /// <summary>
            /// Both fields start unset, so the caller must fill them before the entry is used.
            /// </summary>
            public FamilyTypeReplaceInfo()
            {
                this.m_FamilySymbol = null;
                this.m_ModelType = SteelDefine.ModelType.None;
            }
        }
    }
}
