/*
 * Converts brace families that have a matching STB brace member into edited brace steel. Matching
 * pairs are collected and an EditInfo is built for each brace before anything is modified. A fixed
 * sequence of per-brace passes then runs through EditBracesMain, each in its own transaction with
 * one retry that skips the elements reported by the failure handler. The order is: clear web
 * offsets, rotate, judge the edge cut, then the optional cutback pre-pass and cutback, then the
 * base plate. The EditInfo list is shared by every pass, and the edge-cut judgment writes bEdgeCut
 * and sePnt, which the cutback passes read afterwards.
 */
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using CalStbCLI;
using CreateSteelDetail.Properties;
using RvCommon;
using RvGeom;
using static CreateSteelDetail.SteelCommonConst;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media.Animation;
using System.Xml.Linq;
using System.Xml.XPath;

namespace CreateSteelDetail
{
    /// <summary>
    /// ブレースファミリ取り込みのメイン処理クラス
    /// </summary>
    partial class SteelImport : SteelCommandBase, IDisposable
    {
        #region プロパティ
        #endregion

        #region ブレース 編集・登録
        /// <summary>
        /// ブレースファミリからブレース鉄骨データに変換。
        /// </summary>
        /// <param name="prgBar">プログレスバー</param>
        /// <param name="nEndPos">次の進捗バーの表示位置</param>
        /// <returns>
        /// 成功時 true
        /// </returns>
        private bool EditBraces(RvTreadProgressBar prgBar, int nEndPos, SteelFrameAllowJoint frameJoint, List<FamilyInstance> allElems)
        {
            // Each pass reassigns bResult, so the value returned is the result of the last step
            // that ran.
            bool bResult = true;

            #region 処理対象収集

            // 登録するブレース鉄骨
            List<CCalStbBraceCLI> stbBraces = new List<CCalStbBraceCLI>();
            // stbBraces and steelBraces are filled side by side. Index i in both lists refers to
            // the same brace, and EditBracesGetInfo and EditBracesMain rely on that alignment.
            List<SteelBrace> steelBraces = new List<SteelBrace>();

            // 登録するブレース鉄骨数
            int nCnt = EditBracesCollect(stbBraces, steelBraces, null);

            #endregion // 処理対象収集

            // When no STB brace has a family there is nothing to edit, so this returns success
            // before any model change.
            if (nCnt == 0) {
                return true;
            }

            LogTraceDateAndMemory(false, SteelLogOut.HeaderEditBrace,
                "【ブレース編集開始】({0}本)", nCnt);

            // 鉄骨を書き出し対象外にする。
            EditFrameAllowJoint(frameJoint, allElems, false, false);

            #region スラブブレースの補助線情報取得

            // ブレースファミリの情報を取得後、編集を行うと情報が
            // 壊れてしまうため情報を先に取得します。
            List<EditInfo> editInfos = new List<EditInfo>();

            // 上記以外のブレース鉄骨情報のサブデータを設定する
            nCnt = EditBracesGetInfo(stbBraces, steelBraces, editInfos);
            // The count includes null entries for braces whose end points could not be resolved,
            // so it matches the number of collected braces. Every pass skips those null entries.
            if (nCnt == 0) {

                return true;
            }

            #endregion // スラブブレースの補助線情報取得

            // リトライ時のスキップ対象ID情報
            HashSet<ElementId> skipElementIds = new HashSet<ElementId>();

            #region ブレース端部出幅クリア(前処理)
            // First pass: only H braces have their web offsets zeroed. skipElementIds is handed to
            // EditBracesMain so its retry can add the failing IDs to it.
            bResult = EditBracesMain(prgBar, steelBraces, editInfos, skipElementIds,
                EditBraceClearDehaba, "ブレース端部出幅クリア");
            if (prgBar.Canceled) {
                // プログレスバーのキャンセルで処理中断
                return bResult;
            }
            #endregion // ブレース端部出幅クリア(前処理)

            // The skip set is cleared before each pass, so elements that failed in one pass are
            // still tried in the next.
            skipElementIds.Clear();

            #region ブレース断面回転
            // Second pass: applies the dRotate value that EditBracesCreateEditInfo computed before
            // any edit was made.
            bResult = EditBracesMain(prgBar, steelBraces, editInfos, skipElementIds,
                EditBraceRotate, "ブレース断面回転");
            if (prgBar.Canceled) {
                // プログレスバーのキャンセルで処理中断
                return bResult;
            }
            #endregion // ブレース断面回転

            // Calls EditFrameAllowJoint again with true, the opposite of the false call made
            // before the first pass.
            EditFrameAllowJoint(frameJoint, allElems, true, false);
            // Edge-cut judgment only reads geometry and fills EditInfo and DicBraceDtl, so it
            // needs no transaction. It must run after rotation and before the cutback passes,
            // which act only on braces it marked with bEdgeCut.
            EditBraceJudgeEdgeCut(steelBraces, editInfos);

            // Both cutback passes run only when the column/brace creation flag is set. The
            // pre-pass has to commit first, because the main cutback re-reads the solid line that
            // the pre-pass changed.
            if (EditCreateFlagMgr.Get((int)SteelCreate.RecCreateColmBrace)) {


                #region カットバック事前処理
                skipElementIds.Clear();
                bResult = EditBracesMain(prgBar, steelBraces, editInfos, skipElementIds,
                    EditBraceCutbackPre, "ブレース端部調整事前処理");
                if (prgBar.Canceled) {
                    // プログレスバーのキャンセルで処理中断
                    return bResult;
                }
                #endregion // カットバック事前処理

                #region カットバック
                skipElementIds.Clear();
                bResult = EditBracesMain(prgBar, steelBraces, editInfos, skipElementIds,
                    EditBraceCutback, "ブレース端部調整");
                if (prgBar.Canceled) {
                    // プログレスバーのキャンセルで処理中断
                    return bResult;
                }
                #endregion // カットバック
            }

            // Base plate editing runs only when the base plate creation flag is set.
            if (EditCreateFlagMgr.Get((int)SteelCreate.RecCreateBasePlate)) {

                #region ベースplの張り出し編集
                skipElementIds.Clear();
                bResult = EditBracesMain(prgBar, steelBraces, editInfos, skipElementIds,
                    EditBraceBasePlate, "ベースPL編集");
                if (prgBar.Canceled) {
                    // プログレスバーのキャンセルで処理中断
                    return bResult;
                }
                // The bolt family symbol result replaces bResult, so a failure in the base plate
                // pass is not reported once this step succeeds.
                bResult = EditColumsSetBoltFamilySymbol();
                #endregion // ベースplの張り出し編集

            }

            return bResult;
        }


        #region ブレースファミリ鉄骨情報取得
        /// <summary>
        /// ブレースファミリ鉄骨情報取得
        /// </summary>
        /// <param name="stbBraces">STB部材情報(出力)</param>
        /// <param name="steelBraces">ブレースファミリ情報(出力)</param>
        /// <param name="elements">スラブブレースファミリ情報(出力)</param>
        /// <returns>登録するブレース鉄骨数</returns>
        private Int32 EditBracesCollect(IList<CCalStbBraceCLI> stbBraces,
                IList<SteelBrace> steelBraces, IList<FamilyInstance> elements)
        {
            // ブレース鉄骨
            foreach (var stbMem in m_stbModel.GetMembers().GetBraces().GetBraces()) {

                // ブレースファミリが取得できない場合は対象外
                SteelBrace steelbrace = GetSteelBrace(stbMem);
                // Members without a resolvable brace family are skipped, so none of the output
                // lists ever holds an entry for them.
                if (steelbrace == null) {
                    continue;
                }

                // Each output list is optional: passing null skips filling it, while the STB
                // member loop still runs.
                if (stbBraces != null) {
                    // STB部材情報
                    stbBraces.Add(stbMem);
                }

                if (steelBraces != null) {
                    // ブレースファミリ情報
                    steelBraces.Add(steelbrace);
                }

                if (elements != null) {
                    // Only slope braces have their family instance added to elements. Other braces
                    // still go into the other two lists.
                    if (steelbrace.IsSlopeBrace()) {
                        // スラブブレースの場合、補助線情報取得する(撤回9/2)
                        elements.Add(steelbrace.FamilyInstance);
                    }
                }
            }

            // The count comes from the first non-null list in the order steelBraces, stbBraces,
            // elements. For example, if only elements is given and 3 of 5 braces are slope braces,
            // the result is 3.
            int nCnt = 0;
            if (steelBraces != null) {
                nCnt = steelBraces.Count;
            } else if (stbBraces != null) {
                nCnt = stbBraces.Count;
            } else if (elements != null) {
                nCnt = elements.Count;
            }
            return nCnt;
        }
        #endregion // ブレースファミリ鉄骨情報取得

        #region ブレースファミリ編集情報取得
        /// <summary>
        /// ブレースファミリ編集情報取得
        /// </summary>
        /// <param name="stbBraces">STB部材情報</param>
        /// <param name="steelBraces">ブレースファミリ情報</param>
        /// <param name="editInfos">ブレースファミリ編集情報(出力)</param>
        /// <returns>登録するブレース鉄骨数</returns>
        private Int32 EditBracesGetInfo(IList<CCalStbBraceCLI> stbBraces,
                IList<SteelBrace> steelBraces, IList<EditInfo> editInfos)
        {
            // steelBraces must have at least stbBraces.Count entries in the same order, because
            // they are indexed together.
            for (Int32 i = 0; i < stbBraces.Count; i++) {

                // STB部材情報
                CCalStbBraceCLI stbBrace = stbBraces[i];

                // ブレースファミリ情報
                SteelBrace steelbrace = steelBraces[i];

                // A null result (end points not found) is still added, so that editInfos stays
                // index-aligned with steelBraces.
                EditInfo editInfo = EditBracesCreateEditInfo(stbBrace, steelbrace);
                editInfos.Add(editInfo);
            }

            return editInfos.Count;
        }

        /// <summary>
        /// ブレースファミリ編集情報取得
        /// </summary>
        /// <param name="stbBrace">STB部材情報</param>
        /// <param name="steelbrace">ブレースファミリ情報</param>
        /// <returns>ブレースファミリ編集情報</returns>
        public EditInfo EditBracesCreateEditInfo(CCalStbBraceCLI stbBrace, SteelBrace steelbrace)
        {
            Int32 iret;
            // EditInfo collects everything the later passes need: rotation, end points, cut
            // vectors, gusset thickness and the gusset joint properties.
            EditInfo editInfo = new EditInfo();

            // STB部材情報
            editInfo.stbBrace = stbBrace;

            // STB断面情報
            Int32 nIdSection = stbBrace.GetIdSection();
            // Section IDs of zero or less leave stbSecBraceS null. EditBraceBasePlate then finds
            // no section symbol for this brace.
            if (nIdSection > 0) {
                editInfo.stbSecBraceS = m_stbModel.GetSections().GetSecBraceS(nIdSection);
            }
            editInfo.nType = SteelDefine.ModelType.Brace;

            // 構造用途（S25）
            int structUsage = (int)steelbrace.GetParamInstanceStructUsage();
            // ファミリ定義の取得
            SteelDefine.FamilyDefine famDef = SteelDefine.Instance.GetFamilyDefine(steelbrace.FamilyInstance);

            #region ブレースファミリ情報
            // ブレースファミリ 設定回転角
            editInfo.dBefRotate = editInfo.dRotate = steelbrace.GetStructuralBendDirAngle();
            #endregion // ブレースファミリ情報

            // 端点の方向ベクトル
            XYZ vec = new XYZ();

            #region 端点の情報
            // dBefRotate and dRotate both start as the family's bend direction angle. Only dRotate
            // is corrected below, and EditBraceRotate writes it back only when the two differ.
            long nIdJoint = 0;
            Double dPitch = 0.0;
            Double dWidth = 0.0;
            XYZ basePos = XYZ.Zero;
            XYZ baseVecNormal = XYZ.Zero;
            XYZ baseVecUp = XYZ.Zero;
            XYZ[] baseVecs = new XYZ[3];

            // 端点情報を取得する
            iret = GetJointInfoExtProperty(stbBrace, 0, 0,
                ref nIdJoint, ref basePos, ref baseVecs[0], ref baseVecs[1], ref baseVecs[2],
                ref baseVecNormal, ref baseVecUp, ref dPitch, ref dWidth);

            // 端点情報が取得出来ない場合は終端情報でのチェック
            if (iret != 0) {
                // Of all these joint outputs, only baseVecs[2] is used below, as the direction
                // that is projected onto the brace's plane.
                iret = GetJointInfoExtProperty(stbBrace, 0, 1,
                    ref nIdJoint, ref basePos, ref baseVecs[0], ref baseVecs[1], ref baseVecs[2],
                    ref baseVecNormal, ref baseVecUp, ref dPitch, ref dWidth);
            }

            // If neither joint query succeeded, the rotation correction is skipped and dRotate
            // keeps the family's own angle.
            if (iret == 0) {
                // p3a and p3b receive the centre/centre end points of the solid's justification
                // line. They give the brace axis vecG.
                XYZ verNormal, verUp, p3a, p3b = null;
                iret = steelbrace.GetSolidJustificationLine(out p3a, out p3b,
                    ZJustification.Center, YJustification.Center, XYZ.BasisX);

                // A non-zero return, or both end points missing, counts as failure. This skips the
                // rotation correction.
                if ((iret != 0) || ((p3a == null) && (p3b == null))) {
                    iret = 1;
                }

                // GetLocationPoint supplies two points whose normalized direction vecL is used
                // later to build the plane normal vec_norm.
                if ((iret == 0) && (steelbrace.GetLocationPoint(out verNormal, out verUp))) {

                    // ブレースファミリ位置情報
                    XYZ vecL = RvGeomFuncs.GetNormalVector(verNormal, verUp);

                    // 2D継手情報
                    XYZ vecG = RvGeomFuncs.GetNormalVector(p3a, p3b);

                    // 補助線の方向ベクトル
                    XYZ base_vec = XYZ.Zero;

                    // The brace transform's BasisY and BasisZ are the two local section axes that
                    // the projected joint vector is measured against.
                    Transform trans = steelbrace.GetTransform();
                    XYZ vec_norm = XYZ.Zero; // 法線ベクトル

                    // 面に射影した法線ベクトルの算出
                    if (RvGeomFuncs.GetPlaneProjectVec(baseVecs[2],
                        vecG, ref vec)) {

                        // Comparing the absolute dot products with local Z and local Y picks the
                        // axis that the projected vector lies closer to.
                        Double dist0, dist1;

                        // ブレースのローカルＺ方向の内積
                        dist0 = vec.DotProduct(trans.BasisZ);

                        // ブレースのローカルＹ方向との内積
                        dist1 = vec.DotProduct(trans.BasisY);

                        // 補助線の方向ベクトルを算出
                        base_vec = trans.BasisZ;
                        // Y is chosen only when |dist0| is smaller than |dist1| beyond AlwVec. For
                        // example, a projected vector (local Y 0.8, Z 0.6) gives dist0 0.6 and
                        // dist1 0.8, so BasisY is chosen.
                        if (RvGeomFuncs.CompareDouble(Math.Abs(dist0), Math.Abs(dist1), RvGeomFuncs.AlwVec) < 0) {
                            // Ｙ方向ベクトル
                            base_vec = trans.BasisY;
                        }

                        // 内積で方向を正規化
                        if (RvGeomFuncs.CompareDouble(base_vec.DotProduct(vec), 0) < 0) {
                            // After this flip, vec makes a non-negative dot product with base_vec,
                            // so AngleTo gives an angle between 0 and π/2 instead of up to π.
                            vec = vec.Negate();
                        }

                        // ブレースの補助線との面の法線ベクトル
                        vec_norm = vecL.CrossProduct(vec);

                        // 補助線の回転角を算出
                        Double angle = base_vec.AngleTo(vec);

                        // The sign of vec_norm·base_vec sets the turn direction. For example, an
                        // angle of 0.1 rad with a negative dot product lowers dRotate by 0.1.
                        if (!RvGeomFuncs.IsZero(Math.Abs(angle))) {
                            // 回転
                            if (RvGeomFuncs.CompareDouble(vec_norm.DotProduct(base_vec), 0) < 0) {
                                editInfo.dRotate -= angle;
                            } else {
                                editInfo.dRotate += angle;
                            }
                        }
                    }
                }
            }
            #endregion // 端点の情報

            // 端部の情報取得 
            if (!GetBracePoint(stbBrace, out editInfo.nIdNode, out editInfo.offset, out editInfo.seNodeMM, out editInfo.sePntMM)) {

                // 始終端点の情報取得失敗
                LogTrace(true, SteelLogOut.HeaderEditBrace,
                    "ブレース[{0}]の端点情報取得に失敗しました。節点ID[{1}][{2}]",
                    steelbrace.FamilyInstance.Id, editInfo.nIdNode[0], editInfo.nIdNode[1]);
                // A null EditInfo marks this brace as unusable: every later pass and the edge-cut
                // judgment skip it.
                return null;
            }

            // sePntMM holds the converted end points in millimetres. sePnt is the same pair in
            // feet for use against Revit geometry.
            editInfo.sePnt = RvGeomFuncs.MmToFeet(editInfo.sePntMM);

            editInfo.anaPntMM = new XYZ[2];
            // Analytical end points, in millimetres, are compared with the STB nodes to detect a
            // reversed member.
            steelbrace.GetAnalyticalPoint(out editInfo.anaPntMM[0], out editInfo.anaPntMM[1], true);

            // IsNodeReverse takes sePnt by ref and may reassign it. Its reversal flag is what gets
            // stored in DicBraceDtl later.
            editInfo.bReverse = IsNodeReverse(steelbrace, editInfo.seNodeMM, editInfo.anaPntMM, ref editInfo.sePnt);

            // 切り欠きベクトル
            for (int index = 0; index < 2; ++index) {
                // The extended-property key is formatted per end from START_END, so index 0 reads
                // the start cut vector and index 1 the end cut vector.
                string cutv = String.Format(SteelCommonConst.ExtPropertyKey.EDGE_CUTV,
                    SteelCommonConst.ExtPropertyKey.START_END[index]);
                editInfo.cutv[index] = GetExtPropPoint(stbBrace, cutv);
                // Without a stored cut vector, the direction from sePnt[0] to sePnt[1] is used. It
                // is negated for the start, so the two ends get opposite vectors.
                if (editInfo.cutv[index] == null) {
                    editInfo.cutv[index] = RvGeomFuncs.GetNormalVector(editInfo.sePnt[0], editInfo.sePnt[1]);
                    if (index == 0) {
                        editInfo.cutv[index] = editInfo.cutv[index].Negate();
                    }
                }
                // Both vectors are normalized because the cutback pass uses them as plane normals
                // for distance measurement.
                editInfo.cutv[index] = editInfo.cutv[index].Normalize();
            }

            // ガセットプレート厚
            editInfo.dGusThick = RvGeomFuncs.AlwPnt;

            // Both gusset joint properties are kept. EditBraceJudgeEdgeCut later replaces only the
            // ends whose property is null with the family's solid end.
            editInfo.stbExtPropIdGusJntSt =
                    stbBrace.GetExtProperty(SteelCommonConst.ExtPropertyKey.ID_GUSJNT_START, SteelCommandBase.m_sStbExtIdentifier);
            editInfo.stbExtPropIdGusJntEd =
                    stbBrace.GetExtProperty(SteelCommonConst.ExtPropertyKey.ID_GUSJNT_END, SteelCommandBase.m_sStbExtIdentifier);
            CCalStbExtPropertyCLI stbExtPropGusJnt = editInfo.stbExtPropIdGusJntSt;
            // The start gusset joint is preferred; the end joint is used only when the start has
            // none.
            if (stbExtPropGusJnt == null) {
                stbExtPropGusJnt = editInfo.stbExtPropIdGusJntEd;
            }

            // The joint looked up here only adds its plate thickness to dGusThick, which starts at
            // AlwPnt and later serves as the overlap tolerance.
            CCalStbJointCLI stbJointGus = null;
            if (stbExtPropGusJnt != null) {
                Int32 nIdGus = stbExtPropGusJnt.GetIntValue();
                stbJointGus = GetStbJoint(nIdGus);
            }

            // ブレースの継手は組み立て鉄骨
            if ((stbJointGus != null) &&
                    stbJointGus.GetKind().CompareTo(CCalStbConstCLI.STB_JOINT_KIND_SECSTEEL_CLI) == 0) {
                // Each recognised joint kind adds its own thickness. Any other kind, or no joint
                // at all, leaves dGusThick at AlwPnt.
                CCalStbJointBraceSecSteelCLI stbJoint = (CCalStbJointBraceSecSteelCLI)stbJointGus;
                editInfo.dGusThick += stbJoint.GetThick();

            } else if ((stbJointGus != null) &&
                    stbJointGus.GetKind().CompareTo(CCalStbConstCLI.STB_JOINT_KIND_BAR_CLI) == 0) {
                CCalStbJointBraceBarCLI stbJoint = (CCalStbJointBraceBarCLI)stbJointGus;
                editInfo.dGusThick += stbJoint.GetThick();

            } else if ((stbJointGus != null) &&
                    stbJointGus.GetKind().CompareTo(CCalStbConstCLI.STB_JOINT_KIND_CT_CLI) == 0) {
                CCalStbJointGussetCTCLI stbJoint = (CCalStbJointGussetCTCLI)stbJointGus;
                editInfo.dGusThick += stbJoint.GetThick();

            } else if ((stbJointGus != null) &&
                    stbJointGus.GetKind().CompareTo(CCalStbConstCLI.STB_JOINT_KIND_CROSS_CLI) == 0) {

                // The cross-section kind has no thickness getter of its own, so the thickness
                // comes from the gusset end plate through GetStbPlateInfo.
                int nIdPlateGus = ((CCalStbJointBraceCrossSectionCLI)stbJointGus).GetIdPlateGusEnd();

                string strName_tmp = string.Empty;
                Material matId_tmp = null;
                RvPolygon rvPoly_tmp = null;
                Double dThick_tmp = 0.0;
                Double dWidth_tmp = 0.0;
                Double dHeight_tmp = 0.0;

                // Only dThick_tmp is used. The name, material, outline and size outputs are filled
                // but ignored.
                GetStbPlateInfo(ref strName_tmp, ref matId_tmp, ref rvPoly_tmp, ref dThick_tmp, ref dWidth_tmp, ref dHeight_tmp, nIdPlateGus);

                editInfo.dGusThick += dThick_tmp;

            } else if ((stbJointGus != null) &&
        stbJointGus.GetKind().CompareTo(CCalStbConstCLI.STB_JOINT_KIND_PLT_CLI) == 0) {

                CCalStbJointBracePLTCLI stbJoint = (CCalStbJointBracePLTCLI)stbJointGus;
                editInfo.dGusThick += stbJoint.GetThick();
            }

            // The returned info has no edge-cut decision yet. bEdgeCut and bBraceEqual are set
            // later by EditBraceJudgeEdgeCut.
            return editInfo;
        }
        #endregion // ブレースファミリ編集情報取得

        #region ブレースファミリ鉄骨データ編集
        /// <summary>
        /// ブレースファミリ鉄骨データ編集
        /// </summary>
        /// <param name="prgBar">プログレスバー</param>
        /// <param name="steelBraces">ブレース・ガセットプレートファミリ情報</param>
        /// <param name="editInfos">ブレース編集情報</param>
        /// <param name="skipElementIds">エラー時のスキップ対象要素ID集合</param>
        /// <param name="func">個別処理のメソッド</param>
        /// <param name="funcName">個別処理の名称</param>
        /// <returns>ブレースファミリ編集情報作成結果(成功時true)</returns>
        private bool EditBracesMain(RvTreadProgressBar prgBar, IList<SteelBrace> steelBraces,
                 IList<EditInfo> editInfos, ISet<ElementId> skipElementIds,
                 EditBraceDelegate func, string funcName)
        {
            // Stays true unless errors remain after the single retry.
            bool bResult = true;

            // isRetry limits the loop below to two attempts.
            bool isRetry = false;
            int nCnt = steelBraces.Count;

            string subTransactionName = SteelLogOut.HeaderEditBrace;
            LogTraceDateAndMemory(false, SteelLogOut.HeaderEditBrace,
                "【{0}開始】({1}本)", funcName, nCnt);

            // プログレスバー
            string progressMsg = Resources.IMP_PROG_EDIT_BRACE + "[" + funcName + "中]";
            // The sub range runs from 0 to the brace count, and SubStep is called once per brace
            // on each attempt.
            prgBar.SetSubRange(progressMsg, 0, nCnt, 0);

            // The loop runs at most twice: once normally, and once more with the failing elements
            // skipped.
            while (true) {
                // Each attempt opens a new transaction. The failure handler attached to it records
                // the element IDs that Revit reports as failing, which is read after Commit.
                using (Transaction trans = new Transaction(DbDoc, funcName)) {
                    var failHandler = RvCommon.RvCommonFuncs.CreateFailureHandler(
                            trans, SteelLogOut.Instance, subTransactionName);

                    trans.Start();

                    #region 要素単位の編集

                    for (int i = 0; i < nCnt; ++i) {
                        // プログレスバー更新
                        prgBar.SubStep();
                        if (prgBar.Canceled) {
                            // プログレスバーのキャンセルで処理中断
                            trans.RollBack();
                            // Cancelling rolls back every edit of this pass and returns true.
                            // Callers detect the cancel through prgBar.Canceled.
                            return true;
                        }

                        // ブレースファミリ情報
                        SteelBrace steel = steelBraces[i];

                        // 編集情報
                        EditInfo editInfo = editInfos[i];
                        // Null infos (end points not found) and IDs that failed in the first
                        // attempt are skipped.
                        if ((editInfo != null) && !skipElementIds.Contains(steel.FamilyInstance.Id)) {

                            // A false return is only logged. It does not end the pass or change
                            // bResult.
                            if (!func.Invoke(steel, editInfo)) {
                                // 編集エラーログ
                                LogTrace(true, subTransactionName,
                                        "ブレース[{0}]の{1}に失敗しました。", steel.FamilyInstance.Id, funcName);
                            }
                        }
                    }
                    #endregion // 要素単位の編集
                    // Failures that Revit reports during Commit are collected by the failure
                    // handler. They are checked next to decide whether to retry.
                    trans.Commit();

                    #region リトライ処理
                    // On the first failure, the offending IDs join the skip set and the loop
                    // restarts. A new transaction then re-runs the pass for all other braces.
                    if (0 < failHandler.ErrorElementIds.Count) {
                        if (!isRetry) {
                            foreach (var elementId in failHandler.ErrorElementIds) {
                                skipElementIds.Add(elementId);
                            }
                            LogTrace(false, subTransactionName, "リトライ開始 スキップ要素数:"
                                + skipElementIds.Count.ToString());
                            isRetry = true;
                            continue;
                        } else {
                            // リトライしてもエラーが残る
                            bResult = false;
                            // On the second attempt, the remaining errors make the result false,
                            // but what was committed stays.
                            LogTrace(true, subTransactionName, "リトライ後もエラー発生 エラー要素数:"
                                + failHandler.ErrorElementIds.Count.ToString());
                        }
                    }
                    #endregion // リトライ処理
                }
                // Reached after a clean commit or after the retry attempt; it ends the loop.
                break;
            }
            return bResult;
        }
        #endregion // ブレースファミリ鉄骨データ編集

        #region ブレース鉄骨データ編集個別処理
        /// <summary>
        /// ブレースファミリ鉄骨データ編集個別処理(出幅クリア)
        /// </summary>
        /// <param name="steelbrace">ブレースファミリ情報</param>
        /// <param name="editInfo">ブレース編集情報</param>
        /// <returns>ブレースファミリ鉄骨データ編集結果(成功時true)</returns>
        private bool EditBraceClearDehaba(SteelBrace steelbrace, EditInfo editInfo)
        {
            // Only H braces have web offsets. Every other brace returns true with no change.
            if (steelbrace.IsHBrace()) {

                // The sub-transaction sits inside EditBracesMain's transaction, so an exception in
                // one brace can be rolled back without losing the others.
                SubTransaction subTrans = null;
                using (subTrans = new SubTransaction(DbDoc)) {
                    if (subTrans != null) {
                        subTrans.Start();
                    }
                    try {

                        #region ｬファミリパラメータの設定 ウェブ出幅

                        // ウェブ出幅
                        if (!steelbrace.SetParamStartWebDehaba(0.0)) {

                            // パラメータ取得失敗
                            LogTraceDebug(SteelLogOut.HeaderEditBrace, "ファミリインスタンス[{0} ID:{1}]の「始端ウェブ出幅」パラメータのクリアに失敗",
                                steelbrace.FamilyInstance.Symbol.Name, steelbrace.FamilyInstance.Id);
                        }
                        // Failing to set either offset is only logged. The sub-transaction still
                        // commits and the method returns true.
                        if (!steelbrace.SetParamEndWebDehaba(0.0)) {

                            // パラメータ取得失敗
                            LogTraceDebug(SteelLogOut.HeaderEditBrace, "ファミリインスタンス[{0} ID:{1}]の「終端ウェブ出幅」パラメータのクリアに失敗",
                                steelbrace.FamilyInstance.Symbol.Name, steelbrace.FamilyInstance.Id);
                        }
                        #endregion // ファミリパラメータの設定 ウェブ出幅

                        if (subTrans != null) {
                            subTrans.Commit();
                        }

                    } catch (Exception exc) {
                        // ログ出力
                        LogTraceDebug(SteelLogOut.HeaderEditBrace, exc.Message);
                        // Rolls back this brace's changes and reports false, which EditBracesMain
                        // logs as a failed edit.
                        if (subTrans != null) { subTrans.RollBack(); }
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// ブレースファミリ鉄骨データ編集個別処理(断面回転)
        /// </summary>
        /// <param name="steelbrace">ブレースファミリ情報</param>
        /// <param name="editInfo">ブレース編集情報</param>
        /// <returns>ブレースファミリ鉄骨データ編集結果(成功時true)</returns>
        private bool EditBraceRotate(SteelBrace steelbrace, EditInfo editInfo)
        {
            // The family's rotation is written only when the corrected angle differs from the
            // original beyond CompareDouble's tolerance.
            if (RvGeomFuncs.CompareDouble(editInfo.dBefRotate, editInfo.dRotate) != 0) {

                SubTransaction subTrans = null;
                using (subTrans = new SubTransaction(DbDoc)) {
                    if (subTrans != null) {
                        subTrans.Start();
                    }
                    try {

                        #region ｬファミリパラメータの設定 回転

                        // 回転
                        steelbrace.SetRotate(editInfo.dRotate);

                        #endregion // ファミリパラメータの設定 回転

                        if (subTrans != null) {
                            subTrans.Commit();
                        }

                    } catch (Exception exc) {
                        // ログ出力
                        LogTraceDebug(SteelLogOut.HeaderExportCommon, exc.Message);
                        if (subTrans != null) { subTrans.RollBack(); }
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// ブレースファミリ鉄骨データ編集個別処理(エッジカット判定)
        /// </summary>
        /// <param name="steelbraces">ブレースファミリ情報</param>
        /// <param name="editInfos">ブレース編集情報</param>
        private void EditBraceJudgeEdgeCut(IList<SteelBrace> steelbraces, IList<EditInfo> editInfos)
        {
            // steelbraces and editInfos are indexed together, and braces with a null info get no
            // judgment.
            for (int i = 0; i < steelbraces.Count; ++i) {

                SteelBrace steelbrace = steelbraces[i];
                EditInfo editInfo = editInfos[i];
                if (editInfo != null) {
                    EditBraceJudgeEdgeCut(steelbrace, editInfo);
                }
            }
        }

        /// <summary>
        /// ブレースファミリ鉄骨データ編集個別処理(エッジカット判定)
        /// </summary>
        /// <param name="steelbrace">ブレースファミリ情報</param>
        /// <param name="editInfo">ブレース編集情報</param>
        private void EditBraceJudgeEdgeCut(SteelBrace steelbrace, EditInfo editInfo)
        {
            // A brace already in DicBraceDtl is not judged again. This also keeps the
            // Dictionary.Add below from throwing on a duplicate key.
            if (DicBraceDtl.ContainsKey(steelbrace.FamilyInstance.Id) == true) {
                return;
            }
            XYZ p1, p2, p3, p4;
            // The solid's centre line is compared with the converted STB end points to decide
            // whether this family really represents the member.
            if (steelbrace.GetSolidJustificationLine(out p3, out p4, ZJustification.Center, YJustification.Center, XYZ.BasisX) != 0 ||
                (p3 == null && p4 == null)) {

                // ブレースファミリからソリッド位置を確認
                LogTrace(true, SteelLogOut.HeaderEditBrace,
                    "ブレースファミリからソリッド位置の取得に失敗しました。(要素ID:{0})", steelbrace.FamilyInstance.Id);
                // Returning here leaves the brace out of DicBraceDtl, and its sePnt keeps the
                // converted end points.
                return;
            }

            // Both lines are compared in millimetres, because sePntMM is already in millimetres.
            p1 = RvGeomFuncs.FeetToMm(p3);
            p2 = RvGeomFuncs.FeetToMm(p4);
            string strLineData = string.Format("元座標({0},{1},{2})-({3},{4},{5})" +
                        " 変換後座標({6},{7},{8})-({9},{10},{11})",
                        p1.X.ToString("f2"),
                        p1.Y.ToString("f2"),
                        p1.Z.ToString("f2"),
                        p2.X.ToString("f2"),
                        p2.Y.ToString("f2"),
                        p2.Z.ToString("f2"),
                        editInfo.sePntMM[0].X.ToString("f2"),
                        editInfo.sePntMM[0].Y.ToString("f2"),
                        editInfo.sePntMM[0].Z.ToString("f2"),
                        editInfo.sePntMM[1].X.ToString("f2"),
                        editInfo.sePntMM[1].Y.ToString("f2"),
                        editInfo.sePntMM[1].Z.ToString("f2"));

            // ブレースデバッグ用
            LogTraceDebug(SteelLogOut.HeaderEditBrace,
                "ブレース[{0}] {1}", steelbrace.FamilyInstance.Id, strLineData);

            Autodesk.Revit.DB.Line lineBefCnv = Autodesk.Revit.DB.Line.CreateBound(p1, p2);
            Autodesk.Revit.DB.Line lineAfCnv = Autodesk.Revit.DB.Line.CreateBound(editInfo.sePntMM[0], editInfo.sePntMM[1]);

            // The strict test uses AlwPnt. If it passes, the brace both matches and gets an edge
            // cut.
            editInfo.bBraceEqual = RvGeomFuncs.IsLineOverlap(lineBefCnv, lineAfCnv, RvGeomFuncs.AlwPnt, true, 0.000001);
            editInfo.bEdgeCut = editInfo.bBraceEqual;
            if (editInfo.bBraceEqual == false) {

                // With BraceCheck on, the tolerance is BraceAlw and bEdgeCut stays false. A brace
                // accepted this way is registered, but the cutback passes leave it unchanged.
                if (SteelDetailOption.Instance.BraceCheck == true) {
                    editInfo.bBraceEqual = RvGeomFuncs.IsLineOverlap(lineBefCnv, lineAfCnv, SteelDetailOption.Instance.BraceAlw, false, 0.000001);
                } else {
                    // Without BraceCheck, the gusset thickness is the tolerance. For example,
                    // AlwPnt plus a 12 plate lets the lines be that far apart and still enables
                    // the edge cut.
                    editInfo.bBraceEqual = RvGeomFuncs.IsLineOverlap(lineBefCnv, lineAfCnv, editInfo.dGusThick, true, 0.0001);
                    editInfo.bEdgeCut = editInfo.bBraceEqual;
                }

                // ブレース重なりデバッグ用
                LogTrace((!editInfo.bBraceEqual), SteelLogOut.HeaderEditBrace,
                    "ブレース[{0}]が変換後の位置と重なりません。{1}{2}",
                    steelbrace.FamilyInstance.Id,
                    editInfo.bBraceEqual == true ? "継手位置を確認してください。" : "処理対象外とします。",
                    strLineData);

                // Non-overlapping braces are neither registered nor given an edge cut.
                if (editInfo.bBraceEqual == false) {
                    return;
                }
            }

            // 配置したブレース情報を登録
            DicBraceDtl.Add(steelbrace.FamilyInstance.Id, editInfo.bReverse);

            // Ends without a gusset joint property take the solid's own end point, in feet. The
            // cutback then measures from where the family ends, not from the STB node.
            if (editInfo.stbExtPropIdGusJntSt == null) {
                editInfo.sePnt[0] = p3;
            }
            if (editInfo.stbExtPropIdGusJntEd == null) {
                editInfo.sePnt[1] = p4;
            }
        }

        /// <summary>
        /// ブレースファミリ鉄骨データ編集個別処理(カットバック事前処理)
        /// </summary>
        /// <param name="steel">ブレースファミリ情報</param>
        /// <param name="editInfo">ブレース編集情報</param>
        /// <returns>ブレースファミリ鉄骨データ編集結果(成功時true)</returns>
        private bool EditBraceCutbackPre(SteelBrace steel, EditInfo editInfo)
        {
            // Braces without an edge cut, or runs with column/brace creation off, are left
            // unchanged and count as success.
            if (!editInfo.bEdgeCut || !EditCreateFlagMgr.Get((int)SteelCreate.RecCreateColmBrace)) {
                return true;
            }

            // 接合が（工場出力は切梁接合を了解前提）
            // カットバック情報取得
            Boolean bCutBkSt = false;
            // HasBuiltInParameter returning non-null means that end uses a join cutback parameter;
            // otherwise its extension parameter is used instead.
            if (steel.HasBuiltInParameter(BuiltInParameter.START_JOIN_CUTBACK, false) != null) { bCutBkSt = true; }

            Boolean bCutBkEn = false;
            if (steel.HasBuiltInParameter(BuiltInParameter.END_JOIN_CUTBACK, false) != null) { bCutBkEn = true; }

            // Extensions are negated so that both kinds share one convention: a positive length
            // shortens the member. EditBraceCutbackSet negates the value back when writing an
            // extension.
            double dLenSt = bCutBkSt == true ? steel.GetParamStartJoinCutback() : -steel.GetParamStartExtension() ;
            double dLenEn = bCutBkEn == true ? steel.GetParamEndJoinCutback() : -steel.GetParamEndExtension();

            // Adds 1 mm to the start only. For example, an extension of 0 becomes a length of
            // about 0.00328 ft, which is written back as an extension of about -0.00328 ft.
            dLenSt = dLenSt + RvGeomFuncs.MmToFeet(1.0);

            if (EditBraceCutbackSet(steel, bCutBkSt, bCutBkEn, dLenSt, dLenEn) == false) {

                return false;
            }
            return true;
        }

        /// <summary>
        /// ブレースファミリ鉄骨データ編集個別処理(カットバック)
        /// </summary>
        /// <param name="steel">ブレースファミリ情報</param>
        /// <param name="editInfo">ブレース編集情報</param>
        /// <returns>ブレースファミリ鉄骨データ編集結果(成功時true)</returns>
        private bool EditBraceCutback(SteelBrace steel, EditInfo editInfo)
        {
            // Applies the same skip rule as the pre-pass, so only braces marked for an edge cut
            // are adjusted.
            if (!editInfo.bEdgeCut || !EditCreateFlagMgr.Get((int)SteelCreate.RecCreateColmBrace)) {
                return true;
            }
            XYZ[] p1234 = new XYZ[2];

            // The solid line is read again here, so it reflects the length committed by the
            // pre-pass.
            if (steel.GetSolidJustificationLine(out p1234[0], out p1234[1], ZJustification.Center, YJustification.Center, XYZ.BasisX) != 0) {

                // 鉄骨情報の芯線3DにソリッドP補正
                LogTrace(true, SteelLogOut.HeaderEditBrace,
                    "ブレース[{0}]のソリッド芯線取得に失敗しました。", steel.FamilyInstance.Id);
                return false;
            }

            XYZ[] p = RvGeomFuncs.FeetToMm(p1234);

            // 接合が（工場出力は切梁接合を了解前提）
            // カットバック情報取得
            Boolean bCutBkSt = false;
            if (steel.HasBuiltInParameter(BuiltInParameter.START_JOIN_CUTBACK, false) != null) { bCutBkSt = true; }

            Boolean bCutBkEn = false;
            if (steel.HasBuiltInParameter(BuiltInParameter.END_JOIN_CUTBACK, false) != null) { bCutBkEn = true; }

            // Same sign convention as the pre-pass: the cutback as is, or the extension negated.
            double dLenSt = bCutBkSt == true ? steel.GetParamStartJoinCutback() : -steel.GetParamStartExtension();
            double dLenEn = bCutBkEn == true ? steel.GetParamEndJoinCutback() : -steel.GetParamEndExtension();

            // The target segment runs between sePnt ends. Each is either a converted STB point or,
            // for an end without a gusset joint, the solid end set during edge-cut judgment.
            Autodesk.Revit.DB.Line lineRes = Autodesk.Revit.DB.Line.CreateBound(editInfo.sePnt[0], editInfo.sePnt[1]);
            // The absolute plane-point distance is computed from each solid end, that end's cut
            // vector and its target point.
            double dist0 = Math.Abs(RvGeomFuncs.GetPlanePointDistance(p1234[0], editInfo.cutv[0], editInfo.sePnt[0]));
            double dist3 = Math.Abs(RvGeomFuncs.GetPlanePointDistance(p1234[1], editInfo.cutv[1], editInfo.sePnt[1]));

            // A solid end lying on the target segment means the member falls short there, so the
            // cutback shrinks by the distance. Otherwise it grows. For example, a cutback of 0.5
            // ft with an end 0.1 ft inside gives 0.4 ft.
            if (RvGeomFuncs.IsLineOnPoint(lineRes, p1234[0], RvGeomFuncs.AlwPnt, false) == true) {
                dLenSt -= dist0;
            } else {
                dLenSt += dist0;
            }

            if (RvGeomFuncs.IsLineOnPoint(lineRes, p1234[1], RvGeomFuncs.AlwPnt, false) == true) {
                dLenEn -= dist3;
            } else {
                dLenEn += dist3;
            }

            // Both ends are written in one sub-transaction.
            EditBraceCutbackSet(steel, bCutBkSt, bCutBkEn, dLenSt, dLenEn);
            return true;
        }

        /// <summary>
        /// ブレースファミリ鉄骨データ編集個別処理(ベースplの張り出し編集)
        /// </summary>
        /// <param name="steelBrace">ブレースファミリ情報</param>
        /// <param name="editInfo">ブレース編集情報</param>
        /// <returns>ブレースファミリ鉄骨データ編集結果(成功時true)</returns>
        private bool EditBraceBasePlate(SteelBrace steelBrace, EditInfo editInfo)
        {
            // mode3D is false for every brace, so base plates are requested in 2D mode.
            const Boolean mode3D = false;

            // Base plate editing applies only in direct-shape base mode; otherwise the brace is
            // left unchanged.
            if (IsBaseDirectShapeMode == false) {
                return true;
            }

            CCalStbSecBraceSCLI stbSecBrace = editInfo.stbSecBraceS;
            // 柱脚位置
            XYZ basePos = GetExtPropPoint(editInfo.stbBrace, SteelCommonConst.ExtPropertyKey.BPL_POS);

            SteelColmBase.FamilySymbolInfo symbolInfo = null;
            int nDir = 0;
            XYZ ptZero = null;
            bool bBrace = false;
            // 柱脚がある場合、ディクショナリより断面定義を取得
            if (basePos != null && stbSecBrace != null) {

                // The section key uses the brace section ID with edge 0. bBrace becomes true only
                // when DicSecBase has a symbol for it, and nDir 0 and ptZero null are passed as
                // they are.
                string secKey = GetSecEdgeKey(stbSecBrace.GetId(), 0);
                DicSecBase.TryGetValue(secKey, out symbolInfo);
                if (symbolInfo != null) {
                    bBrace = true;
                }
            }

            // ベースﾌﾟﾚｰﾄの作成
            CreateBaseBoltInfo(mode3D, bBrace, nDir, 0, symbolInfo,
                steelBrace.FamilyInstance.Id, ptZero, null);

            return true;
        }

        /// <summary>
        /// ブレースファミリ鉄骨データ編集個別処理(カットバック)により切り梁を延長
        /// </summary>
        /// <param name="steel">ブレースファミリ情報</param>
        /// <param name="dLenSt">始端延長長さ</param>
        /// <param name="dLenEn">終端延長長さ</param>
        /// <returns>ブレースファミリ鉄骨データ編集結果(成功時true)</returns>
        private bool EditBraceCutbackSet(SteelBrace steel, bool isCutBkSt, bool isCutBkEn, double dLenSt, double dLenEn)
        {
            // The parameters are set inside a sub-transaction, so an exception undoes only this
            // brace's length changes.
            SubTransaction subTrans = null;
            using (subTrans = new SubTransaction(DbDoc)) {

                if (subTrans != null) {
                    subTrans.Start();
                }
                try {

                    #region ｬファミリパラメータの設定 始終端カットバック
                    // Each end writes either its cutback value directly, or its extension as the
                    // negated value. For example, dLenEn -0.2 without a cutback parameter sets the
                    // end extension to 0.2.
                    if (isCutBkSt == true) {

                        // 始端カットバック
                        if (!steel.SetParamStartJoinCutback(dLenSt)) {

                            // 設定失敗
                            LogTrace(true, SteelLogOut.HeaderEditBrace,
                                 "ファミリインスタンス[{0} ID:{1}]の「始端カットバック」パラメータに値{2}設定失敗"
                                , steel.FamilyInstance.Symbol.Name, steel.FamilyInstance.Id, dLenSt);
                        }

                    } else {

                        // 始端延長
                        if (!steel.SetParamStartExtension(-dLenSt)) {

                            // 設定失敗
                            LogTrace(true, SteelLogOut.HeaderEditBrace,
                                 "ファミリインスタンス[{0} ID:{1}]の「始端延長」パラメータの設定に失敗",
                                 steel.FamilyInstance.Symbol.Name, steel.FamilyInstance.Id );
                        }
                    }

                    // The end side follows the same rule as the start, decided separately, so a
                    // brace can mix a cutback at one end with an extension at the other.
                    if (isCutBkEn == true) {

                        // 終端カットバック
                        if (!steel.SetParamEndJoinCutback(dLenEn)) {

                            // 設定失敗
                            LogTrace(true, SteelLogOut.HeaderEditBrace,
                                "ファミリインスタンス[{0} ID:{1}]の「終端カットバック」パラメータの値{2}設定失敗"
                                , steel.FamilyInstance.Symbol.Name, steel.FamilyInstance.Id, dLenEn);
                        }
                    } else {

                        // 終端延長
                        if (!steel.SetParamEndExtension(-dLenEn)) {

                            // 設定失敗
                            LogTrace(true, SteelLogOut.HeaderEditBrace,
                                "ファミリインスタンス[{0} ID:{1}]の「終端延長」パラメータの設定に失敗",
                                steel.FamilyInstance.Symbol.Name, steel.FamilyInstance.Id);
                        }
                    }
                    #endregion // ファミリパラメータの設定 始終端カットバック

                    // Setter failures are only logged. The sub-transaction still commits any value
                    // that was set.
                    if (subTrans != null) {
                        subTrans.Commit();
                    }

                } catch (Exception exc) {
                    // ログ出力
                    LogTraceDebug(SteelLogOut.HeaderEditBrace, exc.Message);
                    // Rolls back both ends' changes and reports false.
                    if (subTrans != null) { subTrans.RollBack(); }
                    return false;
                }
            }
            return true;
        }
        #endregion // ブレース鉄骨データ編集個別処理
        #endregion // ブレース 編集・登録
    }
}
