/*
 * Collects the options for importing linked steel data in a modal form. SetStartUpInfo copies a
 * SteelDetailOption and the BPL view names saved in the settings into the controls. The OK handler
 * validates the input, copies the controls into read-only properties and saves both BPL view names
 * to the settings before closing. The caller reads ResultStatus after the form closes. The public
 * properties are filled only on the OK path, so after Cancel or any other close they keep their
 * defaults, and PlanLinkList is null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using RvCommon;

namespace CreateSteelDetail
{
    /// <summary>
    /// 鉄骨詳細作成・取り込みのオプションのダイアログ
    /// </summary>
    public partial class SteelDetailOptionDlg : Form
    {
        /// <summary>
        /// ダイアログの終了状態
        /// </summary>
        public enum ResultStatusValue
        {
            /// <summary>
            /// Kept when the form is closed by anything other than the two buttons, because the
            /// constructor sets it and only the button handlers change it.
            /// </summary>
            Result_Unknown, //!< ボタン以外で閉じた
            Result_OK,      //!< OK
            Result_CANCEL,  //!< キャンセル
        }

        /// <summary>
        /// 起動の種類
        /// </summary>
        public enum StartUpMode
        {
            StartImport,    //!< 連携データの取り込み
        }

        /// <summary>
        /// 継手ボルトの作成方法(ラジオボタン)
        /// </summary>
        public enum GroupJointBoltValue
        {
            BoltNone,           //!< 作成しない
            BoltFamily,         //!< ファミリ
            BoltDirectShape,    //!< DirectShape
        }

        /// <summary>
        /// Settings folder passed to SteelSystemCommon.SaveParam when OK is pressed; it stays empty
        /// until SetStartUpInfo runs.
        /// </summary>
        private string m_sAssemblyPath = string.Empty;

        /// <summary>ダイアログの終了状態</summary>
        public ResultStatusValue ResultStatus { get; set; }

        /// <summary>
        /// These properties are written only in btnOK_Click after validation passes, so read them
        /// only when ResultStatus is Result_OK.
        /// </summary>
        public bool IsCheckEditColm { get; private set; }       //!< 柱を編集する場合true
        public bool IsCheckEditGirder { get; private set; }     //!< 梁を編集する場合true
        public bool IsCheckEditBrace { get; private set; }      //!< ブレースを編集する場合true
        public GroupJointBoltValue RadioJointBolt { get; private set; } //!< 継手ボルトの作成方法
        public bool IsCheckBrace { get; private set; }          //!< ブレースの交点をチェックする場合true
        public double BraceAlw { get; private set; }            //!< ブレースの位置の許容値(mm)
        public bool IsCheckAssembly { get; private set; }       //!< 詳細部材をアセンブリ化する場合true
        public bool IsCheckPlanLink { get; private set; }       //!< 図面を製図ビューにリンクする場合true
        public string PlanLinkPath { get; private set; }        //!< リンクする図面のフォルダ
        public List<string> PlanLinkList { get; private set; }  //!< リンクする図面(フォルダ内のDWGファイル)
        public string ViewOrgName { get; private set; }         //!< 図面をリンクする製図ビューのビュータイプ名
        public string ViewNewName { get; private set; }         //!< 図面をリンクする製図ビューの名称
        public string BplViewName { get; private set; }         //!< BPL確認用ビューの名称
        public string BplSelViewName { get; private set; }      //!< BPL確認用ビューの名称(選択部材)

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SteelDetailOptionDlg()
        {
            InitializeComponent();
            // Starts as unknown so that closing with the title bar can be told apart from OK and
            // Cancel.
            ResultStatus = ResultStatusValue.Result_Unknown;
        }

        /// <summary>
        /// 起動時の情報を設定する
        /// </summary>
        /// <param name="mode">起動の種類</param>
        /// <param name="sSteelFileMsg">使用するマッピングファイルの説明</param>
        /// <param name="option">オプションの現在値(BPL確認用ビューの名称は設定の値)</param>
        /// <param name="sAssemblyPath">設定XMLのあるフォルダ(BPL確認用ビューの名称を保存する)</param>
        /// <param name="doc">ドキュメント(製図ビューのビュータイプを取得する)</param>
        /// <param name="bSelect">選択部材の処理の場合true(BPL確認用ビューは選択部材の名称を編集する)</param>
        /// <param name="bShowBolt">継手ボルトの作成方法を表示する場合true</param>
        /// <param name="bShowPlanLink">図面のリンクを表示する場合true</param>
        /// <param name="bEnableAssembly">アセンブリ化を選択できる場合true</param>
        public void SetStartUpInfo(StartUpMode mode, string sSteelFileMsg, SteelDetailOption option, string sAssemblyPath, Document doc,
            bool bSelect, bool bShowBolt, bool bShowPlanLink, bool bEnableAssembly)
        {
            m_sAssemblyPath = sAssemblyPath;
            this.lblSteelFile.Text = sSteelFileMsg;
            this.chkEditColm.Checked = option.EditColm;
            this.chkEditGirder.Checked = option.EditGirder;
            this.chkEditBrace.Checked = option.EditBrace;
            this.grpBolt.Visible = bShowBolt;
            // If option.JointBolt matches none of the three values, no radio button is checked,
            // and OK then yields BoltNone.
            this.rdoBoltNone.Checked = option.JointBolt == SteelDetailOption.enJointBolt.BoltNone;
            this.rdoBoltFamily.Checked = option.JointBolt == SteelDetailOption.enJointBolt.BoltFamily;
            this.rdoBoltDirectShape.Checked = option.JointBolt == SteelDetailOption.enJointBolt.BoltDirectShape;
            this.chkBrace.Checked = option.BraceCheck;
            // Written with the invariant culture because btnOK_Click parses with the same culture,
            // so the value reads back the same whatever the user's decimal separator is.
            this.txtBraceAlw.Text = option.BraceAlw.ToString(CultureInfo.InvariantCulture);
            // The box is ticked only when the saved option asks for it and assembly is allowed.
            // While disabled it stays unticked, so IsCheckAssembly comes out false.
            this.chkAssembly.Checked = option.CreateAssembly && bEnableAssembly;
            this.chkAssembly.Enabled = bEnableAssembly;
            this.grpPlanLink.Visible = bShowPlanLink;
            this.chkPlanLink.Checked = option.PlanLink;
            this.txtPlanLinkPath.Text = option.PlanLinkPath;
            // Call this method once per instance, because AddRange appends the drafting view type
            // names and a second call would list them twice.
            this.cmbViewOrgName.Items.AddRange(new RvViewFamily(doc).GetViewFamilyNameList(ViewFamily.Drafting).ToArray());
            this.cmbViewOrgName.SelectedItem = option.ViewOrgName;
            this.txtViewNewName.Text = option.ViewNewName;
            // The BPL view names come from the settings, not from option. Only the name for the
            // current target (all members or selected members) can be edited, but both names are
            // saved on OK.
            this.txtBplViewName.Text = SteelSystemCommon.Instance.GetParamValue(SteelSystemCommon.ParamKey.BPL_CONFVIEW_NAME);
            this.txtBplSelViewName.Text = SteelSystemCommon.Instance.GetParamValue(SteelSystemCommon.ParamKey.BPL_CONFVIEW_NAME_SEL);
            this.txtBplViewName.Enabled = !bSelect;
            this.txtBplSelViewName.Enabled = bSelect;
        }

        /// <summary>
        /// ボタンクリック:OK
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            double dBraceAlw;
            // Validation runs before any property is set, so a rejected click leaves the form open
            // and the properties unchanged.
            if (!double.TryParse(this.txtBraceAlw.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out dBraceAlw))
            {
                RvMessageBox.Error("ブレースの許容値に正しい数値を入力してください。", this);
                return;
            }
            // The folder is checked only when linking is on, because Directory.GetFiles below
            // needs an existing folder.
            if (this.chkPlanLink.Checked && !Directory.Exists(this.txtPlanLinkPath.Text))
            {
                RvMessageBox.Error("リンクする図面のフォルダがありません。", this);
                return;
            }
            IsCheckEditColm = this.chkEditColm.Checked;
            IsCheckEditGirder = this.chkEditGirder.Checked;
            IsCheckEditBrace = this.chkEditBrace.Checked;
            // Family takes precedence over DirectShape. When neither is checked, including when
            // all three are unchecked, the result is BoltNone.
            RadioJointBolt = this.rdoBoltFamily.Checked ? GroupJointBoltValue.BoltFamily
                : this.rdoBoltDirectShape.Checked ? GroupJointBoltValue.BoltDirectShape : GroupJointBoltValue.BoltNone;
            IsCheckBrace = this.chkBrace.Checked;
            BraceAlw = dBraceAlw;
            IsCheckAssembly = this.chkAssembly.Checked;
            IsCheckPlanLink = this.chkPlanLink.Checked;
            PlanLinkPath = this.txtPlanLinkPath.Text;
            // Subfolders are searched too, so DWG files anywhere below the chosen folder are
            // listed. With linking off the list is empty rather than null.
            PlanLinkList = IsCheckPlanLink ? Directory.GetFiles(PlanLinkPath, "*.dwg", SearchOption.AllDirectories).ToList() : new List<string>();
            // SelectedItem is null when no view type is selected, and that becomes an empty name.
            ViewOrgName = (this.cmbViewOrgName.SelectedItem as string) ?? string.Empty;
            ViewNewName = this.txtViewNewName.Text;
            BplViewName = this.txtBplViewName.Text;
            BplSelViewName = this.txtBplSelViewName.Text;

            // BPL確認用ビューの名称は取り込みが設定から読むため、設定に保存する
            SteelSystemCommon.Instance.SaveParam(m_sAssemblyPath, SteelSystemCommon.ParamKey.BPL_CONFVIEW_NAME, BplViewName);
            SteelSystemCommon.Instance.SaveParam(m_sAssemblyPath, SteelSystemCommon.ParamKey.BPL_CONFVIEW_NAME_SEL, BplSelViewName);
            // Set only after both names are saved, so Result_OK means SaveParam has run for each
            // of them.
            ResultStatus = ResultStatusValue.Result_OK;
            this.Close();
        }

        /// <summary>
        /// ボタンクリック:キャンセル
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Cancel leaves every option property at its default.
            ResultStatus = ResultStatusValue.Result_CANCEL;
            this.Close();
        }
    }
}
