/*
 * Defines Revit external commands that run in manual transaction mode; each derives from
 * SteelCommandBase and overrides ExecuteMain to show a dialog or prompt for picks, then returns
 * Succeeded, Cancelled or Failed. EditMappingFile and FamilyMappingCheck both work on the
 * singleton mode SteelSystemCommon.Instance.UseFamilyType. EditMappingFile switches the mode and
 * saves the chosen mapping XML name, while FamilyMappingCheck steps the mode through three mapping
 * files and then restores it. HideDetailShape turns dialog check boxes into a table from assembly
 * prefix to part types, collects matching assemblies and loose detail elements in the active view,
 * and hides or unhides them in one transaction. The remaining commands update ribbon labels
 * through App, show version or path information, or pass licence code input to WinMessageExec.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

namespace CreateSteelDetail
{
    /// <summary>
    /// 鉄骨マッピングファイル設定を呼び出すコマンドです。
    /// </summary>
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    public class EditMappingFile : SteelCommandBase
    {
        /// <summary>
        /// コマンドの処理を行います。
        /// 使用するマッピングファイルを設定します。
        /// </summary>
        /// <param name="cmdData">[in]コマンドデータ</param>
        /// <param name="msg">[in]コメント</param>
        /// <param name="elems">[in]要素Set</param>
        /// <returns>コマンド処理結果</returns>
        public override Autodesk.Revit.UI.Result ExecuteMain(
                Autodesk.Revit.UI.ExternalCommandData cmdData,
                ref string msg,
                Autodesk.Revit.DB.ElementSet elems)
        {
            // 現在の利用タイプを保持
            int itype = (int)SteelSystemCommon.Instance.UseFamilyType;
            // Keeps the current mode's integer for the dialog only when the mode is RUG2019 or
            // RUG2022; any other mode is passed as 0. The failure branch below restores the mode
            // from this same value.
            if ((SteelSystemCommon.Instance.UseFamilyType != SteelSystemCommon.UseFamilyTypeMode.RUG2019) &&
                (SteelSystemCommon.Instance.UseFamilyType != SteelSystemCommon.UseFamilyTypeMode.RUG2022))
            {
                itype = 0;
            }

            // The dialog is modal, so ResultStatus and FamType are read only after the user has
            // closed it.
            EditMappingFileDlg dlg = new EditMappingFileDlg(DbDoc, itype);
            dlg.ShowDialog();
            EditMappingFileDlg.ResultStatusValue result = dlg.ResultStatus;
            // An explicit cancel and a Null status both end the command as Cancelled before the
            // mode or any saved setting is touched.
            if (result == EditMappingFileDlg.ResultStatusValue.Result_CANCEL ||
                result == EditMappingFileDlg.ResultStatusValue.Result_Null)
            {
                return Autodesk.Revit.UI.Result.Cancelled;
            }

            // 旧ファミリ仕様
            string XmlName = Properties.Resources.MAPPING_TYPE_RUG;
            // The mode is switched before the file is checked, which is why the missing-file
            // branch has to roll it back. FamType 1 selects the BIMSUMMIT mapping with RUG2019, 2
            // selects RUG2022, and any other value falls back to the RUG mapping with RUG2018.
            SteelSystemCommon.Instance.UseFamilyType = SteelSystemCommon.UseFamilyTypeMode.RUG2018;
            if (dlg.FamType == 1)
            {
                // BIMS製準拠
                XmlName = Properties.Resources.MAPPING_TYPE_BIMSUMMIT;
                SteelSystemCommon.Instance.UseFamilyType = SteelSystemCommon.UseFamilyTypeMode.RUG2019;
            }
            else if (dlg.FamType == 2)
            {
                // RUG2022準拠
                XmlName = Properties.Resources.MAPPING_TYPE_RUG2022;
                SteelSystemCommon.Instance.UseFamilyType = SteelSystemCommon.UseFamilyTypeMode.RUG2022;
            }

            // The mapping file is looked for in the folder that RvCommonFuncs.GetPath returns for
            // the executing assembly's location, joined with the XML name chosen above.
            string filePath = System.IO.Path.Combine(RvCommon.RvCommonFuncs.GetPath(System.Reflection.Assembly.GetExecutingAssembly().Location), XmlName);
            if (System.IO.File.Exists(filePath))
            {
                // Only the bare XML name, not the combined path, is stored under STEEL_DEFINE_XML,
                // and only after the file is found to exist.
                SystemCommon.SaveParam(AssemblyPath, SteelSystemCommon.ParamKey.STEEL_DEFINE_XML, XmlName, false, null);

                // The ribbon label takes the integer of the mode that was just set, so label and
                // saved mapping stay in step.
                App.SetCmdButtonEditMappingLabel((int)SteelSystemCommon.Instance.UseFamilyType);
            }
            else
            {
                // The error message includes the full path that was probed, so the user can see
                // where the file was expected.
                RvCommon.RvMessageBox.Error(string.Format("使用するマッピングファイルがないため変更できません。\n{0}", filePath), null);
                // Casting itype back gives the earlier mode only when that mode was RUG2019 or
                // RUG2022; for any other earlier mode it sets the enum value 0.
                SteelSystemCommon.Instance.UseFamilyType = (SteelSystemCommon.UseFamilyTypeMode)itype; // 元に戻す
                return Autodesk.Revit.UI.Result.Failed;
            }

            return Autodesk.Revit.UI.Result.Succeeded;
        }
    }

    /// <summary>
    /// ファミリマッピングチェックを呼び出すコマンドです。
    /// 柱と梁を指示してマッピングチェックを行う。
    /// </summary>
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    public class FamilyMappingCheck : SteelCommandBase
    {
        /// <summary>
        /// コマンドの処理を行います。
        /// 柱と梁を指示してマッピングチェックを行う
        /// </summary>
        /// <param name="cmdData">[in]コマンドデータ</param>
        /// <param name="msg">[in]コメント</param>
        /// <param name="elems">[in]要素Set</param>
        /// <returns>コマンド処理結果</returns>
        public override Autodesk.Revit.UI.Result ExecuteMain(
                Autodesk.Revit.UI.ExternalCommandData cmdData,
                ref string msg,
                Autodesk.Revit.DB.ElementSet elems)
        {
           // strMsg first holds the pick prompt and is reset further down to collect one result
           // line per mapping file.
           string strMsg = "";
            // The index of each entry is cast to UseFamilyTypeMode in the check loop and passed to
            // GetFamilyTypeName, so the order here decides which mode is active and which name is
            // printed while each file is tested.
            List<string> lstType = new List<string>();
            lstType.Add(Properties.Resources.MAPPING_TYPE_RUG); // 左ファミリから検索
            lstType.Add(Properties.Resources.MAPPING_TYPE_BIMSUMMIT);
            lstType.Add(Properties.Resources.MAPPING_TYPE_RUG2022);
            // Holds the column at index 0 and the beam at index 1; the checks below read the two
            // elements by those positions.
            List<FamilyInstance> lstFamIns = new List<FamilyInstance>();

            // 柱と梁のファミリを指示させる
            for (int i = 0; i < 2; i++)
            {
                // Pass 0 asks for a steel column and pass 1 for a steel beam; the same index
                // chooses the prompt, the category test and the retry message.
                string strStbName = "S造の柱";
                if (i == 1)
                {
                    strStbName = "S造の梁";
                }
                // 指示
                FamilyInstance curFamilyInstance = null;
                strMsg = string.Format("ファミリチェックを行うために{0}ファミリを選択してください。", strStbName);
                try
                {
                    // PickObject throws when the user cancels, and the catch turns that into
                    // Cancelled; any other exception raised during the pick takes the same path.
                    Reference reference = UiDoc.Selection.PickObject(ObjectType.Element, strMsg);
                    if (reference != null)
                    {
                        // The "as" cast yields null when the picked element is not a
                        // FamilyInstance, and that null leads to the retry path below.
                        curFamilyInstance = DbDoc.GetElement(reference) as FamilyInstance;
                    }
                }
                catch
                {
                    // キャンセル時はApplication Canceledエラーが発生する
                    return Autodesk.Revit.UI.Result.Cancelled;
                }

                // The category id value is compared with the integer of the built-in category, so
                // a column pass accepts only structural columns and a beam pass only structural
                // framing; a mismatch is turned into null.
                if (curFamilyInstance != null) // カテゴリチェック
                {
                    if (i == 0)
                    {
                        // 柱
                        if (curFamilyInstance.Category.Id.Value != (int)BuiltInCategory.OST_StructuralColumns)
                        {
                            curFamilyInstance = null;
                        }
                    }
                    else
                    {
                        // 梁
                        if (curFamilyInstance.Category.Id.Value != (int)BuiltInCategory.OST_StructuralFraming)
                        {
                            curFamilyInstance = null;
                        }
                    }
                }

                if (curFamilyInstance == null)
                {
                    // 未取得
                    if (i == 0)
                    {
                        RvCommon.RvMessageBox.Info("S造の構造柱ファミリを選択してください。", null);
                    }
                    else
                    {
                        RvCommon.RvMessageBox.Info("S造の構造フレームファミリを選択してください。", null);
                    }
                    // Decrementing i makes the for loop repeat the same pass, so the user is asked
                    // again until a valid element is picked or the pick is cancelled.
                    i--; // 指示をやり直す
                }
                else
                {
                    lstFamIns.Add(curFamilyInstance);
                }
            }

            // The picks leave elements selected, so the selection is cleared before the report is
            // shown.
            ClearSelectedElementIds(true); // 選択セットを解除
            // Guards the two indexed reads of lstFamIns in the loop below.
            if (lstFamIns.Count < 2)
            {
                return Autodesk.Revit.UI.Result.Failed;
            }

            // ファミリ判定の為に読込み設定を保持
            SteelSystemCommon.UseFamilyTypeMode curUseFamType = SteelSystemCommon.Instance.UseFamilyType;

            strMsg = "";

            // 柱/梁
            for (int n = 0; n < lstType.Count; n++)
            {
                // The mode is set to the list index before the XML is loaded, so the mode and the
                // loaded definitions describe the same mapping during this pass. A non-zero
                // LoadXml result skips the pass, and that file gets no line in the report.
                SteelSystemCommon.Instance.UseFamilyType = (SteelSystemCommon.UseFamilyTypeMode)n;
                if (SteelDefine.Instance.LoadXml(AssemblyPath, lstType[n]) != 0)
                {
                    // define.xml読込失敗
                    continue;
                }

                // The column is looked up with GetFamilyPreDefine, while the beam below uses
                // GetFamilyDefine; both elements also go through GetFamilyKind.
                SteelDefine.FamilyDefine preDef = SteelDefine.Instance.GetFamilyPreDefine(lstFamIns[0]); // 先行鉄骨は柱
                SteelDefine.FamilyKind kind = SteelDefine.Instance.Common.GetFamilyKind(lstFamIns[0], null, null);
                // Column score: 1 when GetFamilyKind recognises a kind, 2 when only a definition
                // is found, 0 otherwise. The kind test is checked first, so a recognised kind
                // scores 1 even when a definition also exists.
                int col1 = 0;
                string strMapCol = "不一致";
                if (kind != SteelDefine.FamilyKind.FamilyKind_Unknown) // 柱は先行以降は鉄骨種別のマッピングファイルを参照している
                {
                    col1 = 1;
                    strMapCol = string.Format("一致({0})", kind.ToString());
                }
                else if (preDef != null)
                {
                    col1 = 2;
                    strMapCol = string.Format("ファミリ名は一致");
                }

                // The beam is scored the same way as the column, reusing the kind variable.
                SteelDefine.FamilyDefine pBim = SteelDefine.Instance.GetFamilyDefine(lstFamIns[1]);
                kind = SteelDefine.Instance.Common.GetFamilyKind(lstFamIns[1], null, null);
                int col2 = 0;
                string strMapBem = "不一致";
                if (kind != SteelDefine.FamilyKind.FamilyKind_Unknown) // 梁は先行以降は鉄骨種別のマッピングファイルを参照している
                {
                    col2 = 1;
                    strMapBem = string.Format("一致({0})", kind.ToString());
                }
                else if (pBim != null)
                {
                    col2 = 2;
                    strMapBem = string.Format("ファミリ名は一致");
                }

                // Worked cases: col1=1 and col2=1 give 〇; col1=2 and col2=0 give △ because either
                // score is non-zero; col1=2 and col2=2 also give △; both 0 give Ｘ.
                string strColCondition = "Ｘ";
                if (col1 == 1 && col2 == 1)
                {
                    strColCondition = "〇";
                }
                else if (col1 > 0 || col2 > 0)
                {
                    strColCondition = "△";
                }

                string strFamType = SteelSystemCommon.GetFamilyTypeName((SteelSystemCommon.UseFamilyTypeMode)n);
                // Each line has the form mark, 【mapping name】, then the column and beam results,
                // for example "〇 【name】： 柱=一致(kind) 梁=一致(kind)".
                strMsg += string.Format("{0} 【{1}】： 柱={2} 梁={3}\n", strColCondition, strFamType, strMapCol, strMapBem);
            }

            // The report shows one line per mapping file that loaded. If no file loaded, strMsg
            // stays empty and only the surrounding guidance text appears.
            RvCommon.RvMessageBox.Info(string.Format("選択した柱と梁よりファミリのマッピングチェックを行いました。\n\n{0}\n〇となっているマッピングを利用してください。\n〇がない場合はファミリの確認とマッピングの編集が必要です。\n全て×の場合はサポート外のファミリになりますので、サポートにお問い合わせください。", strMsg), null);

            // 退避した値に戻す
            SteelSystemCommon.Instance.UseFamilyType = curUseFamType;

            // Before this return the mode saved ahead of the loop has been put back. The earlier
            // Cancelled and Failed returns happen before the loop changes the mode, so they need
            // no restore.
            return Autodesk.Revit.UI.Result.Succeeded;
        }
    }

    /// <summary>
    /// スケルトンアセンブラリング支援コマンドです。
    /// </summary>
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    public class SelectSkeletonMaster : SteelCommandBase
    {
        /// <summary>
        /// コマンドの処理を行います。
        /// スケルトンアセンブラリング支援コマンドです。
        /// </summary>
        /// <param name="cmdData">[in]コマンドデータ</param>
        /// <param name="msg">[in]コメント</param>
        /// <param name="elems">[in]要素Set</param>
        /// <returns>コマンド処理結果</returns>
        public override Autodesk.Revit.UI.Result ExecuteMain(
                Autodesk.Revit.UI.ExternalCommandData cmdData,
                ref string msg,
                Autodesk.Revit.DB.ElementSet elems)
        {
            // Stops with Failed when SteelCommonFuncs.IsProjectSave returns false for the
            // document; the second argument is passed as true.
            if (!SteelCommonFuncs.IsProjectSave(DbDoc, true))
            {
                return Result.Failed;
            }

            // 現在のマスター種別を確認
            string strMasterType = string.Empty;
            // SkeltonMasterExec is called with true and reports the master type through
            // strMasterType. Any result other than Succeeded is returned unchanged, and the button
            // label is left as it was.
            Result res = SkeltonMasterExec(true, out strMasterType);
            if (res != Result.Succeeded)
            {
                return res;
            }

            // The ribbon label is updated only after SkeltonMasterExec succeeds, using the master
            // type it reported.
            App.SetCmdButtonSelSkeletonMasterLabel(strMasterType);

            return Autodesk.Revit.UI.Result.Succeeded;
        }
    }

    /// <summary>
    /// RCS接合の編集を呼び出すコマンドです。
    /// </summary>
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    public class SetRCSJointStructure : SteelCommandBase
    {
        /// <summary>
        /// コマンドの処理を行います。
        /// RCS接合の設定ダイアログを表示します。
        /// </summary>
        /// <param name="cmdData">[in]コマンドデータ</param>
        /// <param name="msg">[in]コメント</param>
        /// <param name="elems">[in]要素Set</param>
        /// <returns>コマンド処理結果</returns>
        public override Autodesk.Revit.UI.Result ExecuteMain(
                Autodesk.Revit.UI.ExternalCommandData cmdData,
                ref string msg,
                Autodesk.Revit.DB.ElementSet elems)
        {
            // The RCS joint dialog is modal; its status and RcsFlg are read after it closes.
            SteelColumnRCDlg dlg = new SteelColumnRCDlg(DbDoc);
            dlg.ShowDialog();
            SteelColumnRCDlg.ResultStatusValue result = dlg.ResultStatus;
            if (result == SteelColumnRCDlg.ResultStatusValue.Result_CANCEL ||
                result == SteelColumnRCDlg.ResultStatusValue.Result_Null)
            {
                return Autodesk.Revit.UI.Result.Cancelled;
            }

            // RcsFlg as left by the dialog decides the button label; a cancelled or Null dialog
            // returns earlier and leaves the label unchanged.
            App.SetCmdButtonRCSJointStructureLabel(dlg.RcsFlg);

            return Autodesk.Revit.UI.Result.Succeeded;
        }
    }

    /// <summary>
    /// 詳細部材の表示／非表示を呼び出すコマンドです。
    /// </summary>
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    public class HideDetailShape : SteelCommandBase
    {
        /// <summary>
        /// Collects the ids passed to the view in a single hide or unhide call. ViewHideDetail adds
        /// each matching assembly here, SetHideElement adds each member or loose element whose
        /// state has to change, and the whole collection is then applied at once.
        /// </summary>
        private ICollection<ElementId> m_hideIds = new List<ElementId>();

        // 2016.01.15 Add スプライス毎に分類
        // プレフィックスチェック判定用
        private List<string> m_prefixList = new List<string>();
        // プレフィックスに対する非表示の鉄骨種別
        // 鉄骨種別毎に処理を行う
        private Dictionary<string, List<string>> m_dicAssembToType = new Dictionary<string, List<string>>();
        // 2016.01.15 EOF

        public SteelAssemblyManager AssemblyMgr { get; set; }

        /// <summary>
        /// The setter replaces the collection object itself, so later additions go to whatever
        /// collection was assigned.
        /// </summary>
        public ICollection<ElementId> HideIds
        {
            get { return m_hideIds; }
            set { m_hideIds = value; }
        }

        // 2016.01.15 Add
        public List<string> HidePrefixList
        {
            // Holds the assembly type prefixes chosen in the dialog; an assembly is processed only
            // when the prefix derived from its type name is in this list.
            get { return m_prefixList; }
            set { m_prefixList = value; }
        }

        /// <summary>
        /// Maps each chosen prefix to the part types to act on. ViewHideDetail looks it up by the
        /// group type read from each element's detail storage, so the keys must equal those stored
        /// group names.
        /// </summary>
        public Dictionary<string, List<string>> DicAssembToType
        {
            get { return m_dicAssembToType; }
            set { m_dicAssembToType = value; }
        }
        // 2016.01.15 EOF

        /// <summary>
        /// コマンドの処理を行います。
        /// 詳細部材の表示／非表示を切り替えます。
        /// </summary>
        /// <param name="cmdData">[in]コマンドデータ</param>
        /// <param name="msg">[in]コメント</param>
        /// <param name="elems">[in]要素Set</param>
        /// <returns>コマンド処理結果</returns>
        public override Autodesk.Revit.UI.Result ExecuteMain(
                Autodesk.Revit.UI.ExternalCommandData cmdData,
                ref string msg,
                Autodesk.Revit.DB.ElementSet elems)
        {
            // HideAll decides between hiding and unhiding and is set from the dialog result below.
            bool HideAll = true;

            // 選択用ダイアログ表示
            HideDetailShapeDlg dlg = new HideDetailShapeDlg(AssemblyPath);

            dlg.ShowDialog();
            HideDetailShapeDlg.ResultStatusValue result = dlg.ResultStatus;
            // Result_HIDE hides, Result_HIDERESET unhides, and any other status cancels before the
            // assembly manager is created.
            if (result == HideDetailShapeDlg.ResultStatusValue.Result_HIDE)
            {
                HideAll = true;
            }
            else if (result == HideDetailShapeDlg.ResultStatusValue.Result_HIDERESET)
            {
                HideAll = false;
            }
            else
            {
                return Autodesk.Revit.UI.Result.Cancelled;
            }

            // The assembly manager supplies the prefix strings that become the keys of
            // HidePrefixList and DicAssembToType below.
            AssemblyMgr = CreateAssemblyManager();
            string pfBh;
            string pfJH;
            string pfBPL;
            string pfCPLC;
            string pfCPLD;
            string pfCPLE;
            string pfCPLG;
            string pfGS;
            string pfDUMPL;
            string pfWPL;
            string pfHPL;
            string pfCHPL;
            string pfCWPL;
            string pfGHPL;
            string pfGWPL;
            string pfSTP;
            string pfDIA;
            // Fills seventeen part-type prefixes through out arguments; the order of the arguments
            // in this call, not the order of the declarations above, decides which variable
            // receives which value.
            GetSystemCommonTypePrefix(
                out pfWPL,
                out pfJH,
                out pfBh,
                out pfBPL,
                out pfDIA,
                out pfGS,
                out pfSTP,
                out pfGWPL,
                out pfGHPL,
                out pfCPLC,
                out pfCPLD,
                out pfCPLE,
                out pfDUMPL,
                out pfCHPL,
                out pfCWPL,
                out pfHPL,
                out pfCPLG);

            // 表示／非表示判定用鉄骨種別
            HidePrefixList.Clear();
            // Dictionary.Add throws on a duplicate key, so both collections are emptied first, and
            // every prefix added below must differ from all others added in the same run.
            DicAssembToType.Clear();

            // 柱継手
            if (dlg.IsGroupColmSpl)
            {
                // A group adds entries only when its group flag and at least one of its check
                // boxes are set; otherwise it adds no key, and elements of that group are left as
                // they are.
                if (dlg.IsCheckColmSpl || dlg.IsCheckColmSplBolt)
                {
                    List<string> lstType = new List<string>();
                    if (dlg.IsCheckColmSpl)
                    {
                        lstType.Add(pfCHPL);
                    }
                    if (dlg.IsCheckColmSplBolt)
                    {
                        lstType.Add(pfBh);
                    }

                    // プレフィックスから種別を取得している為、複数プレフィックスを設定
                    HidePrefixList.Add(AssemblyMgr.PrefixCJ);
                    // The same list object is stored under both the CJ and PJ keys, so both
                    // prefixes act on the same part types.
                    DicAssembToType.Add(AssemblyMgr.PrefixCJ, lstType);
                    HidePrefixList.Add(AssemblyMgr.PrefixPJ);
                    DicAssembToType.Add(AssemblyMgr.PrefixPJ, lstType);
                }
            }

            // 大梁継手
            if (dlg.IsGroupGirderSpl)
            {
                if (dlg.IsCheckGirderSpl || dlg.IsCheckGirderSplBolt)
                {
                    List<string> lstType = new List<string>();
                    if (dlg.IsCheckGirderSpl)
                    {
                        lstType.Add(pfCHPL);
                    }
                    if (dlg.IsCheckGirderSplBolt)
                    {
                        lstType.Add(pfBh);
                    }

                    // プレフィックスから種別を取得している為、複数プレフィックスを設定
                    HidePrefixList.Add(AssemblyMgr.PrefixGJ);
                    // Girder splices share one list between the GJ and BJ prefixes, in the same
                    // way as column splices.
                    DicAssembToType.Add(AssemblyMgr.PrefixGJ, lstType);
                    HidePrefixList.Add(AssemblyMgr.PrefixBJ);
                    DicAssembToType.Add(AssemblyMgr.PrefixBJ, lstType);
                }
            }

            // ブレース継手
            if (dlg.IsGroupBraceSpl)
            {
                if (dlg.IsCheckBraceSpl || dlg.IsCheckBraceSplBolt)
                {
                    List<string> lstType = new List<string>();
                    if (dlg.IsCheckBraceSpl)
                    {
                        lstType.Add(pfCHPL);
                    }
                    if (dlg.IsCheckBraceSplBolt)
                    {
                        lstType.Add(pfBh);
                    }

                    // プレフィックスから種別を取得している為、複数プレフィックスを設定
                    HidePrefixList.Add(AssemblyMgr.PrefixVJ);
                    DicAssembToType.Add(AssemblyMgr.PrefixVJ, lstType);
                }
            }

            // 柱材端補剛プレート
            if (dlg.IsGroupColmGpl)
            {
                // With all three boxes checked, the list gets seven entries: CPLC, CPLD, CPLE,
                // CPLG, DUMPL, Bh and JH.
                if (dlg.IsCheckColmGpl || dlg.IsCheckColmRibPl || dlg.IsCheckColmGplBolt)
                {
                    List<string> lstType = new List<string>();
                    if (dlg.IsCheckColmGpl)
                    {
                        lstType.Add(pfCPLC);
                        lstType.Add(pfCPLD);
                        lstType.Add(pfCPLE);
                        lstType.Add(pfCPLG);
                    }
                    if (dlg.IsCheckColmRibPl)
                    {
                        lstType.Add(pfDUMPL);
                    }
                    if (dlg.IsCheckColmGplBolt)
                    {
                        lstType.Add(pfBh);
                        lstType.Add(pfJH);
                    }

                    // プレフィックスから種別を取得している為、複数プレフィックスを設定
                    HidePrefixList.Add(AssemblyMgr.PrefixCGJ);
                    DicAssembToType.Add(AssemblyMgr.PrefixCGJ, lstType);
                    HidePrefixList.Add(AssemblyMgr.PrefixPGJ);
                    DicAssembToType.Add(AssemblyMgr.PrefixPGJ, lstType);
                }
            }

            // 梁材端補剛プレート
            if (dlg.IsGroupBeamGpl)
            {
                if (dlg.IsCheckBeamGpl || dlg.IsCheckBeamRibPl || dlg.IsCheckBeamGplBolt)
                {
                    List<string> lstType = new List<string>();
                    if (dlg.IsCheckBeamGpl)
                    {
                        lstType.Add(pfCPLC);
                        lstType.Add(pfCPLD);
                        lstType.Add(pfCPLE);
                        lstType.Add(pfCPLG);
                    }
                    if (dlg.IsCheckBeamRibPl)
                    {
                        lstType.Add(pfDUMPL);
                    }
                    if (dlg.IsCheckBeamGplBolt)
                    {
                        lstType.Add(pfBh);
                        lstType.Add(pfJH);
                    }

                    // プレフィックスから種別を取得している為、複数プレフィックスを設定
                    HidePrefixList.Add(AssemblyMgr.PrefixGGJ);
                    DicAssembToType.Add(AssemblyMgr.PrefixGGJ, lstType);
                    HidePrefixList.Add(AssemblyMgr.PrefixBGJ);
                    DicAssembToType.Add(AssemblyMgr.PrefixBGJ, lstType);
                }
            }

            // ブレース筋違プレート
            if (dlg.IsGroupBraceKame)
            {
                if (dlg.IsCheckBraceKamePl || dlg.IsCheckBraceKameBolt)
                {
                    List<string> lstType = new List<string>();
                    if (dlg.IsCheckBraceKamePl)
                    {
                        lstType.Add(pfCPLE);
                    }
                    if (dlg.IsCheckBraceKameBolt)
                    {
                        lstType.Add(pfBh);
                    }
                    // プレフィックスから種別を取得している為、複数プレフィックスを設定
                    HidePrefixList.Add(AssemblyMgr.PrefixVGJ);
                    DicAssembToType.Add(AssemblyMgr.PrefixVGJ, lstType);
                }
            }

            // 接合パネルゾーン
            if (dlg.IsGroupPanelZone)
            {
                // The panel zone group lists four part types for the zone plates and one for the
                // diaphragm, all under the single PZ prefix.
                if (dlg.IsCheckPanelZone || dlg.IsCheckDia)
                {
                    List<string> lstType = new List<string>();
                    if (dlg.IsCheckPanelZone)
                    {
                        lstType.Add(pfGS);
                        lstType.Add(pfSTP);
                        lstType.Add(pfGWPL);
                        lstType.Add(pfGHPL);
                    }
                    if (dlg.IsCheckDia)
                    {
                        lstType.Add(pfDIA);
                    }
                    // プレフィックスから種別を取得している為、複数プレフィックスを設定
                    HidePrefixList.Add(AssemblyMgr.PrefixPZ);
                    DicAssembToType.Add(AssemblyMgr.PrefixPZ, lstType);
                }
            }

            // ベース
            if (dlg.IsGroupBase)
            {
                // The anchor option adds two part types, WPL and Bh, and the list is shared by the
                // base-plate and dummy base-plate prefixes.
                if (dlg.IsCheckBase || dlg.IsCheckBaseRibPl || dlg.IsCheckBaseAnc)
                {
                    List<string> lstType = new List<string>();
                    if (dlg.IsCheckBase)
                    {
                        lstType.Add(pfBPL);
                    }
                    if (dlg.IsCheckBaseRibPl)
                    {
                        lstType.Add(pfDUMPL);
                    }
                    if (dlg.IsCheckBaseAnc)
                    {
                        lstType.Add(pfWPL);
                        lstType.Add(pfBh);
                    }
                    // プレフィックスから種別を取得している為、複数プレフィックスを設定
                    HidePrefixList.Add(AssemblyMgr.PrefixBPL);
                    DicAssembToType.Add(AssemblyMgr.PrefixBPL, lstType);
                    HidePrefixList.Add(AssemblyMgr.PrefixDumBPL);
                    DicAssembToType.Add(AssemblyMgr.PrefixDumBPL, lstType);
                }
            }

            // Etc.
            if (dlg.IsGroupEtc)
            {
                if (dlg.IsCheckEtcPl)
                {
                    List<string> lstType = new List<string>();
                    lstType.Add(pfDUMPL);

                    // プレフィックスから種別を取得している為、プレフィックスを設定
                    string pfEtc = "Etc";
                    // No AssemblyMgr prefix is used for this group; the literal "Etc" has to match
                    // both the derived assembly prefix and the stored group name.
                    HidePrefixList.Add(pfEtc);
                    DicAssembToType.Add(pfEtc, lstType);
                }
            }

            // Hiding with nothing selected cancels here. Unhiding goes on even with empty
            // collections, in which case ViewHideDetail matches nothing from this run's selection.
            if (HideAll && ((HidePrefixList.Count <= 0) | (DicAssembToType.Count <= 0)))
            {
                return Autodesk.Revit.UI.Result.Cancelled;
            }

            // チェックをもとに詳細部材非表示対象をリストアップしてAsse非表示
            if(ViewHideDetail(DbDoc.ActiveView, HideAll, false) != 0)
            {
                // ViewHideDetail returns non-zero only when the transaction throws, and that case
                // is reported to Revit as Cancelled.
                return Autodesk.Revit.UI.Result.Cancelled;
            }

            return Autodesk.Revit.UI.Result.Succeeded;
        }

        /// <summary>
        /// 入力したビュー内の詳細部材を指定条件に応じて非表示にします。
        /// </summary>
        /// <param name="view">[in]処理対象ビュー</param>
        /// <param name="bHide">[in]非表示・表示設定 true:非表示 false:表示</param>
        /// <param name="bTemp">[in]非表示・表示設定 true:仮非表示、 false:永続的非表示</param>
        /// <returns>処理結果</returns>
        public int ViewHideDetail(Autodesk.Revit.DB.View view, bool bHide, bool bTemp)
        {
            // The progress bar is shown on top of the Revit main window before the elements are
            // collected.
            RvCommon.RvWindowHandle hwndRevit = RvCommon.RvCommonFuncs.GetRevitWindowHandle();
            RvCommon.RvTreadProgressBar threadBar = new RvCommon.RvTreadProgressBar();
            if (threadBar != null)
            {
                threadBar.Show(hwndRevit);
                threadBar.SetPos("詳細部材判定開始...", 0);
            }

            System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
            sw.Start();

            // ビュー内の詳細部材を取得
            int nret;
            // lstInsID is treated as assembly candidates and lstWPOWID as detail elements outside
            // assemblies, matching how the two loops below use them.
            List<ElementId> lstInsID = new List<ElementId>();
            List<ElementId> lstWPOWID = new List<ElementId>();

            if (bHide)
            {
                nret = GetDetailElementIds(ref lstInsID, ref lstWPOWID, threadBar, null, view, false, false, null);
            }
            else
            {
                // Only the sixth argument to GetDetailElementIds differs between hiding and
                // unhiding.
                nret = GetDetailElementIds(ref lstInsID, ref lstWPOWID, threadBar, null, view, true, false, null);
            }

            // Both early exits close the progress bar and return 0, so the caller treats them as
            // success and no completion message is shown.
            if (nret != 0)
            {
                if (threadBar != null)
                {
                    threadBar.StopDummySubProgress();
                    threadBar.Close();
                }
                return 0;
            }
            if (lstInsID.Count <= 0 && lstWPOWID.Count <= 0)
            {
                if (threadBar != null)
                {
                    threadBar.StopDummySubProgress();
                    threadBar.Close();
                }
                return 0;
            }

            int nGroup = 0;
            int nParts = -1;
            string strGroupType = string.Empty;
            string strPartsType = string.Empty;
            // asse分類
            foreach (ElementId id in lstInsID)
            {
                Element curElement = DbDoc.GetElement(id);
                AssemblyInstance curAssem = curElement as AssemblyInstance;
                if (curAssem != null)
                {
                    // The prefix is what DeleteNumberString returns for the assembly type name,
                    // and it has to equal a HidePrefixList entry exactly.
                    string strPrefix = RvCommon.RvCommonFuncs.DeleteNumberString(curAssem.AssemblyTypeName);
                    if (HidePrefixList.Contains(strPrefix)) // プレフィックスチェック
                    {
                        // アセンブリ対象
                        HideIds.Add(id);
                        // The assembly id was added to HideIds before its members are checked, so
                        // a matching assembly is hidden or unhidden even when none of its members
                        // pass the type test.
                        ICollection<ElementId> memberID = curAssem.GetMemberIds();
                        foreach (ElementId pid in memberID)
                        {
                            // A member is skipped when GetDetailStorage returns false. Otherwise
                            // its group type must be a dictionary key and its part type must be in
                            // that key's list; for example, with only the column splice bolt box
                            // checked, a member stored with group PrefixCJ and part pfBh passes.
                            if (SteelCommonFuncs.GetDetailStorage(DbDoc, pid, out strGroupType, out strPartsType, out nGroup, out nParts))
                            {
                                // 鉄骨種別をチェックして非表示/表示
                                List<string> lstTypeCheck = new List<string>();
                                // The list created above is replaced by TryGetValue, and both
                                // stored strings have to be non-null before the lookup is tried.
                                if (strGroupType != null &&
                                    strPartsType != null &&
                                    DicAssembToType.TryGetValue(strGroupType, out lstTypeCheck))
                                {
                                    if (lstTypeCheck.Contains(strPartsType)) // 種別のチェック
                                    {
                                        // SetHideElement adds the member only when its current
                                        // state differs from the requested one; its return value
                                        // is not used here.
                                        SetHideElement(view, pid, bHide);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // アセンブリ対象外のボルト等
            foreach (ElementId id in lstWPOWID)
            {
                // Elements outside assemblies get the same group and part-type test but no
                // assembly prefix check.
                if (SteelCommonFuncs.GetDetailStorage(DbDoc, id, out strGroupType, out strPartsType, out nGroup, out nParts))
                {
                    // 鉄骨種別をチェックして非表示/表示
                    List<string> lstTypeCheck = new List<string>();
                    if (strGroupType != null &&
                        strPartsType != null &&
                        DicAssembToType.TryGetValue(strGroupType, out lstTypeCheck))
                    {
                        if (lstTypeCheck.Contains(strPartsType)) // 種別のチェック
                        {
                            SetHideElement(view, id, bHide);
                        }
                    }
                }
            }

            // When nothing was collected, the command ends without opening a transaction or
            // showing a message.
            if (HideIds.Count <= 0)
            {
                if (threadBar != null)
                {
                    threadBar.StopDummySubProgress();
                    threadBar.Close();
                }
                return 0;
            }

            string strMsg;
            if (bHide)
            {
                strMsg = "非表示 処理中 ･･･";
            }
            else
            {
                strMsg = "表示 処理中 ･･･";
            }
            if (threadBar != null)
            {
                // The bar runs from 0 to the number of collected ids, and its cancel button is
                // hidden because the view change below cannot be interrupted.
                threadBar.SetInfo(RvCommon.RvCommonFuncs.MenuCmdHideDetailShape, "表示／非表示中...", 0, HideIds.Count, 0, true);
                threadBar.Message = string.Format(strMsg);
                threadBar.HideCancelButton();
                threadBar.StartDummySubProgress();
            }

            // The transaction is named after the MenuCmdHideDetailShape menu string.
            using (Transaction trans = new Transaction(DbDoc, RvCommon.RvCommonFuncs.MenuCmdHideDetailShape))
            {
                trans.Start();
                try
                {
                    // 時間の掛かる処理でトランザクションの待ちメッセージ対策
                    RvCommon.RvTransactionWarningSwallower warningSwallower = new RvCommon.RvTransactionWarningSwallower(null, null);
                    // The warning swallower is installed as the failures preprocessor with flag 1,
                    // and SetClearAfterRollback(true) clears pending failures if the transaction
                    // rolls back.
                    warningSwallower.WarningSwallowerFlag = 1;
                    FailureHandlingOptions failOptions = trans.GetFailureHandlingOptions();
                    failOptions.SetFailuresPreprocessor(warningSwallower);
                    failOptions.SetClearAfterRollback(true);
                    trans.SetFailureHandlingOptions(failOptions);

                    // bTemp chooses between HideElementsTemporary and HideElements; unhiding calls
                    // UnhideElements and ignores bTemp.
                    if (bHide)
                    {
                        if(bTemp)
                        {
                            view.HideElementsTemporary(HideIds);
                        }
                        else
                        {
                            view.HideElements(HideIds);
                        }
                    }
                    else
                    {
                        view.UnhideElements(HideIds);
                    }

                    // Commit runs only when the transaction has not already been committed.
                    if (trans.GetStatus() != TransactionStatus.Committed)
                    {
                        trans.Commit();
                    }
                }
                catch (Exception)
                {
                    // On any exception the bar is closed, the transaction is rolled back if still
                    // started, the elapsed time is shown in an error message, and 1 is returned.
                    if (threadBar != null)
                    {
                        threadBar.StopDummySubProgress();
                        threadBar.Close();
                    }
                    if (trans.GetStatus() == Autodesk.Revit.DB.TransactionStatus.Started)
                    {
                        trans.RollBack();
                    }
                    sw.Stop();
                    RvCommon.RvMessageBox.Error(string.Format("処理中にエラーが発生しました。 \r\n\r\n処理時間：{0} ﾐﾘ秒", sw.ElapsedMilliseconds), null);
                    return 1;
                }
            }

            if (threadBar != null)
            {
                threadBar.StopDummySubProgress();
                threadBar.Close();
            }

            sw.Stop();
            // The elapsed time covers element collection and the transaction, since the stopwatch
            // started before GetDetailElementIds.
            RvCommon.RvMessageBox.Info(string.Format("処理が終了しました。 \r\n\r\n処理時間：{0} ﾐﾘ秒", sw.ElapsedMilliseconds), null);

            return 0;
        }

        /// <summary>
        /// Returns -1 for a missing element, 0 when the element is already in the requested state,
        /// -1 when it cannot be hidden in the view, and 1 when it was added to HideIds. CanBeHidden
        /// is checked only when hiding.
        /// </summary>
        public int SetHideElement(Autodesk.Revit.DB.View view, ElementId elemId, bool bHide)
        {
            Autodesk.Revit.DB.Element curElement = DbDoc.GetElement(elemId);
            if (curElement == null)
            {
                return -1;
            }

            // IsHiddenElementOrCategory reports the element as hidden when either the element or
            // its category is hidden in the view.
            bool isHidden = RvCommon.RvCommonFuncs.IsHiddenElementOrCategory(curElement, view);
            if ((bHide && isHidden) || (!bHide && !isHidden))
            {
                return 0;
            }

            if (bHide && (!curElement.CanBeHidden(view)))
            {
                return -1;
            }

            HideIds.Add(elemId);
            return 1;
        }
    }

    /// <summary>
    /// バージョン情報を表示するコマンドです。
    /// </summary>
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    public class DispVerInfo : SteelCommandBase
    {
        public DispVerInfo()
        {
            // Clears the base class flag m_bCheckHASP before ExecuteMain runs.
            m_bCheckHASP = false;
        }

        /// <summary>
        /// 現在のバージョン情報を表示するコマンドの処理を行います。
        /// </summary>
        /// <param name="cmdData">[in]コマンドデータ</param>
        /// <param name="msg">[in]コメント</param>
        /// <param name="elems">[in]要素Set</param>
        /// <returns>コマンド処理結果</returns>
        public override Autodesk.Revit.UI.Result ExecuteMain(
                Autodesk.Revit.UI.ExternalCommandData cmdData,
                ref string msg,
                Autodesk.Revit.DB.ElementSet elems)
        {
            string strTitle = AssemblyPath;
            // The version file path is derived from AssemblyPath, which is also the title under
            // which the popup setting is saved.
            string strFilePath = SteelCommonFuncs.GetVerFilePath(strTitle);

            bool isPopup = true;
            int check;
            // A stored UPDATE_POPUP value that does not parse as an int counts as 1; only 0 turns
            // the popup off.
            if (!int.TryParse(SteelSystemCommon.Instance.GetParamValue(SteelSystemCommon.ParamKey.UPDATE_POPUP), out check))
            {
                check = 1;
            }

            if (check == 0)
            {
                isPopup = false;
            }

            // A missing or empty version file path fails the command before the dialog opens.
            if (string.IsNullOrEmpty(strFilePath) || !System.IO.File.Exists(strFilePath))
            {
                RvCommon.RvMessageBox.Error("バージョンファイルが取得できませんでした。", null);
                return Autodesk.Revit.UI.Result.Failed;
            }

            SteelDetailVerInfo dlg = new SteelDetailVerInfo(strFilePath, isPopup);
            dlg.ShowDialog();
            // The setting is saved only when the user changed it. For example, a stored 0 gives
            // isPopup false, and if the user turns the popup on, 1 is saved.
            if (dlg.IsPopUp != isPopup)
            {
                check = 1;
                if (!dlg.IsPopUp)
                {
                    check = 0;
                }
                SteelSystemCommon.Instance.SaveParam<int>(strTitle, SteelSystemCommon.ParamKey.UPDATE_POPUP, SteelSystemCommon.SectionName.Common, check);
            }

            return Autodesk.Revit.UI.Result.Succeeded;
        }
    }

    /// <summary>
    /// ライセンス管理を行うコマンドです。
    /// </summary>
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    public class LicenseManager : SteelCommandBase
    {
        public LicenseManager()
        {
            // Like DispVerInfo, this command clears m_bCheckHASP in its constructor.
            m_bCheckHASP = false;
        }

        /// <summary>
        /// ライセンス設定ダイアログを表示するコマンドの処理を行います。
        /// </summary>
        /// <param name="cmdData">[in]コマンドデータ</param>
        /// <param name="msg">[in]コメント</param>
        /// <param name="elems">[in]要素Set</param>
        /// <returns>コマンド処理結果</returns>
        public override Autodesk.Revit.UI.Result ExecuteMain(
                Autodesk.Revit.UI.ExternalCommandData cmdData,
                ref string msg,
                Autodesk.Revit.DB.ElementSet elems)
        {
            // 最新化のために切断する
            m_App.LoginNetHASP(false);
            // LoginNetHASP(false) and then LogoutNetHASP run before the dialog so the licence
            // state can be read afresh.
            m_App.LogoutNetHASP();

            // ネットライセンス設定ダイアログを表示
            LicenseManagerDlg dlg = new LicenseManagerDlg();
            dlg.ShowDialog();

			LicenseManagerDlg.ResultStatusValue result = dlg.ResultStatus;

            // res starts at 1, so any dialog result other than ACODE or TCODE is returned as
            // Cancelled without calling WinMessageExec.
            int res = 1;
            string strOp = string.Empty;
            string strMsg = string.Empty;
            if (result == LicenseManagerDlg.ResultStatusValue.Result_ACODE)
            {
                // The option string starts with "-OPINPUT " followed by the prompt text;
                // WinMessageExec receives the whole string.
                strOp = "-OPINPUT ";
                strOp += "REVIT連携ｵﾌﾟｼｮﾝを設定します。 2つの許可ｺｰﾄﾞ(Aｺｰﾄﾞ)を入力(白色ｴﾘｱをﾏｳｽで指示後数字入力)して OKﾎﾞﾀﾝを押して下さい。Aｺｰﾄﾞが不明の場合は販売元へ問い合わせて下さい ";
                res = WinMessageExec(strOp, ref strMsg);
            }
            else if (result == LicenseManagerDlg.ResultStatusValue.Result_TCODE)
            {
                // The T code path builds its string the same way, starting with "-tcode ".
                strOp = "-tcode ";
                strOp += "使用期限を延長します。 Tｺｰﾄﾞを入力(白色ｴﾘｱをﾏｳｽで指示後数字入力)して OKﾎﾞﾀﾝを押して下さい。 Tｺｰﾄﾞが不明の場合は販売元へお問い合わせ下さい";
                res = WinMessageExec(strOp, ref strMsg);
            }

            // A WinMessageExec result of 1 means Cancelled, 0 means success and leads to
            // EndMessageDialog, and any other value means Failed, shown with strMsg when it is not
            // empty.
            if (res == 1)
            {
                return Autodesk.Revit.UI.Result.Cancelled;
            }
            else if(res != 0)
            {
                if(!string.IsNullOrEmpty(strMsg))
                {
                    RvCommon.RvMessageBox.Info(strMsg, null);
                }

                return Autodesk.Revit.UI.Result.Failed;
            }

            EndMessageDialog("");

            return Autodesk.Revit.UI.Result.Succeeded;
        }
    }

    /// <summary>
    /// 現状使用しているコマンドのパスを表示です。
    /// </summary>
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    public class PathInfo : SteelCommandBase
    {
        public PathInfo()
        {
            m_bCheckHASP = false;
        }

        /// <summary>
        /// 使用しているコマンド位置を表示のコマンドの処理を行います。
        /// </summary>
        /// <param name="cmdData">[in]コマンドデータ</param>
        /// <param name="msg">[in]コメント</param>
        /// <param name="elems">[in]要素Set</param>
        /// <returns>コマンド処理結果</returns>
        public override Autodesk.Revit.UI.Result ExecuteMain(
                Autodesk.Revit.UI.ExternalCommandData cmdData,
                ref string msg,
                Autodesk.Revit.DB.ElementSet elems)
        {
            // The path dialog is modal, and the command returns Succeeded on every path.
            SteelDetailPathInfo dlg = new SteelDetailPathInfo();
            dlg.ShowDialog();
            return Autodesk.Revit.UI.Result.Succeeded;
        }
    }
}
