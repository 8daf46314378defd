/*
 * Builds and registers steel section data for girders, beams, braces and columns in the export
 * data held in m_stb. StoreSecBeamS and StoreSecBraceS walk the collected member infos. They
 * record each member in its section manager, or record an error code when its mark or level is
 * missing, and then let the manager renumber marks. The Find methods read the mark, floor and kind
 * back from those same managers and build a key from them. They look the key up in m_SecIds, so
 * members with equal keys reuse one section ID and their steel shape is written only once, through
 * AddSecSteelShape.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using RvCommon;

namespace CreateSteelDetail
{
    partial class SteelExport
    {
        /// <summary>
        /// 出力済みの断面(断面のキーと符号 → 断面ID)
        /// </summary>
        private Dictionary<Tuple<SecItemKey, string>, int> m_SecIds = new Dictionary<Tuple<SecItemKey, string>, int>();

        /// <summary>
        /// 鉄骨選択箇所から鉄骨断面情報を作成する。（2/3）梁
        /// </summary>
        /// <returns>　0以上:成功</returns>
        private int StoreSecBeamS(RvTreadProgressBar prgBar)
        {
            // One pass per collected girder. Each pass ends in exactly one manager call, either an
            // error code or a stored record, plus one progress step when a bar is given.
            foreach (GirderInfo info in m_girderInfos)
            {
                SteelGirder girder = new SteelGirder(info.m_Inst);
                string strFugo = GetFugoOrName(girder);
                Level level = girder.GetInstanceReferenceLevel();
                // GetFugoOrName already falls back to the type name, so this error branch is taken
                // only when both the mark and the name are empty.
                if (string.IsNullOrEmpty(strFugo))
                {
                    m_clSecGirderMgr.SetErrCode(info.m_Inst, -2);
                }
                else if (level == null)
                {
                    m_clSecGirderMgr.SetErrCode(info.m_Inst, -13);
                }
                else
                {
                    // Small beams are recorded as BEAM_2 and all others as GIRDER_1. The
                    // cantilever flag is stored as 1 or 0, and FindSecBeamS later compares it with
                    // 1.
                    m_clSecGirderMgr.Set(girder, strFugo, level.Name, info.m_bBeam ? KIND_BEAM_CLI.BEAM_2 : KIND_BEAM_CLI.GIRDER_1,
                                         SteelDefine.Instance.Common.IsCanti(info.m_Inst) ? 1 : 0);
                }
                if (prgBar != null) { prgBar.SubStep(); }
            }
            // Renumbering runs once, after every girder has been recorded, so it sees the whole
            // set. The method returns 0 whatever error codes were set.
            m_clSecGirderMgr.RenameFugo();
            return 0;
        }

        /// <summary>
        /// 鉄骨選択箇所から鉄骨断面情報を作成する。（3/3）ブレース
        /// </summary>
        /// <returns>　0以上:成功</returns>
        private int StoreSecBraceS(RvTreadProgressBar prgBar)
        {
            // Same flow as StoreSecBeamS, except that the level comes from the parameter reference
            // level and the brace kind is cast from GetBraceType.
            foreach (BraceInfo info in m_braceInfos)
            {
                SteelBrace brace = new SteelBrace(info.m_Inst);
                string strFugo = GetFugoOrName(brace);
                Level level = brace.GetParamReferenceLevel();
                if (string.IsNullOrEmpty(strFugo))
                {
                    m_clSecBraceMgr.SetErrCode(info.m_Inst, -2);
                }
                else if (level == null)
                {
                    m_clSecBraceMgr.SetErrCode(info.m_Inst, -13);
                }
                else
                {
                    m_clSecBraceMgr.Set(brace, strFugo, level.Name, (KIND_BRACE_CLI)brace.GetBraceType());
                }
                if (prgBar != null) { prgBar.SubStep(); }
            }
            m_clSecBraceMgr.RenameFugo();
            return 0;
        }

        /// <summary>
        /// 部材の符号(ない場合はタイプ名)
        /// </summary>
        private static string GetFugoOrName(RvSteel.RvSteel steel)
        {
            string strFugo = SteelDefine.Instance.Common.GetFugo(steel.FamilyInstance);
            return string.IsNullOrEmpty(strFugo) ? steel.FamilyInstance.Name : strFugo;
        }

        /// <summary>
        /// 柱の鉄骨断面を連携データに登録する(登録済みの場合はその断面)
        /// </summary>
        /// <param name="column">柱</param>
        /// <param name="bPost">間柱の場合true</param>
        /// <param name="baseBaseJoint">[out]柱脚の要素ID(ない場合null)</param>
        /// <param name="topBaseJoint">[out]柱頭の柱脚の要素ID(ない場合null)</param>
        /// <param name="enKindType">[out]構造種別</param>
        /// <returns>断面ID(負の場合は失敗)</returns>
        private int FindSecColumn(SteelColm column, bool bPost, out ElementId baseBaseJoint, out ElementId topBaseJoint, out KIND_STRUCTURE_CLI enKindType)
        {
            // The out IDs are cleared first so they stay null when the manager lookup fails.
            baseBaseJoint = null;
            topBaseJoint = null;
            string fugo, floor, baseType;
            KIND_COLUMN_CLI kindColumn;
            stStbSecBaseProductCLI baseProduct;
            Element colmBase, colmBaseTop;
            int nRc = m_clSecColmMgr.GetSecInfo(column, out fugo, out floor, out kindColumn, out enKindType, out baseType, out baseProduct,
                                                out colmBase, out colmBaseTop);
            if (nRc < 0)
            {
                return nRc;
            }
            // The joint IDs are handed out even when the column turns out not to be steel and -1
            // is returned below.
            baseBaseJoint = colmBase?.Id;
            topBaseJoint = colmBaseTop?.Id;
            // 既製品の柱脚は詳細プログラムの既製品リストにあるため変更不要
            if (baseProduct != null && colmBase != null)
            {
                // This is recorded before the steel check, so a ready-made base is listed for any
                // structure kind that GetSecInfo reports.
                m_SktonListBaseIds.Add(colmBase.Id);
            }
            if (enKindType != KIND_STRUCTURE_CLI.STEEL_2)
            {
                return -1;
            }
            // Two columns share a section only if floor, column kind, structure kind, base type,
            // base product, both base elements and mark all compare equal.
            var key = Tuple.Create((SecItemKey)new SecColmKey(floor, kindColumn, enKindType, baseType, baseProduct, colmBase, colmBaseTop), fugo);
            string shape;
            int nSecId;
            // When the key is found, the cached ID is used and AddSecSteelShape is skipped. When
            // the key is missing and the shape cannot be registered, nSecId keeps the 0 written by
            // TryGetValue and nothing is cached. The method then returns -1, and a later call with
            // the same key tries again.
            if (!m_SecIds.TryGetValue(key, out nSecId) && AddSecSteelShape(column, false, out shape))
            {
                nSecId = m_stb.AddSecColumnS(fugo, floor, kindColumn.ToString(), shape, column.GetStructuralMaterialName(), baseType, baseProduct);
                m_SecIds[key] = nSecId;
            }
            // Example: the first column with mark C1 on floor 2F gets ID 5 from AddSecColumnS, and
            // that ID is cached. A second C1 with an equal key returns 5 without touching m_stb.
            return nSecId > 0 ? nSecId : -1;
        }

        /// <summary>
        /// 梁の鉄骨断面を連携データに登録する(登録済みの場合はその断面)
        /// </summary>
        /// <param name="girder">梁</param>
        /// <param name="bBeam">小梁の場合true</param>
        /// <returns>断面ID(負の場合は失敗)</returns>
        private int FindSecBeamS(SteelGirder girder, bool bBeam)
        {
            string fugo, floor;
            KIND_BEAM_CLI kind;
            int nIsCanti;
            int nRc = m_clSecGirderMgr.GetSecInfo(girder, out fugo, out floor, out kind, out nIsCanti);
            if (nRc < 0)
            {
                return nRc;
            }
            // The cantilever flag is part of the key, so one mark used both with and without a
            // cantilever yields two sections. The flag also selects the shape name in
            // AddSecSteelShape.
            var key = Tuple.Create((SecItemKey)new SecGirderKey(floor, kind, nIsCanti), fugo);
            string shape;
            int nSecId;
            if (!m_SecIds.TryGetValue(key, out nSecId) && AddSecSteelShape(girder, nIsCanti == 1, out shape))
            {
                nSecId = m_stb.AddSecBeamS(fugo, floor, kind.ToString(), nIsCanti == 1, shape, girder.GetStructuralMaterialName());
                m_SecIds[key] = nSecId;
            }
            return nSecId > 0 ? nSecId : -1;
        }

        /// <summary>
        /// ブレースの鉄骨断面を連携データに登録する(登録済みの場合はその断面)
        /// </summary>
        /// <param name="brace">ブレース</param>
        /// <param name="kbc">ブレースの種類</param>
        /// <returns>断面ID(負の場合は失敗)</returns>
        private int FindSecBraceS(SteelBrace brace, KIND_BRACE_CLI kbc)
        {
            string fugo, floor;
            KIND_BRACE_CLI kind;
            int nRc = m_clSecBraceMgr.GetSecInfo(brace, out fugo, out floor, out kind);
            if (nRc < 0)
            {
                return nRc;
            }
            // The key and the cache lookup use the kind read from the manager, while the kind text
            // written to the export comes from kbc.
            var key = Tuple.Create((SecItemKey)new SecBraceKey(floor, kind), fugo);
            string shape;
            int nSecId;
            if (!m_SecIds.TryGetValue(key, out nSecId) && AddSecSteelShape(brace, false, out shape))
            {
                nSecId = m_stb.AddSecBraceS(fugo, floor, kbc.ToString(), shape, brace.GetStructuralMaterialName());
                m_SecIds[key] = nSecId;
            }
            return nSecId > 0 ? nSecId : -1;
        }

        /// <summary>
        /// 部材の鋼材形状(断面名と寸法)を連携データのStbSecSteelに登録する
        /// </summary>
        /// <param name="steel">部材</param>
        /// <param name="bIsCanti">片持ち梁の場合true</param>
        /// <param name="shape">[out]断面名(例: H-400x200x8x13)</param>
        /// <returns>登録できた場合true</returns>
        private bool AddSecSteelShape(RvSteel.RvSteel steel, bool bIsCanti, out string shape)
        {
            // The shape name is resolved first, and shape can be non-null on a false return.
            // Callers use it only when true is returned.
            shape = SteelDefine.Instance.GetSecSteelName(steel, null, -1, bIsCanti);
            SteelDefine.FamilyDefine def = SteelDefine.Instance.GetFamilyDefine(steel.FamilyInstance);
            if (shape == null || def == null)
            {
                return false;
            }
            // Order matters here. The family define's box, pipe and angle tests win over the text
            // checks on the family kind name. A name containing Channel is taken as C before the
            // FB suffix test, and anything left over is treated as H.
            SEC_STEEL_ENUM_CLI kind;
            string sKind = def.FamilyKind.ToString();
            if (def.IsSecBOX()) kind = SEC_STEEL_ENUM_CLI.SEC_STEEL_BOX;
            else if (def.IsSecPipe()) kind = SEC_STEEL_ENUM_CLI.SEC_STEEL_PIPE;
            else if (def.IsSecL()) kind = SEC_STEEL_ENUM_CLI.SEC_STEEL_L;
            else if (sKind.Contains("Channel")) kind = SEC_STEEL_ENUM_CLI.SEC_STEEL_C;
            else if (sKind.EndsWith("FB")) kind = SEC_STEEL_ENUM_CLI.SEC_STEEL_FB;
            else kind = SEC_STEEL_ENUM_CLI.SEC_STEEL_H;
            // The size helper fills up to four dimensions, and a result of zero or less means no
            // sizes. The H and W indexes it returns are not used here.
            double[] dSize = new double[4];
            int nIdxH = 0, nIdxW = 0;
            if (SteelDefine.Instance.GetSecSteelSize(ref dSize, ref nIdxH, ref nIdxW, steel, -1) <= 0)
            {
                return false;
            }
            return m_stb.AddSecSteel(kind, shape, dSize);
        }
    }
}
