/*
 * Decides which braces get splice joints and builds the splice plates at each brace end.
 * IsTargetBrace excludes box-tube, pipe and round-bar brace families, except in DirectShape mode,
 * where every brace passes. DetailBraceSpliceJoint reads the brace's joint flag, joint IDs and
 * joint points. For each end with a nonzero ID, it fetches the ST-Bridge joint through that end's
 * extended property, builds the joint info and creates the plate geometry inside its own
 * sub-transaction. Each created joint is registered with AssemblyMgr under BRACE, and the first
 * end that fails makes the method return 1.
 */
using System;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace CreateSteelDetail
{
    /// <summary>
    /// 鉄骨モデル生成のクラス(ブレース関連)
    /// </summary>
    partial class SteelImport : SteelCommandBase, IDisposable
    {
        #region ブレース継手のモデル生成関係

        /// <summary>
        /// ブレース継手のモデル生成対象のブレースかどうか
        /// </summary>
        /// <param name="steelBrace">鉄骨ブレース</param>
        /// <returns>対象ブレースならtrue</returns>
        public bool IsTargetBrace(SteelBrace steelBrace)
        {
            // Outside DirectShape mode the family definition decides; in DirectShape mode the kind
            // check is skipped and true is returned.
            if (IsDirectShapeMode == false)
            {
                // ブレースの種類が、角型鋼管/鋼管/丸鋼 の場合はブレース以外なので除外する
                string bracetype = string.Empty;
                SteelDefine.FamilyDefine def = SteelDefine.Instance.GetFamilyDefine(steelBrace.FamilyInstance);
                if (def.FamilyKind == SteelDefine.FamilyKind.BraceBox) { bracetype = "角型鋼管"; }
                else if (def.FamilyKind == SteelDefine.FamilyKind.BracePipe) { bracetype = "鋼管"; }
                else if (def.FamilyKind == SteelDefine.FamilyKind.BraceReBar) { bracetype = "丸鋼"; }

                // Only the three tube and bar kinds set a label, so a label here marks the brace
                // as excluded and is written to the log.
                if (bracetype.Length > 0)
                {
                    LogTrace(false, SteelLogOut.HeaderGus,
                        "ブレース継手作成対象外のブレースを読み飛ばしました。要素ID[{0}], 鋼材種別[{1}], ",
                        steelBrace.FamilyInstance.Id.ToString(), bracetype);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// ブレース継手のモデル生成
        /// </summary>
        /// <param name="nType">入力種類</param>
        /// <param name="stbBrace">ST-Bridgeデータ</param>
        /// <param name="steelBrace">鉄骨ブレース</param>
        /// <param name="transObj">トランザクション</param>
        /// <returns>0:成功 1:失敗</returns>
        public virtual int DetailBraceSpliceJoint(int nType, CCalStbBraceCLI stbBrace, SteelBrace steelBrace, Transaction transObj = null)
        {
            string strSymbol = steelBrace.GetSymbolTypeName();
            ElementId brace_ID = steelBrace.FamilyInstance.Id;

            // スプライスプレートのファミリ定義が無い場合はエラー
            if (SteelDefine.Instance.GetFamilyDefine(SteelDefine.FamilyKind.SplicePlate1) == null)
            {
                // This check runs before either end is processed, so a missing SplicePlate1
                // definition means no plate is attempted at all.
                LogTrace(true, SteelLogOut.HeaderSplice, "スプライスプレートのファミリ定義取得に失敗しました。");
                return 1;
            }

            int nExist = 0;
            int[] nSpliceIds = new int[2];
            XYZ[] evJointPnts = new XYZ[2];
            steelBrace.GetJointInfo(ref nExist, ref nSpliceIds, ref evJointPnts);
            // A brace with no joint, or with both joint IDs zero, counts as success with nothing
            // created.
            if (nExist <= 0 || (nSpliceIds[0] == 0 && nSpliceIds[1] == 0))
            {
                return 0;
            }

            // 鉄骨サイズ取得(ブレース方向の幅と厚さ)
            double[] pdSectValues = new double[6];
            // Only pdSectValues[0] is used below, where it is passed to CreateSpliceJointInfo as
            // the section width.
            steelBrace.GetParamSteelSize(ref pdSectValues, 2, 1);

            // ==================================================
            // スプライスプレートのモデル生成
            // ==================================================
            for (int nIndex = 0; nIndex < 2; nIndex++)
            {
                // Index 0 is the start end and 1 the finish end. This matches ID_SPL_START and
                // ID_SPL_END and the evJointPnts slot used for placement.
                if (nSpliceIds[nIndex] != 0)
                {
                    // ST-Bridge継手部材情報取得
                    CCalStbExtPropertyCLI extProperty = null;
                    if (nIndex == 0)
                    {
                        extProperty =
                            stbBrace.GetExtProperty(SteelCommonConst.ExtPropertyKey.ID_SPL_START, m_sStbExtIdentifier);
                    }
                    else
                    {
                        extProperty =
                            stbBrace.GetExtProperty(SteelCommonConst.ExtPropertyKey.ID_SPL_END, m_sStbExtIdentifier);
                    }

                    // An end whose extended property is absent is skipped without logging and does
                    // not change the return value.
                    if (extProperty != null)
                    {
                        int nSpliceId = extProperty.GetIntValue();
                        CCalStbJointCLI joint = GetStbJoint(nSpliceId);

                        double[] pBaseGLen = new double[3];
                        // Outside DirectShape mode pBaseGLen is passed on as three zeros.
                        if (IsDirectShapeMode)
                        {
                            steelBrace.GetSpliceBoltBaseLength(ref pBaseGLen, nIndex);
                        }

                        int nSplSet = -1;
                        // nSplSet starts at -1 and is passed by ref so CreateSpliceJointInfo can
                        // set it; its value is not read afterward in this method.
                        SteelSpliceJoint.SpliceJointInfo splInfo = CreateSpliceJointInfo(ref nSplSet, nExist, nIndex, nSpliceId, strSymbol, pdSectValues[0], pBaseGLen, joint, transObj);
                        // Host ID and list name are set after the info is built, so the joint
                        // carries its brace and the ST-Bridge joint name.
                        splInfo.HostElementId = brace_ID;
                        splInfo.ListName = joint.GetName();

                        // サブトランザクションを利用して、エラーが発生した場合はその操作のみを破棄する。
                        // １材端のみスプライスプレートの生成に失敗したら、失敗を返す。
                        using (SubTransaction subTransObj = new SubTransaction(DbDoc))
                        {
                            subTransObj.Start();
                            string strMsg;
                            SteelSpliceJoint spljoint = new SteelSpliceJoint();
                            try
                            {
                                bool bRet = spljoint.CreateDirectShapeV(DbDoc, steelBrace, nIndex, evJointPnts[nIndex], splInfo, null);
                                if (bRet)
                                {
                                    // The sub-transaction is committed here; when the caller
                                    // supplies a transaction, that transaction still decides the
                                    // final outcome.
                                    subTransObj.Commit();

                                    // 軸組登録
                                    SteelAssemblyManager.BUZAI am = SteelAssemblyManager.BUZAI.BRACE;
                                    // The joint is registered with the framing manager only after
                                    // creation reports success; a false return skips registration,
                                    // logs the error and returns failure.
                                    AssemblyMgr.AddSplJoint(am, spljoint);
                                }
                                else
                                {
                                    strMsg = CreateSteelDetail.Properties.Resources.IMP_SPL_ERR1;
                                    LogTrace(true, SteelLogOut.HeaderSplice, strMsg,
                                    "ブレース", steelBrace.FamilyInstance.Id, strSymbol, evJointPnts[nIndex].X, evJointPnts[nIndex].Y, evJointPnts[nIndex].Z);
                                    // Returning here leaves this end's sub-transaction
                                    // uncommitted. A start-end joint created in the previous pass
                                    // stays committed and registered.
                                    return 1;
                                }
                            }
                            catch
                            {
                                // The explicit rollback is done only when no outer transaction was
                                // passed in.
                                if (null == transObj)
                                {
                                    subTransObj.RollBack();
                                }
                                // The same resource message and arguments are logged for a thrown
                                // exception as for a false return from CreateDirectShapeV.
                                strMsg = CreateSteelDetail.Properties.Resources.IMP_SPL_ERR1;
                                LogTrace(true, SteelLogOut.HeaderSplice, strMsg,
                                "ブレース", steelBrace.FamilyInstance.Id, strSymbol, evJointPnts[nIndex].X, evJointPnts[nIndex].Y, evJointPnts[nIndex].Z);
                                return 1;
                            }
                        }
                    }
                }
            }
            // Reaching here means every end with a joint ID and extended property was created and
            // registered, or that no end needed a plate.
            return 0;
        }
        #endregion


    }
}
