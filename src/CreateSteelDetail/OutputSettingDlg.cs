/*
 * Shows one grid row per output flag, lets the user pick an output folder and toggle the flags,
 * and hands the choice back through public properties. The constructor turns the flag array into
 * GridInfo rows with fixed panel and command labels, Load binds those rows to the grid, and the
 * check-all and clear-all buttons write through the grid cells into the bound rows. On OK the row
 * flags are copied back into OutputItem by position and the folder text into OutputPath. Callers
 * read ResultStatus after the form closes to tell OK, Cancel or neither apart.
 */
using RvCommon;
using System.Collections.Generic;

namespace CreateSteelDetail
{
    /// <summary>
    /// 入力画面設定値出力設定ダイアログクラスです。
    /// </summary>
    public partial class OutputSettingDlg : System.Windows.Forms.Form
    {
        #region public型定義

        /// <summary>
        /// エラー値共通型
        /// </summary>
        public enum ResultStatusValue
        {
            /// <summary>
            /// Stays the value when the form is closed without the OK or Cancel handler running,
            /// for example from the title bar close button.
            /// </summary>
            Result_NONE = 0,				            //  0:空
            Result_OK,					                //  1:OK
            Result_CANCEL,				                //  2:キャンセル
        }

        #endregion

        #region private型定義

        /// <summary>
        /// データグリッドビュー表示用クラス
        /// </summary>
        private class GridInfo
        {
            //------< プロパティ宣言 >------//
            /// <summary>
            /// パネル
            /// </summary>
            public string Panel { get; set; }
            /// <summary>
            /// コマンド
            /// </summary>
            public string Command { get; set; }
            /// <summary>
            /// チェック値
            /// </summary>
            public bool OutFlg { get; set; }

            /// <summary>
            /// コンストラクタ。
            /// </summary>
            /// <param name="sPanel">パネル</param>
            /// <param name="sCommand">コマンド</param>
            /// <param name="bFlg">チェック値</param>
            public GridInfo(string sPanel, string sCommand, bool bFlg)
            {
                // The property names Panel, Command and OutFlg become the grid's column names when
                // the list is bound, and the Load and button handlers look columns up by those
                // strings, so renaming a property breaks those lookups.
                Panel = sPanel;
                Command = sCommand;
                OutFlg = bFlg;
            }
        }

        #endregion

        #region public宣言

        /// <summary>
        /// 応答値
        /// </summary>
        public ResultStatusValue ResultStatus { get; set; }

        /// <summary>
        /// 出力パス設定値
        /// </summary>
        public string OutputPath { get; set; }

        /// <summary>
        /// 出力対象画面項目
        /// </summary>
        public bool[] OutputItem { get; set; }

        #endregion

        #region private宣言

        /// <summary>
        /// グリッドリスト
        /// </summary>
        private List<GridInfo> ListGridView { get; set; }

        #endregion

        #region メソッド

        /// <summary>
        /// 入力画面出力設定ダイアログ
        /// </summary>
        /// <param name="sPath">設定ファイルパス</param>
        /// <param name="item">チェック値</param>
        public OutputSettingDlg(string sPath, bool[] item)
        {
            InitializeComponent();

            ResultStatus = ResultStatusValue.Result_NONE;

            OutputPath = sPath;
            // A null array gives six false flags, one for each labelled case below.
            if ( item == null )
            {
                OutputItem = new bool[6];
            }
            else
            {
                // The caller's array is kept by reference, so a successful OK writes the new flags
                // straight into it.
                OutputItem = item;
            }


            //リスト生成
            ListGridView = new List<GridInfo> ();
            // Only indices 0 to 5 have a case; a longer array gets no rows for its extra entries,
            // and a shorter one, say length 4, gets rows for indices 0 to 3 only. Rows 1, 2 and 5
            // have an empty panel name, so each panel name shows only on its first command.
            for (int i = 0; i < OutputItem.Length; i++)
            {
                switch (i)
                {
                    case 0:
                        ListGridView.Add(new GridInfo("鉄骨詳細", "自動生成 オプション", OutputItem[i]));
                        continue;
                    case 1:
                        ListGridView.Add(new GridInfo(string.Empty, "自動生成 マスタ・変換仕様", OutputItem[i]));
                        continue;
                    case 2:
                        ListGridView.Add(new GridInfo(string.Empty, "自動生成 連携チェック", OutputItem[i]));
                        continue;
                    case 3:
                        ListGridView.Add(new GridInfo("ツール", "通芯丸め優先設定", OutputItem[i]));
                        continue;
                    case 4:
                        ListGridView.Add(new GridInfo("解析", "全部材自動接続", OutputItem[i]));
                        continue;
                    case 5:
                        ListGridView.Add(new GridInfo(string.Empty, "端部設定", OutputItem[i]));
                        continue;
                }
            }
        }

        /// <summary>
        /// フォームロード時処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OutputSettingDlg_Load(object sender, System.EventArgs e)
        {
            txtOutPath.Text = OutputPath;

            //ウィンドウズのDPIスケール取得
            double dScale = RvCommonFuncs.GetWindowDpiScale();

            // The designer height is scaled by the DPI factor and kept for the header below; for
            // example 21 at scale 1.5 gives 31 after truncation.
            int rowHeight = gridView.RowTemplate.Height;
            gridView.RowTemplate.Height = (int)(rowHeight * dScale);
            // Binding creates the columns from GridInfo's properties, so it must come before the
            // Columns lookups by name.
            gridView.DataSource = this.ListGridView;

            gridView.Columns["Panel"].HeaderText = "パネル";
            // Panel and Command are read-only, leaving OutFlg as the only editable column.
            gridView.Columns["Panel"].ReadOnly = true;
            gridView.Columns["Command"].HeaderText = "コマンド";
            gridView.Columns["Command"].ReadOnly = true;
            gridView.Columns["OutFlg"].HeaderText = "出力有無";

            gridView.ColumnHeadersHeight = (int)(rowHeight * dScale);
            gridView.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.None;
            gridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            gridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.EnableResizing;
            gridView.RowHeadersWidth = (int)30;
        }

        /// <summary>
        /// 出力パス編集ボタン押下時処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOutPath_Click(object sender, System.EventArgs e)
        {
            // The text box is read-only, so this folder dialog is the only way to change it; the
            // current text is used as the starting folder.
            string sCurrentDir = txtOutPath.Text;
            RvFolderBrowserDialog dlg = new RvFolderBrowserDialog("入力画面設定値の出力先を選択してください。", sCurrentDir, false);
            if (dlg.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
            {
                txtOutPath.Text = dlg.SelectFolder;
            }
        }

        /// <summary>
        /// 全選択ボタン押下時処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnChk_Click(object sender, System.EventArgs e)
        {
            for (int i = 0; i < gridView.RowCount; i++)
            {
                // Each cell value is cast to bool; the write goes through the binding into the
                // matching GridInfo.OutFlg.
                if (!(bool)gridView.Rows[i].Cells["OutFlg"].Value)
                {
                    gridView.Rows[i].Cells["OutFlg"].Value = true;
                }
            }
        }

        /// <summary>
        /// 全解除ボタン押下時処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDel_Click(object sender, System.EventArgs e)
        {
            for (int i = 0; i < gridView.RowCount; i++)
            {
                if ((bool)gridView.Rows[i].Cells["OutFlg"].Value)
                {
                    gridView.Rows[i].Cells["OutFlg"].Value = false;
                }
            }
        }

        /// <summary>
        /// キャンセルボタン押下時処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            // OutputPath and OutputItem are left as they were.
            ResultStatus = ResultStatusValue.Result_CANCEL;

            this.Close();
        }

        /// <summary>
        /// OKボタン押下時処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            // The counter stays in step with ListGridView, whose order follows the OutputItem
            // indices from the constructor.
            int i = 0;
            bool bSelect = false;
            foreach (GridInfo info in ListGridView)
            {
                if ( info.OutFlg && !bSelect )
                {
                    bSelect = true;
                }
                // The flags are copied before the empty-selection check, so OutputItem already
                // holds the all-false grid state when that check returns.
                OutputItem[i] = info.OutFlg;
                i++;
            }

            //全項目nonチェックならエラー
            if ( !bSelect )
            {
                // The form stays open and ResultStatus is unchanged, so the user can correct the
                // selection.
                RvMessageBox.Error("出力する項目が一つも選択されていません。", null);
                return;
            }

            // The folder is committed only on a successful OK, after at least one flag is set.
            OutputPath = txtOutPath.Text;

            ResultStatus = ResultStatusValue.Result_OK;

            this.Close();
        }

        #endregion

        #region プロパティ・アクセサ
        #endregion

    }
}
