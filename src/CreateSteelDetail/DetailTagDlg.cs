/*
 * Lets the user choose, for each of eight joint and plate kinds, whether a tag is created and
 * which tag family type it uses, and returns the choices through SettingInfo and ResultStatus. The
 * constructor reads the saved settings for every row into SettingInfo. The Load handler then
 * builds the "Family : Type" lookup dictionaries from the Revit document and binds a grid of
 * TagViewInfo rows, followed by an added combo column and a button column. RessetCmbFamilyName
 * refills the combos after each family load. Splice rows draw from assembly tag types and all
 * other rows from connection plate tag types. The per-row button saves that one row at once, while
 * OK checks the grid and saves all rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Autodesk.Revit;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using RevitApplication = Autodesk.Revit.ApplicationServices.Application;

using static CreateSteelDetail.SteelCommonFuncs;
using RvCommon;

namespace CreateSteelDetail
{
    /// <summary>
    /// 詳細部材タグの設定ダイアログクラス(詳細ファミリ生成用)
    /// </summary>
    public partial class DetailTagDlg : System.Windows.Forms.Form
    {
        /// <summary>詳細部材タグ設定ダイアログのDataGridView行情報列挙体</summary>
        public enum GridRowInfo
        {
            /// <summary>
            /// Members double as grid row indexes and SettingInfo indexes. IsAssemblyCategory tests
            /// the numeric range 1 to 3, so reordering members changes which tag category a row
            /// uses. ROW_MAX (8) sizes SettingInfo and bounds every row loop.
            /// </summary>
            ROW_C_DIA = 0,  
            ROW_C_SPL,      
            ROW_G_SPL,      
            ROW_V_SPL,      
            ROW_C_GUS,      
            ROW_G_GUS,      
            ROW_V_GUS,      
            ROW_PL,         
            ROW_MAX         
        }

        /// <summary>
        /// 詳細部材タグ設定ダイアログのDataGridView表示用ビューモデルクラス
        /// </summary>
        private class TagViewInfo
        {
            // タグ生成フラグ
            public bool Create { get; set; }
            // 項目名
            public string Item { get; set; }

            public TagViewInfo(bool bCreate, string sItem)
            {
                Create = bCreate;
                Item = sItem;
            }
        }

        /// <summary>終了ステータス列挙型</summary>
        public enum ResultStatusValue
        {
            /// <summary>
            /// Stays set if the form closes without either button handler running, so a caller can
            /// tell that apart from an explicit cancel.
            /// </summary>
            Result_NONE,    //初期値
            Result_OK,      //OK
            Result_CANCEL,  //キャンセル
        }
        /// <summary>終了ステータスを返すプロパティ</summary>
        public ResultStatusValue ResultStatus { get; set; }

        /// <summary>Revitアプリケーションクラス</summary>
        private UIApplication UiApp { get; set; }
        /// <summary>Revitドキュメントクラス</summary>
        private Document DbDoc { get; set; }
        /// <summary>本アドイン.dllのフォルダ名</summary>
        private string AssemblyPath { get; set; }
        /// <summary>現状：H形鋼</summary>
        private int FJMode { get; set; }
        /// <summary>DataGridView表示リスト</summary>
        List<TagViewInfo> ListTagView { get; set; }
        /// <summary>SpliceのFamilySymbolリスト</summary>
        private Dictionary<string, FamilySymbol> SplFamily { get; set; }
        /// <summary>PLのFamilySymbolリスト</summary>
        private Dictionary<string, FamilySymbol> PlFamily { get; set; }

        /// <summary>タグ設定情報を外部に渡す(プロパティ)</summary>
        public SteelCommonFuncs.DetailTagSettingInfo[] SettingInfo { get; set; }

        #region コンストラクタ
        /// <summary>コンストラクタ</summary>
        /// <param name="uiApp">Revitアプリケーションクラス</param>
        /// <param name="nFJFlg">現状：H形鋼</param>
        /// <param name="sAssemblyPath">addinファイルの一つ上のフォルダ名</param>
        /// <param name="sDrawing">ビュー名</param>
        public DetailTagDlg(UIApplication uiApp, int nFJFlg, string sAssemblyPath, string sDrawing)
        {
            InitializeComponent();

            this.UiApp = uiApp;
            // The active document is captured once; every collector, family load and settings read
            // or write in this dialog works against it.
            this.DbDoc = this.UiApp.ActiveUIDocument.Document;
            this.AssemblyPath = sAssemblyPath;

            this.ResultStatus = ResultStatusValue.Result_NONE;

            // Passed unchanged to ParamDetailTagIO on every read and write.
            this.FJMode = nFJFlg;

            // One slot per grid row, 8 in all; the READ pass of XmlIO that follows assigns every
            // slot before any handler indexes SettingInfo by row.
            SettingInfo = new DetailTagSettingInfo[(int)GridRowInfo.ROW_MAX];

            //ラベルにビュー名を表示
            this.txtDrawing.Text = sDrawing;
            // 標準タグパス
            this.txtTagPath.Text = GetDefFamilyDir();

            // 設定読み込み
            XmlIO((int)SteelSystemCommon.eIOAct.READ);

            // Empty at this point; GetCmbFamilyName replaces both dictionaries during Load and on
            // every RessetCmbFamilyName call.
            SplFamily = new Dictionary<string, FamilySymbol>();
            PlFamily = new Dictionary<string, FamilySymbol>();
        }
        #endregion

        #region ファミリをロードするメソッド
        /// <summary>全ファミリをロードするメソッド</summary>
        /// <param name="familysPath">ロードするファミリパス</param>
        /// <returns>true:成功, false:失敗</returns>
        private bool LoadFamily(string[] familysPath)
        {
            //全ファミリロード
            return RvCommon.RvCommonFuncs.LoadFamily(this.DbDoc, familysPath, this);
        }
        #endregion

        #region コンボボックスのメソッド
        /// <summary>コンボボックス設定</summary>
        /// <param name="sSetCmb">設定する文字列</param>
        private void RessetCmbFamilyName(string[] sSetCmb = null)
        {
            // Both calls also rebuild SplFamily and PlFamily, so families just loaded into the
            // document are present as keys before the rows below look them up.
            var sSplList = GetCmbFamilyName((int)SteelSystemCommon.FamilyCategory.SPL_PROJECT);
            var sPlList = GetCmbFamilyName((int)SteelSystemCommon.FamilyCategory.PL_PROJECT);

            // Grid rows and ListTagView entries share the same index, one per GridRowInfo value.
            for (var i = 0; i < this.ListTagView.Count; i++)
            {
                // DataGridViewソース連動しない。これでまかなっている。タグ同様。
                var pCell = this.gridTag.Rows[i].Cells[2] as DataGridViewComboBoxCell;
                // Cells[2] is the combo column added in the Load handler after the two data-bound
                // columns Create and Item.
                if (pCell != null)
                {
                    var sFamilyName = string.Empty;
                    // The current selection is saved and the value cleared before the items are
                    // cleared, so the cell never holds a value missing from its emptied item list.
                    if (pCell.Value != null) // すでに値が入っている
                    {
                        // 本メソッド実行前の値を退避
                        sFamilyName = pCell.Value.ToString();
                        // 値をリセット
                        pCell.Value = null;
                    }

                    // クリアしてから追加
                    pCell.Items.Clear();
                    // Rows 1 to 3, the splice rows, list assembly tag types; every other row lists
                    // structural connection plate tag types.
                    if (IsAssemblyCategory(i))
                    {
                        if (sSplList != null && sSplList.Length > 0)
                        {
                            // コレクションを追加
                            pCell.Items.AddRange(sSplList);
                        }
                    }
                    else
                    {
                        if (sPlList != null && sPlList.Length > 0)
                        {
                            // コレクションを追加
                            pCell.Items.AddRange(sPlList);
                        }
                    }
                    // 設定したい値があればそちらを採用する
                    if (string.IsNullOrEmpty(sFamilyName))
                    {
                        // Selection order: the cell's previous value wins, then the caller's
                        // sSetCmb entry, then a dictionary search for the saved names. A name is
                        // only applied if the refilled list contains it, so a row showing "A : T1"
                        // keeps it after a load, but a choice whose family has gone leaves the
                        // cell empty.
                        if (sSetCmb != null && sSetCmb.Length > i)
                        {
                            sFamilyName = sSetCmb[i];
                        }
                        else
                        {
                            //文字列連想配列の値を設定
                            var dFamilyList = IsAssemblyCategory(i) ? SplFamily : PlFamily;
                            foreach (var f in dFamilyList)
                            {
                                // Stops the search when either saved name is empty, leaving the
                                // cell without a value.
                                if (string.IsNullOrEmpty(SettingInfo[i].sTagSymbolName)) break;
                                if (string.IsNullOrEmpty(SettingInfo[i].sTagTypeName)) break;
                                // Both the family name and the type name must match; the matching
                                // key has the form "Family : Type".
                                if (f.Value.FamilyName == SettingInfo[i].sTagSymbolName && f.Value.Name == SettingInfo[i].sTagTypeName)
                                {
                                    sFamilyName = f.Key;
                                    break;
                                }
                            }
                        }
                    }
                    // 設定文字列が空でなく……
                    // 文字列が設定可能であれば……
                    if (!string.IsNullOrEmpty(sFamilyName) && pCell.Items.Contains(sFamilyName))
                    {
                        // 設定
                        pCell.Value = sFamilyName;
                    }
                }

            }
        }

        /// <summary>ダイアログのコンボボックスに表示するファミリシンボル名一覧(ファミリ名 : タイプ名)とファミリシンボルを文字列連想配列に登録</summary>
        /// <param name="nFlg">SPL:スプライス用タグ,PL:PL用タグ</param>
        /// <returns>ダイアログのコンボボックスに表示するコレクション(リスト)</returns>
        private string[] GetCmbFamilyName(int nFlg)
        {
            //文字列連想配列を初期化
            if (nFlg == (int)SteelSystemCommon.FamilyCategory.SPL_PROJECT)
            {
                // A fresh dictionary on each call, so symbols no longer in the document do not
                // linger and repeated calls do not meet old keys on Add.
                SplFamily = new Dictionary<string, FamilySymbol>();
            }
            else
            {
                PlFamily = new Dictionary<string, FamilySymbol>();
            }

            var flist = GetFamilyType(nFlg);
            // Returns null without a list; the caller then leaves that category's combo items
            // empty.
            if (flist == null) return null;
            var sNameList = new List<string>();
            for (var i = 0; i < flist.Count; i++)
            {
                //ファミリ名 : タイプ名を取得
                var sName = flist[i].FamilyName + " : " + flist[i].Name;
                // ファミリ名+タイプ名
                sNameList.Add(sName);

                //文字列連想配列にファミリ名+タイプ名を登録
                if (nFlg == (int)SteelSystemCommon.FamilyCategory.SPL_PROJECT)
                {
                    // Dictionary.Add throws if two symbols of one category yield the same "Family
                    // : Type" text.
                    SplFamily.Add(sName, flist[i]);
                }
                else
                {
                    PlFamily.Add(sName, flist[i]);
                }
            }

            // The array keeps the collector's order, which is the order shown in the drop-down.
            return sNameList.ToArray();
        }

        /// <summary>FamilySymbolリストを返す</summary>
        /// <param name="nFlg">SPL:スプライス用タグ,PL:PL用タグ</param>
        /// <returns>FamilySymbolリスト</returns>
        private IList<FamilySymbol> GetFamilyType(int nFlg)
        {
            // Narrows the document's loaded types by class and then by tag category, so only tag
            // types of the requested kind come back; no match gives an empty list rather than
            // null.
            var collector = new FilteredElementCollector(this.DbDoc);
            collector.OfClass(typeof(FamilySymbol));
            if (nFlg == (int)SteelSystemCommon.FamilyCategory.SPL_PROJECT)
            {
                collector.OfCategory(BuiltInCategory.OST_AssemblyTags);
            }
            else
            {
                collector.OfCategory(BuiltInCategory.OST_StructConnectionPlateTags);
            }
            var collection = collector.ToElements();
            IList<FamilySymbol> flist = new List<FamilySymbol>();
            foreach (var a in collection)
            {
                // FamilySymbol種だけ戻り値に入れる
                var fam = a as FamilySymbol;
                // The cast yields null for elements that are not FamilySymbol, and those are
                // skipped.
                if (fam != null)
                {
                    flist.Add(fam);
                }
            }
            return flist;
        }
        #endregion

        #region イベントハンドラ
        /// <summary>座標入力画面起動ボタンイベント</summary>
        /// <param name="nRow">行位置</param>
        private void SettingBtnClick(int nRow)
        {
            //ダイアログを開く
            var dlg = new DetailTagSettingDlg(this.SettingInfo[nRow], this.AssemblyPath);
            // Modal; the position dialog receives this row's current entry and the add-in folder.
            dlg.ShowDialog();
            // Anything other than OK leaves SettingInfo and the settings file unchanged. On OK,
            // the row's entry is replaced and only that row is written, even if the main dialog is
            // later cancelled.
            if (dlg.ResultStatus != DetailTagSettingDlg.ResultStatusValue.Result_OK)
            {
                //中断
                return;
            }
            //設定情報を格納
            this.SettingInfo[nRow] = dlg.SettingInfo;

            // 設定ファイルに書く
            XmlIO((int)SteelSystemCommon.eIOAct.WRITE, nRow);
        }
        #endregion

        #region その他
        /// <summary>タグ設定情報を読み書きする</summary>
        /// <param name="nMode">入出力モード</param>
        /// <param name="nRow">行番号(負の値は全行)</param>
        private int XmlIO(int nMode, int nRow = -1)
        {
            // A negative nRow processes every row; otherwise only the matching row is processed,
            // e.g. XmlIO(WRITE, 5) writes just the beam gusset row.
            for (var i = 0; i < (int)GridRowInfo.ROW_MAX; i++)
            {
                if( nRow < 0 || i == nRow )
                {
                    //タグ設定情報
                    var sSettingInfo = new DetailTagSettingInfo();
                    //書き込み時のみ
                    if (nMode == (int)SteelSystemCommon.eIOAct.WRITE)
                    {
                        // On write, the row's current entry is passed out. On read, a new default
                        // entry is passed by ref and filled by ParamDetailTagIO.
                        sSettingInfo = this.SettingInfo[i];
                    }
                    // 部位(0:柱, 1:梁, 2:ブレース)
                    var nPart = 0;
                    // 区分(0:スプライス, 1:ガセット, 2:ダイアフラム, 3:その他PL)
                    var nIndx = 0;
                    // Maps each row to the part/kind pair that addresses its stored settings.
                    // Splice rows give kind 0 with part 0, 1 or 2 for column, beam or brace, and
                    // gusset rows give kind 1 with the same parts. The diaphragm row is part 0,
                    // kind 2, and the other-plate row is part 0, kind 3.
                    switch (i)
                    {
                        case (int)GridRowInfo.ROW_C_SPL: {
                            break;
                        } case (int)GridRowInfo.ROW_G_SPL: {
                            nPart = 1;
                            break;
                        } case (int)GridRowInfo.ROW_V_SPL: {
                            nPart = 2;
                            break;
                        } case (int)GridRowInfo.ROW_C_GUS: {
                            nIndx = 1;
                            break;
                        } case (int)GridRowInfo.ROW_G_GUS: {
                            nPart = 1;
                            nIndx = 1;
                            break;
                        }
                        case (int)GridRowInfo.ROW_V_GUS: {
                            nPart = 2;
                            nIndx = 1;
                            break;
                        } case (int)GridRowInfo.ROW_C_DIA: {
                            nIndx = 2;
                            break;
                        } case (int)GridRowInfo.ROW_PL: {
                            nIndx = 3;
                            break;
                        } default: {
                            break;
                        }
                    }
                    // 実行
                    SteelSystemCommon.Instance.ParamDetailTagIO(nMode, this.FJMode, nPart, nIndx, this.AssemblyPath, ref sSettingInfo, this.DbDoc, false);
                    //読み込み時のみ(値を入れる)
                    if (nMode == (int)SteelSystemCommon.eIOAct.READ)
                    {
                        // Only read mode stores the result, so a write leaves SettingInfo as it
                        // was.
                        this.SettingInfo[i] = sSettingInfo;
                    }
                }
            }

            // Always returns 0.
            return 0;
        }

        /// <summary>標準パスを設定する</summary>
        /// <returns>標準パス</returns>
        private string GetDefFamilyDir()
        {
            // 標準パス取得
            string sPath = SteelSystemCommon.Instance.GetParamValue(SteelSystemCommon.ParamKey.TAG_DEF_FAMILY_DIR);
            // The saved tag folder is used only when it is set and exists on disk.
            if (string.IsNullOrEmpty(sPath) || !System.IO.Directory.Exists(sPath))
            {
                // ファミリパス取得
                sPath = SteelSystemCommon.Instance.GetParamValue(SteelSystemCommon.ParamKey.FAMILY_PATH);
                // The 詳細部材\タグ subfolder is appended only if it exists. Otherwise sPath stays the
                // bare family path, which is returned as is when that folder exists.
                if (System.IO.Directory.Exists(System.IO.Path.Combine(sPath, "詳細部材\\タグ")))
                {
                    // パスを作る
                    sPath = System.IO.Path.Combine(sPath, "詳細部材\\タグ");
                }
            }

            if (string.IsNullOrEmpty(sPath) || !System.IO.Directory.Exists(sPath))
            {
                // Last resort when neither setting gives an existing folder; this path itself is
                // not checked here, which is why btnDefLoad_Click checks it.
                sPath = AssemblyPath;   // 運用変更：addinファイルの一つ上のフォルダにした
            }

            return sPath;
        }

        /// <summary>アセンブリか否か</summary>
        /// <param name="nRow">行位置</param>
        /// <returns>true:アセンブリ,false:PL</returns>
        private bool IsAssemblyCategory(int nRow)
        {
            var st = false;
            // Strict bounds against rows 0 and 4 select rows 1, 2 and 3 only; e.g. row 4, the
            // column gusset, returns false and uses plate tags.
            if (nRow < (int)GridRowInfo.ROW_C_GUS && nRow > (int)GridRowInfo.ROW_C_DIA)
            {
                st = true;
            }
            return st;
        }

        #endregion
        #region イベントハンドラ
        /// <summary>ダイアログ表示前イベント</summary>
        /// <param name="sender">イベント発生コンポーネント</param>
        /// <param name="e">イベント引数</param>
        private void DetailTagDlg_Load(object sender, EventArgs e)
        {
            // Fills SplFamily and PlFamily before the row loop matches saved settings against
            // them; RessetCmbFamilyName rebuilds them again at the end.
            GetCmbFamilyName((int)SteelSystemCommon.FamilyCategory.SPL_PROJECT);
            GetCmbFamilyName((int)SteelSystemCommon.FamilyCategory.PL_PROJECT);

            // コンボボックスの初期選択値
            var sSetCombo = new string[(int)GridRowInfo.ROW_MAX];
            //DataGrigViewの行情報を生成する
            this.ListTagView = new List<TagViewInfo>();
            for (var i = 0; i < (int)GridRowInfo.ROW_MAX; i++)
            {
                // 設定値を引き出し、文字列連想配列から一致する文字列を出す。ただし、空の場合はfalseにする。
                var bCreate = SettingInfo[i].bCreate;
                // A row with no saved type name starts unchecked.
                if (string.IsNullOrEmpty(SettingInfo[i].sTagTypeName))
                {
                    bCreate = false;
                }
                else
                {
                    var dFamilyList = IsAssemblyCategory(i) ? SplFamily : PlFamily;
                    foreach (var f in dFamilyList)
                    {
                        // Finds the "Family : Type" key for the saved names; sSetCombo[i] stays
                        // null when nothing matches.
                        if (f.Value.FamilyName == SettingInfo[i].sTagSymbolName && f.Value.Name == SettingInfo[i].sTagTypeName)
                        {
                            sSetCombo[i] = f.Key;
                            break;
                        }
                    }

                    // A checked row whose saved type is no longer in the document starts
                    // unchecked, so the grid never opens with a checked row that lacks a family.
                    if (string.IsNullOrEmpty(sSetCombo[i]) && bCreate)
                    {
                        bCreate = false;
                    }
                }

                var strItem = string.Empty;
                // Labels follow the GridRowInfo order; the default branch leaves an empty label.
                switch (i)
                {
                    case (int)GridRowInfo.ROW_C_DIA: {
                        strItem = "ダイアフラム";
                        break;
                    } case (int)GridRowInfo.ROW_C_SPL: {
                        strItem = "柱スプライス継手";
                        break;
                    } case (int)GridRowInfo.ROW_G_SPL: {
                        strItem = "梁スプライス継手";
                        break;
                    } case (int)GridRowInfo.ROW_V_SPL: {
                        strItem = "ブレーススプライス継手";
                        break;
                    } case (int)GridRowInfo.ROW_C_GUS: {
                        strItem = "柱ガセット継手";
                        break;
                    } case (int)GridRowInfo.ROW_G_GUS: {
                        strItem = "梁ガセット継手";
                        break;
                    } case (int)GridRowInfo.ROW_V_GUS: {
                        strItem = "ブレースガセット継手";
                        break;
                    } case (int)GridRowInfo.ROW_PL: {
                        strItem = "その他PL";
                        break;
                    } default: {
                        break;
                    }
                }
                // DataGridViewに表示される内容
                this.ListTagView.Add(new TagViewInfo(bCreate, strItem));
            }

            #region DPI設定
            //自動調整部
            var dScale = RvCommon.RvCommonFuncs.GetWindowDpiScale();

            // 行の高さを今の拡大率に合わせる
            var nHeight = this.gridTag.RowTemplate.Height;
            // Set before DataSource is assigned, so the bound rows are created with the scaled
            // height; e.g. 21 at a factor of 1.5 becomes 31 after truncation.
            this.gridTag.RowTemplate.Height = (int)(nHeight * dScale);

            // DataGridViewのデータソース
            this.gridTag.DataSource = this.ListTagView;

            // 列「Create」,「Item」はデザイン画面に直接記述することはできないため、ここで記述
            this.gridTag.Columns["Create"].HeaderText = "作成";
            // The "Create" and "Item" columns exist only after DataSource is assigned, since they
            // are generated from TagViewInfo's properties.
            this.gridTag.Columns["Create"].Width = (int)(50 * dScale);

            this.gridTag.Columns["Item"].HeaderText = "項目";
            this.gridTag.Columns["Item"].ReadOnly = true;
            this.gridTag.Columns["Item"].Width = (int)(150 * dScale);

            // The header uses the same scaled height as the rows.
            this.gridTag.ColumnHeadersHeight = (int)(nHeight * dScale);
            // Turning auto sizing off keeps the scaled heights and widths from being recomputed.
            this.gridTag.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None;
            this.gridTag.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            this.gridTag.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.EnableResizing;
            // Fixed at 30 and, unlike the other sizes, not scaled.
            this.gridTag.RowHeadersWidth = 30;
            #endregion
            // DataGridViewComboBoxの列を作る。データソースの列の後ろに付加。
            var comboBox = new DataGridViewComboBoxColumn
            {
                Name = "タグファミリ",
                Width = (int)(300 * dScale),
                DropDownWidth = (int)(400 * dScale),
            };
            // Added after the two bound columns, so it sits at index 2, the index
            // RessetCmbFamilyName and btnOK_Click read.
            this.gridTag.Columns.Add(comboBox);

            //DataGridViewのボタン列を作る。
            var button = new DataGridViewButtonColumn
            {
                Name = "設定",
                UseColumnTextForButtonValue = true,
                Text = "設定",
                Width = (int)(50 * dScale),
            };
            // The button column lands at index 3; its clicks reach gridTag_CellContentClick.
            this.gridTag.Columns.Add(button);
            // Runs last because the combo column must already exist; sSetCombo supplies each row's
            // initial selection.
            RessetCmbFamilyName(sSetCombo);
        }
        /// <summary>ロードボタンイベント</summary>
        /// <param name="sender">イベント発生コンポーネント</param>
        /// <param name="e">イベント引数</param>
        private void btnLoad_Click(object sender, EventArgs e)
        {
            // ファイル選択ダイアログ
            var fileDlg = new RvOpenFileDialog(
                    "ロードするタグファミリ(*.rfa)を選択してください。", "ファミリファイル(*.rfa)|*.rfa", this.AssemblyPath, true, true, true);
            // Any result other than 1 from the file dialog ends the handler without loading.
            if (fileDlg.ShowDialog() != 1)
            {
                //中断
                return;
            }

            // A failed load leaves the combos as they were.
            if (!LoadFamily(fileDlg.FileNames))
            {
                return;
            }

            //コンボボックス設定
            RessetCmbFamilyName();
        }

        /// <summary>標準タグロードボタンイベント</summary>
        /// <param name="sender">イベント発生コンポーネント</param>
        /// <param name="e">イベント引数</param>
        private void btnDefLoad_Click(object sender, EventArgs e)
        {
            //ファイル名取得
            var strPath = GetDefFamilyDir();
            // GetDefFamilyDir can fall back to the add-in folder without checking it, so existence
            // is tested here.
            if (!System.IO.Directory.Exists(strPath))
            {
                RvMessageBox.Error("標準パスが存在しません。[…]ボタンより標準パスを変更してください。\n" + strPath, this);
                //中断
                return;
            }
            // Only .rfa files directly inside the folder are loaded; subfolders are ignored.
            var familysPath = System.IO.Directory.GetFiles(strPath, "*.rfa", System.IO.SearchOption.TopDirectoryOnly);
            if (familysPath.Length == 0)
            {
                RvMessageBox.Error("標準パスの直下にファミリファイルが存在しません。\n" + strPath, this);
                //中断
                return;
            }

            // 全タグファミリロード
            if (!LoadFamily(familysPath))
            {
                // Combos are refreshed only after a successful load.
                return;
            }

            //コンボボックス設定
            RessetCmbFamilyName();
        }

        /// <summary>標準タグパスの変更</summary>
        /// <param name="sender">イベント発生コンポーネント</param>
        /// <param name="e">イベント引数</param>
        private void btnDefChg_Click(object sender, EventArgs e)
        {
            // フォルダブラウザーダイアログ
            var fileDlg = new RvFolderBrowserDialog(
                "標準タグとするファミリがあるフォルダを選択してください。", GetDefFamilyDir(), false);
            // On OK, the folder is saved to the add-in settings and shown in txtTagPath. Nothing
            // loads until 標準タグ ロード is pressed, which reads the saved value again through
            // GetDefFamilyDir.
            if (fileDlg.ShowDialog(this) != DialogResult.OK)
            {
                //中断
                return;
            }

            // 標準タグパスを保存
            SteelSystemCommon.Instance.SaveParam(this.AssemblyPath, SteelSystemCommon.ParamKey.TAG_DEF_FAMILY_DIR, SteelSystemCommon.SectionName.FamilySpec, fileDlg.SelectFolder);

            // 標準タグ用パスの書き換え
            this.txtTagPath.Text = fileDlg.SelectFolder;
        }

        /// <summary>OKボタンイベント</summary>
        /// <param name="sender">イベント発生コンポーネント</param>
        /// <param name="e">イベント引数</param>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // １つ以上OKが付くつもり
            var bNotCreate = false;
            // 選択結果を行位置ごとに格納していく
            for (var i = 0; i < (int)GridRowInfo.ROW_MAX; i++)
            {
                // まず初期値を入れる
                this.SettingInfo[i].bCreate = false;
                // Every row is reset first, so a row without a usable combo value ends up
                // unchecked with empty names.
                this.SettingInfo[i].sTagSymbolName = string.Empty;
                this.SettingInfo[i].sTagTypeName = string.Empty;

                // データグリッドビューの指定行のセルを取得
                var pCell = this.gridTag.Rows[i].Cells[2] as DataGridViewComboBoxCell;
                if (pCell != null)
                {
                    // An empty combo means no tag for this row, whatever its check box says.
                    if (pCell.Value == null)
                    {
                        this.SettingInfo[i].bCreate = false;
                    }
                    else
                    {
                        // ドロップダウンの選択値を文字列として抽出
                        var strFamInfo = pCell.Value.ToString();
                        var dFamilyList = IsAssemblyCategory(i) ? SplFamily : PlFamily;
                        // The selected text maps back to its FamilySymbol through the row
                        // category's dictionary; text missing from the dictionary leaves the row
                        // reset.
                        if (dFamilyList.ContainsKey(strFamInfo))
                        {
                            //ファミリ名抽出
                            this.SettingInfo[i].sTagSymbolName = dFamilyList[strFamInfo].FamilyName;
                            //タイプ名抽出
                            this.SettingInfo[i].sTagTypeName = dFamilyList[strFamInfo].Name;
                            //作成フラグの取得
                            this.SettingInfo[i].bCreate = this.ListTagView[i].Create;
                            // Set once any row is both checked and has a family; a checked row
                            // with no family and an unchecked row with a family still count as
                            // nothing selected.
                            if (this.SettingInfo[i].bCreate) bNotCreate = true;
                        }
                    }
                }
            }

            // １つも指定の行が取れないと処理は終了
            if (!bNotCreate)
            {
                // The dialog stays open; SettingInfo already holds the reset grid values, but
                // nothing is written to the settings file.
                RvMessageBox.Error("タグ生成に一つもチェックが入っていないかファミリの指定がありません。", this);
                return;
            }

            // 設定ファイルに格納
            XmlIO((int)SteelSystemCommon.eIOAct.WRITE);

            // Set before closing so the caller reads Result_OK after ShowDialog returns.
            this.ResultStatus = ResultStatusValue.Result_OK;
            Close();
        }

        /// <summary>キャンセルボタンイベント</summary>
        /// <param name="sender">イベント発生コンポーネント</param>
        /// <param name="e">イベント引数</param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Cancel writes nothing here, though rows saved earlier through the 設定 button stay
            // written.
            this.ResultStatus = ResultStatusValue.Result_CANCEL;
            Close();
        }

        /// <summary>セル入力イベント</summary>
        /// <param name="sender">イベント発生コンポーネント</param>
        /// <param name="e">イベント引数</param>
        private void gridTag_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            // Sending F4 opens the drop-down as soon as a combo cell is entered.
            if (((DataGridView)sender).Columns[e.ColumnIndex] is DataGridViewComboBoxColumn)
            {
                // F4キー送信
                SendKeys.Send("{F4}");
            }
        }

        /// <summary>ボタンクリックイベント</summary>
        /// <param name="sender">イベント発生コンポーネント</param>
        /// <param name="e">イベント引数</param>
        private void gridTag_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Negative indexes come from header clicks and are ignored; only the button column
            // opens the position dialog for its row.
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0 && ((DataGridView)sender).Columns[e.ColumnIndex] is DataGridViewButtonColumn)
            {
                this.SettingBtnClick(e.RowIndex);
            }
        }

        #endregion

    }
}
