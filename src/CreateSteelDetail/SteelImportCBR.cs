/*
 * Imports a CBR solid file into the open Revit document as DirectShapes, then groups the new
 * elements into one assembly per product group. Process_DoWork calls Import, closes the log, and
 * turns a nonzero result into a message box. Import opens the log, loads the CBR, and reads the
 * document's materials. When bNewFile is true it then creates grids and levels. Next, RvImportCBR
 * builds the DirectShapes and hands its AssemblyListFromGrpId result to CreateProductAssembly,
 * which builds the assemblies in one transaction.
 */
using System.Collections.Generic;
using System.IO;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using RvCommon;

namespace CreateSteelDetail
{
    /// <summary>
    /// 詳細プログラムの部材のソリッド(CBR)をDirectShapeとして取り込み、製品グループをアセンブリにする
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    internal class SteelImportCBR : SteelCommandBase
    {
        /// <summary>
        /// 連携データ(CST)と共に取り込む場合に除く部材(連携データの取り込みが作成する部材と詳細部材)
        /// </summary>
        private static readonly List<RvImportCBR.ElemKind> m_cstElemKinds = new List<RvImportCBR.ElemKind>
        {
            RvImportCBR.ElemKind.ElemKind_COLM, RvImportCBR.ElemKind.ElemKind_BASE, RvImportCBR.ElemKind.ElemKind_TAIKO,
            RvImportCBR.ElemKind.ElemKind_GIRDER, RvImportCBR.ElemKind.ElemKind_BRACKET, RvImportCBR.ElemKind.ElemKind_BRACE,
            RvImportCBR.ElemKind.ElemKind_SPL, RvImportCBR.ElemKind.ElemKind_GPL, RvImportCBR.ElemKind.ElemKind_BOLT,
        };

        /// <summary>
        /// CBRファイルを取り込む
        /// </summary>
        /// <param name="sCbrFile">CBRファイル</param>
        /// <param name="bNewFile">新規の取り込み(CBRの通り芯・レベルを作成する)の場合true</param>
        /// <param name="nExeMode">実行モード(Skeletonの場合は連携データの取り込みのログに続けて出力し、その部材を除く)</param>
        /// <returns>0:正常 1:ログを開けない 2:CBRファイルを読み込めない 3:マテリアル情報の取得失敗 -2:キャンセル その他:DirectShapeの作成失敗</returns>
        public int Process_DoWork(string sCbrFile, bool bNewFile, SteelSystemCommon.ExecuteMode nExeMode)
        {
            // LogClose runs after every return from Import, including the early error returns, so
            // the log is closed on every path.
            int nRet = Import(sCbrFile, bNewFile, nExeMode);
            LogClose(true, true);
            // In automatic mode (m_App.m_bAuto) no message box is shown, but the same code is
            // still returned to the caller.
            if (nRet != 0 && !m_App.m_bAuto)
            {
                switch (nRet)
                {
                case 1:
                    RvMessageBox.Error(Properties.Resources.DETAIL_IMPORT_ERR2, null);
                    break;
                case 2:
                    RvMessageBox.Error(string.Format(Properties.Resources.IMP_STB_READ_ERR1, sCbrFile), null);
                    break;
                case 3:
                    RvMessageBox.Error(Properties.Resources.DETAIL_IMPORT_ERR3, null);
                    break;
                case -2:
                    RvMessageBox.Info(Properties.Resources.DETAIL_IMPORT_CANCEL, null);
                    break;
                // Any code not listed above, such as a nonzero result from CreateDirectShape, gets
                // the generic DirectShape failure message.
                default:
                    RvMessageBox.Error(Properties.Resources.DETAIL_IMPORT_ERR1, null);
                    break;
                }
            }
            return nRet;
        }

        private int Import(string sCbrFile, bool bNewFile, SteelSystemCommon.ExecuteMode nExeMode)
        {
            // In Skeleton mode the log is not opened here, so output continues in the log that is
            // already open; result 1 comes only from a failed LogOpen in the other modes.
            if (nExeMode != SteelSystemCommon.ExecuteMode.Skeleton && !LogOpen(sCbrFile, SteelSystemCommon.CommandCode.Import, nExeMode))
            {
                return 1;
            }
            LogTraceDateAndMemory(false, "■■■CBR インポート開始■■■");
            CCalBrepManagerCLI brMgr = new CCalBrepManagerCLI();
            // A load failure returns 2 before any change is made to the document.
            if (!brMgr.Load(sCbrFile))
            {
                LogTrace(true, string.Format(Properties.Resources.IMP_STB_READ_ERR1, sCbrFile));
                return 2;
            }
            RvMaterialManager mtMgr = new RvMaterialManager();
            if (!mtMgr.ReadDocument(DbDoc))
            {
                return 3;
            }

            // The using block disposes the progress bar on every exit, including the -2 cancel
            // return and a failed DirectShape return.
            using (RvTreadProgressBar prgBar = new RvTreadProgressBar())
            {
                prgBar.SetInfo("CBR インポート", "DirectShape 作成中 ･･･", 0, 100, 0, true);
                prgBar.Show(RvCommonFuncs.GetRevitWindowHandle());
                if (bNewFile)
                {
                    SetLevelMgr();
                    // A negative result from CreateSpanLevel is reported as a cancel (-2), and no
                    // DirectShapes are created.
                    if (new RvSpanLevel(DbDoc, LevelMgr, SteelLogOut.Instance).CreateSpanLevel(brMgr, prgBar) < 0)
                    {
                        return -2;
                    }
                }

                // In Skeleton mode m_cstElemKinds is passed so those element kinds are left out;
                // otherwise null is passed. The material prefix and suffix come from the system
                // parameters.
                RvImportCBR import = new RvImportCBR(DbDoc, DbApp, brMgr, mtMgr, Path.Combine(AssemblyPath, SharedXmlFileName),
                    "鉄骨ディテール生成", "CBR", prgBar, SteelLogOut.Instance, "", "",
                    nExeMode == SteelSystemCommon.ExecuteMode.Skeleton ? m_cstElemKinds : null,
                    SystemCommon.GetParamValue(SteelSystemCommon.ParamKey.MATERIAL_PREFIX), SystemCommon.GetParamValue(SteelSystemCommon.ParamKey.MATERIAL_SUFFIX));
                int nRet = import.CreateDirectShape();
                if (nRet != 0)
                {
                    LogTrace(true, RvImportCBR.HeaderDirectShape, "DirectShapeの作成に失敗しました。({0})", nRet);
                    return nRet;
                }
                // Assemblies are built only after every DirectShape was created without error.
                CreateProductAssembly(import.AssemblyListFromGrpId);
            }
            LogTraceDateAndMemory(false, "□□□CBR インポート完了□□□");
            return 0;
        }

        /// <summary>
        /// 製品グループ毎にアセンブリを作成する(名称は製品名称、総重量を共有パラメータ[重量]に設定)
        /// </summary>
        private void CreateProductAssembly(Dictionary<int, RvImportCBR.AssemblyGroup> groups)
        {
            // All groups share a single transaction, which is committed once after the loop.
            using (Transaction trans = new Transaction(DbDoc, "CreateProductAssembly"))
            {
                trans.Start();
                foreach (RvImportCBR.AssemblyGroup group in groups.Values)
                {
                    // The category of the group's first element serves as the naming category for
                    // the whole group.
                    ElementId catId = DbDoc.GetElement(group.m_ElemList[0]).Category.Id;
                    if (!AssemblyInstance.IsValidNamingCategory(DbDoc, catId, group.m_ElemList))
                    {
                        LogTrace(true, RvImportCBR.HeaderDirectShape, "製品グループ({0})をアセンブリにできません。", group.m_sSeihin);
                        // A group that cannot become an assembly is logged and skipped, and the
                        // remaining groups are still processed.
                        continue;
                    }
                    AssemblyInstance asmb = AssemblyInstance.Create(DbDoc, group.m_ElemList, catId);
                    // The type name is changed only when a product name exists; it is then the
                    // section grid number followed by the product name.
                    if (group.m_sSeihin.Length > 0)
                    {
                        asmb.AssemblyTypeName = group.m_sSecGridNo + group.m_sSeihin;
                    }
                    // The total weight is written to the shared weight parameter as text produced
                    // by the default ToString.
                    RvSharedParameter.Instance.SetParameter(asmb, new Dictionary<string, string>
                    {
                        { RvSharedParameter.ParameterKey.Weight.ToString(), group.m_dTotalWeight.ToString() },
                    });
                }
                trans.Commit();
            }
        }
    }
}
