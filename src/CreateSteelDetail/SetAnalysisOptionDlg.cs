/*
 * Lets the user choose which placed structural column and framing families the analysis command
 * treats as RC columns and RC beams. The constructor collects candidate family names through
 * GetFamilySymbol and builds one FamilyInfo row per name, checked when the name was in the
 * previous setting. Previously saved names that are no longer placed go into ListRcColm/ListRcBeam
 * so the Shown handler can report them. Load binds the rows to the two grids, and mouse-down
 * records the selected rows so the following click can toggle all of them. OK rebuilds the output
 * lists from the checked rows, and Cancel leaves them holding only the unplaced names.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;

using RvCommon;

namespace CreateSteelDetail
{
    public partial class SetAnalysisOptionDlg : System.Windows.Forms.Form
    {
        // 処理結果ﾌﾗｸﾞ
        public enum ResultStatusValue
        {
            /// <summary>
            /// Result_NONE is the default value, so it stays when the form closes by any route
            /// other than the two buttons.
            /// </summary>
            Result_NONE = 0,        // 結果なし
            Result_OK = 1,          // OK
            Result_CANCEL = 2,      // キャンセル
        };
        /// <summary>
        /// Only btnOK_Click and btnCancel_Click set this, so callers should check it before
        /// trusting ListRcColm/ListRcBeam.
        /// </summary>
        public ResultStatusValue ResultStatus { get; set; }
        /// <summary>ドキュメント情報</summary>
        private Document DbDoc { get; set; }
        /// <summary>出力画面のdpi倍率</summary>
        public double DpiScale { get; set; }
        /// <summary>RC柱</summary>
        public List<string> ListRcColm { get; set; }
        /// <summary>RC梁</summary>
        public List<string> ListRcBeam { get; set; }
        /// <summary>RC柱一覧</summary>
        private List<FamilyInfo> ListGridColm { get; set; }
        /// <summary>RC梁一覧</summary>
        private List<FamilyInfo> ListGridBeam { get; set; }

        // マウスダウン時の選択行
        List<int> m_gridSelectColmRow = new List<int>();
        /// <summary>
        /// Filled by gridMouseDown with the rows selected at mouse-down and read by
        /// gridClickCheckBox; both take it by ref, so a new list they create replaces this field.
        /// </summary>
        List<int> m_gridSelectBeamRow = new List<int>();

        /// <summary>
        /// InitRcColm and InitRcBeam must not be null, because Contains and foreach are called on
        /// them.
        /// </summary>
        public SetAnalysisOptionDlg(Document doc, List<string> InitRcColm, List<string> InitRcBeam)
        {
            // 初期設定
            InitializeComponent();
            DbDoc = doc;
            // Set here, before Load runs, because gridInit multiplies row heights and column
            // widths by it.
            DpiScale = RvCommonFuncs.GetWindowDpiScale();       // 出力画面のdpi
            ListGridColm = new List<FamilyInfo>();
            ListGridBeam = new List<FamilyInfo>();

            // 設定対象ファミリ認識
            List<string> listColmFamily;                        // ドキュメントに配置されている全柱ファミリ
            List<string> listBeamFamily;                        // ドキュメントに配置されている全梁ファミリ
            // Needs DbDoc to be assigned first, since it queries that document.
            GetFamilySymbol(out listColmFamily, out listBeamFamily);

            // 柱
            bool bFlg;
            foreach (String sKeyColm in listColmFamily)
            {
                if (!string.IsNullOrEmpty(sKeyColm))
                {
                    bFlg = false;
                    // Only names present in the previous setting start checked; newly placed
                    // families start unchecked.
                    if (InitRcColm.Contains(sKeyColm)) { bFlg = true; }
                    ListGridColm.Add(new FamilyInfo(sKeyColm, bFlg));
                }
            }
            // Sorted before Load binds the list, so the grid shows names in string.Compare order.
            ListGridColm.Sort((a, b) => string.Compare(a.Name, b.Name));

            // 梁
            foreach (String sKeyBeam in listBeamFamily)
            {
                if (!string.IsNullOrEmpty(sKeyBeam))
                {
                    bFlg = false;
                    if (InitRcBeam.Contains(sKeyBeam)) { bFlg = true; }
                    ListGridBeam.Add(new FamilyInfo(sKeyBeam, bFlg));
                }
            }
            ListGridBeam.Sort((a, b) => string.Compare(a.Name, b.Name));

            // 前回設定リストに保存してある、現時点で配置されていないものは、StringListを経由して出力用に保存しておく
            ListRcColm = new List<string>();
            // Example: InitRcColm {"A","B"} with placed {"A","C"} gives grid rows A (checked) and
            // C (unchecked), and ListRcColm {"B"}, which Shown then reports.
            foreach (string sInitColm in InitRcColm)
            {
                if (!string.IsNullOrEmpty(sInitColm) && !listColmFamily.Contains(sInitColm))
                {
                    ListRcColm.Add(sInitColm);
                }
            }

            ListRcBeam = new List<string>();
            foreach (string sInitBeam in InitRcBeam)
            {
                if (!string.IsNullOrEmpty(sInitBeam) && !listBeamFamily.Contains(sInitBeam))
                {
                    ListRcBeam.Add(sInitBeam);
                }
            }
        }

        /// <summary>
        /// 選択可能なファミリシンボルの取得
        /// </summary>
        /// <param name="listColm">RC柱ファミリ名一覧</param>
        /// <param name="listBeam">RC梁ファミリ名一覧</param>
        private void GetFamilySymbol(out List<string> listColm, out List<string> listBeam)
        {
            // 初期設定
            listColm = new List<string>();
            listBeam = new List<string>();

            // 全ドキュメント配置柱・梁認識
            Autodesk.Revit.DB.FilteredElementCollector collectorColm = new Autodesk.Revit.DB.FilteredElementCollector(DbDoc);
            // OfClass and OfCategory both narrow the same collector, so it yields only family
            // instances of that category.
            collectorColm.OfClass(typeof(Autodesk.Revit.DB.FamilyInstance));
            collectorColm.OfCategory(Autodesk.Revit.DB.BuiltInCategory.OST_StructuralColumns);
            
            Autodesk.Revit.DB.FilteredElementCollector collectorBeam = new Autodesk.Revit.DB.FilteredElementCollector(DbDoc);
            collectorBeam.OfClass(typeof(Autodesk.Revit.DB.FamilyInstance));
            collectorBeam.OfCategory(Autodesk.Revit.DB.BuiltInCategory.OST_StructuralFraming);

            // Enumerating the collectors here runs the queries; columns come first, then beams, in
            // one list.
            List<Element> elememts = new List<Element>(collectorColm);
            elememts.AddRange(collectorBeam);

            // RC柱・梁以外のファミリ名一覧とRC柱・梁のファミリ名一覧を作成(同名は排除)
            FamilySymbol symbol;
            Dictionary<string, FamilySymbol> dicOther = new Dictionary<string, FamilySymbol>();
            Dictionary<string, FamilySymbol> dicRc = new Dictionary<string, FamilySymbol>();
            foreach (Element ele in elememts)
            {
                FamilyInstance inst = ele as FamilyInstance;
                if (inst == null) continue;

                // The family name of the instance's type is the key for both dictionaries, so all
                // instances of one family share one entry.
                ElementType elemType = inst.Symbol as ElementType;
                if (elemType == null) continue;

                FamilySymbol famSymbol = inst.Symbol as FamilySymbol;
                if (famSymbol == null) continue;

                // RC柱・梁以外と判定済みのファミリは対象外
                if (dicOther.TryGetValue(elemType.FamilyName, out symbol))
                {
                    // Once one instance marks a family as non-RC, later instances of that family
                    // skip the GetModelType check.
                    continue;
                }

                // ファミリの用途判定
                SteelDefine.ModelType eModelType = SteelDefine.Instance.GetModelType(inst);
                // None, RCColumn and RCGirder all count as RC candidates; any other model type
                // marks the whole family as non-RC.
                switch (eModelType)
                {
                    case SteelDefine.ModelType.None:        // 用途なし
                    case SteelDefine.ModelType.RCColumn:    // RC柱
                    case SteelDefine.ModelType.RCGirder:    // RC梁
                        break;

                    default:
                        // RC柱・梁でない
                        dicOther[elemType.FamilyName] = famSymbol;
                        continue;
                }

                // 同名のファミリはリストへは入れない
                if (!dicRc.TryGetValue(elemType.FamilyName, out symbol))
                {
                    // The first symbol found for a family name is kept; its category later decides
                    // whether the name lists as a column or a beam.
                    dicRc[elemType.FamilyName] = famSymbol;
                }
            }

            // 柱のカテゴリを認識
            Category catColm = DbDoc.Settings.Categories[Autodesk.Revit.DB.BuiltInCategory.OST_StructuralColumns]; // 柱

            // 対象リストに柱・梁を分けて登録
            foreach (KeyValuePair<string, FamilySymbol> pair in dicRc)
            {
                // RC柱・梁以外に同名のファミリが存在しない
                if (!dicOther.TryGetValue(pair.Key, out symbol))
                {
                    // The dicOther check excludes a family that an earlier instance put in dicRc
                    // but a later instance classed as non-RC. Any category other than structural
                    // columns goes to the beam list.
                    if (pair.Value.Category.Id.Value == catColm.Id.Value)
                    {
                        listColm.Add(pair.Key);
                    }
                    else
                    {
                        listBeam.Add(pair.Key);
                    }
                }
            }
        }

        /// <summary>
        /// データグリッドビューの初期化
        /// </summary>
        private void SetAnalysisOptionDlg_Load(object sender, EventArgs e)
        {
            // Runs after the constructor has built and sorted both lists.
            gridInit(gridColm, ListGridColm);
            gridInit(gridBeam, ListGridBeam);
        }

        /// <summary>
        /// 表示時に未配置リストをメッセージ出力
        /// </summary>
        private void SetAnalysisOptionDlg_Shown(object sender, EventArgs e)
        {
            // ﾌｧﾐﾘﾁｪｯｸ
            if (ListRcColm.Count > 0 || ListRcBeam.Count > 0)
            {
                // Runs in Shown rather than the constructor so the message box can use the visible
                // dialog as its owner.
                string sMessage = "下記ファミリは未配置のため除外しました。";
                foreach (string sKeyColm in ListRcColm) { sMessage += "\n " + sKeyColm; }
                foreach (string sKeyBeam in ListRcBeam) { sMessage += "\n " + sKeyBeam; }
                RvMessageBox.Error(sMessage, this);
            }
        }

        /// <summary>
        /// ＯＫボタン押下
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // RC柱・梁出力用StringListの元値消去
            ListRcColm.Clear();
            // Clearing drops the unplaced names collected in the constructor, so after OK only
            // checked, placed families remain in the output.
            ListRcBeam.Clear();

            // 選択したファミリを保存
            foreach (FamilyInfo FInfo in ListGridColm)
            {
                if (FInfo.Flg)
                {
                    ListRcColm.Add(FInfo.Name);
                }
            }
            foreach (FamilyInfo FInfo in ListGridBeam)
            {
                if (FInfo.Flg)
                {
                    ListRcBeam.Add(FInfo.Name);
                }
            }

            // ダイアログを閉じる
            ResultStatus = ResultStatusValue.Result_OK;
            // ResultStatus is set before Close so it is already final when the caller regains
            // control.
            Close();
        }

        /// <summary>
        /// キャンセルボタン押下
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // ダイアログを閉じる
            ResultStatus = ResultStatusValue.Result_CANCEL;
            Close();
        }

        /// <summary>
        /// RC柱_グリッド・マウスイベント（クリック）
        /// </summary>
        private void gridColm_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        { gridClickCheckBox(e, gridColm, ref m_gridSelectColmRow); }

        /// <summary>
        /// RC梁_グリッド・マウスイベント（クリック）
        /// </summary>
        private void gridBeam_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        { gridClickCheckBox(e, gridBeam, ref m_gridSelectBeamRow); }

        /// <summary>
        /// RC柱_グリッド・マウスイベント（ダウン）
        /// </summary>
        private void gridColm_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        { gridMouseDown(e, gridColm, ref m_gridSelectColmRow); }

        /// <summary>
        /// RC梁_グリッド・マウスイベント（ダウン）
        /// </summary>
        private void gridBeam_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        { gridMouseDown(e, gridBeam, ref m_gridSelectBeamRow); }


        /// <summary>
        /// 表の初期化
        /// </summary>
        private void gridInit(DataGridView grid, List<FamilyInfo> listInfo)
        {
            // ダイアログの表示に合わせて、行の高さを調整
            int iSize = grid.RowTemplate.Height;
            // Example: a template height of 21 at DpiScale 1.5 becomes 31 after truncation; iSize
            // keeps the unscaled 21 for the header height below.
            grid.RowTemplate.Height = (int)(iSize * DpiScale);

            // データ
            grid.DataSource = listInfo;

            // ヘッダー部飛び出し対応
            grid.Columns["Flg"].HeaderText = "";
            // The columns "Flg" and "Name" are generated from FamilyInfo's property names by the
            // DataSource binding, so renaming those properties breaks these lookups.
            grid.Columns["Flg"].Width = (int)(50 * DpiScale);
            grid.Columns["Name"].HeaderText = "ファミリ名";
            // Only the Flg column stays editable, and the click handlers treat column index 0 as
            // that check column.
            grid.Columns["Name"].ReadOnly = true;   // 横についでに変更ができないように
            grid.Columns["Name"].Width = (int)(200 * DpiScale);
            grid.ColumnHeadersHeight = (int)(iSize * DpiScale);
            grid.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None;        // 行の高さを自動調整しない。
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.EnableResizing;
            grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            grid.RowHeadersWidth = 30;
        }

        /// <summary>
        /// データグリッドビュー CheckBox選択
        /// </summary>
        /// <param name="e">対象グリッドのイベント</param>
        /// <param name="grid">対象データグリッドビュー</param>
        /// <param name="selectRow">mouse_downの対象行</param>
        private void gridClickCheckBox(DataGridViewCellMouseEventArgs e, DataGridView grid, ref List<int> selectRow)
        {
            // 左上の非表示の場所を選択していた場合は無視
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
            {
                // Negative indexes come from the header row or the row header column.
                return;
            }

            // チェック箇所でなかったら、何もせずに返す
            if (e.ColumnIndex != 0)
            {
                return;
            }

            // 選択行以外のセルをクリックした場合は、改めてセレクトリストを作りなおす。
            if (!selectRow.Contains(e.RowIndex))
            {
                // Clicking a check cell outside the rows recorded at mouse-down discards that
                // recording, so only the clicked row toggles.
                selectRow = new List<int>();
            }

            // セレクトリストに何もなかったら、自分いれる
            if (selectRow.Count <= 0)
            {
                selectRow.Add(e.RowIndex);
            }

            // Example: rows 1 and 3 were selected at mouse-down and the check on row 3 is clicked;
            // both rows flip, and row 1 is selected again. The values are written through the
            // binding into FamilyInfo.Flg, which btnOK_Click reads.
            foreach (int indexCol in selectRow)
            {
                // 選択された項目を正しくトグル動作させる
                if ((bool)grid.Rows[indexCol].Cells[0].Value == true)
                {
                    grid.Rows[indexCol].Cells[0].Value = false;
                }
                else
                {
                    grid.Rows[indexCol].Cells[0].Value = true;
                }

                // クリックした行以外の選択状態は消えてしまうので、再選択させる
                if (indexCol != e.RowIndex)
                {
                    // The clicked row is skipped because the grid selects it itself.
                    grid.Rows[indexCol].Selected = true;
                }
            }
        }

        /// <summary>
        /// データグリッドビュー mouse_down
        /// </summary>
        /// <param name="e">対象グリッドのイベント</param>
        /// <param name="grid">対象データグリッドビュー</param>
        /// <param name="selectRow">mouse_downの対象行</param>
        private void gridMouseDown(DataGridViewCellMouseEventArgs e, DataGridView grid, ref List<int> selectRow)
        {
            // 左上の非表示の場所を選択していた場合は無視
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
            {
                return;
            }

            // チェック箇所でなかったら、何もせずに返す
            if (e.ColumnIndex != 0)
            {
                return;
            }

            // 最初に初期化しておく
            selectRow = new List<int>();

            // マウスダウンの場所からセレクトリストが広がる(チェック位置が変更される)ため、ここで記録しておく
            if (grid.SelectedRows.Count <= 0)
            {
                // With no selected rows the list stays empty, and gridClickCheckBox then adds just
                // the clicked row.
                return;
            }
            foreach (DataGridViewRow row in grid.SelectedRows)
            {
                // Only non-negative indexes are recorded, because gridClickCheckBox uses them to
                // index grid.Rows.
                if (row.Index >= 0)
                {
                    selectRow.Add(row.Index);
                }
            }
        }

        /// <summary>
        /// Row model bound to each grid: Flg is the check state and Name the family name, and the
        /// property names become the grid's column names.
        /// </summary>
        private class FamilyInfo
        {
            public bool Flg { get; set; }
            public string Name { get; set; }

            public FamilyInfo(string sName, bool bFlg = false)
            {
                Name = sName;
                Flg = bFlg;
            }
        }
    }
}
