/*
 * Shows a dialog of check boxes, grouped by joint kind, that mark which detail members of a view
 * are to be hidden, and records which button closed it. The constructor fills local defaults,
 * passes them with the assembly path to SteelSystemCommon.Instance.ParamDetailViewIO in mode 0,
 * and copies what comes back into both the check boxes and the public flag properties. The hide
 * and hide-reset buttons run SetCheckFlag, which copies the boxes back into the properties and
 * passes the same values to ParamDetailViewIO in mode 1, then set ResultStatus and close; cancel
 * only sets ResultStatus and closes. Each group's header check box drives
 * RvCommonFuncs.ManageCheckGroupBox for its own group box.
 */
using System;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using System.Windows;
namespace CreateSteelDetail
{
    public partial class HideDetailShapeDlg : System.Windows.Forms.Form
    {
        /// <summary>
        /// Records how the dialog was closed; each of the three buttons sets exactly one of the
        /// non-NONE values before calling Close.
        /// </summary>
        public enum ResultStatusValue
        {
            /// <summary>
            /// Value set at the end of the constructor, kept when the form is closed by anything
            /// other than the three buttons.
            /// </summary>
            Result_NONE,
            Result_HIDERESET, 
            Result_HIDE,
            Result_CANCEL
        }
        /// <summary>
        /// Holds Result_NONE from construction until a button handler replaces it; closing the
        /// window any other way leaves it unchanged.
        /// </summary>
        public ResultStatusValue ResultStatus { get; set; }

        /// <summary>
        /// Path handed to ParamDetailViewIO both in the constructor's mode 0 call and in
        /// SetCheckFlag's mode 1 call; it is stored just before the first call.
        /// </summary>
        private string AssemblyPath;

        #region プロパティ
        /// <summary>
        /// ドキュメント
        /// </summary>
        public Document DbDoc { get; set; }

        //非表示群フラグ

        /// <summary>柱スプライス継手非表示フラグ</summary>
        public bool IsGroupColmSpl { get; set; }
        /// <summary>柱スプライスPLフラグ</summary>
        public bool IsCheckColmSpl { get; set; }
        /// <summary>柱スプライスボルトフラグ</summary>
        public bool IsCheckColmSplBolt { get; set; }

        /// <summary>梁スプライス継手非表示フラグ</summary>
        public bool IsGroupGirderSpl { get; set; }
        /// <summary>梁スプライスPLフラグ</summary>
        public bool IsCheckGirderSpl { get; set; }
        /// <summary>梁スプライスボルトフラグ</summary>
        public bool IsCheckGirderSplBolt { get; set; }

        /// <summary>ブレーススプライス継手非表示フラグ</summary>
        public bool IsGroupBraceSpl { get; set; }
        /// <summary>ブレーススプライスPLフラグ</summary>
        public bool IsCheckBraceSpl { get; set; }
        /// <summary>ブレーススプライスボルトフラグ</summary>
        public bool IsCheckBraceSplBolt { get; set; }

        /// <summary>柱付きガセット継手非表示フラグ</summary>
        public bool IsGroupColmGpl { get; set; }
        /// <summary>柱付きガセットフラグ</summary>
        public bool IsCheckColmGpl { get; set; }
        /// <summary>柱付き裏リブフラグ</summary>
        public bool IsCheckColmRibPl { get; set; }
        /// <summary>柱付きガセットボルトフラグ</summary>
        public bool IsCheckColmGplBolt { get; set; }

        /// <summary>梁付きガセット継手非表示フラグ</summary>
        public bool IsGroupBeamGpl { get; set; }
        /// <summary>梁付きガセットフラグ</summary>
        public bool IsCheckBeamGpl { get; set; }
        /// <summary>梁付き裏リブフラグ</summary>
        public bool IsCheckBeamRibPl { get; set; }
        /// <summary>梁付きガセットボルトフラグ</summary>
        public bool IsCheckBeamGplBolt { get; set; }

        /// <summary>ブレース交差部継手非表示フラグ</summary>
        public bool IsGroupBraceKame { get; set; }
        /// <summary>ブレース交差部PLフラグ</summary>
        public bool IsCheckBraceKamePl { get; set; }
        /// <summary>ブレース交差部PLボルトフラグ</summary>
        public bool IsCheckBraceKameBolt { get; set; }


        /// <summary>仕口非表示フラグ</summary>
        public bool IsGroupPanelZone { get; set; }
        /// <summary>仕口部フラグ</summary>
        public bool IsCheckPanelZone { get; set; }
        /// <summary>ダイアフラムフラグ</summary>
        public bool IsCheckDia { get; set; }

        /// <summary>ベース非表示フラグ</summary>
        public bool IsGroupBase { get; set; }
        /// <summary>ベースプレートフラグ</summary>
        public bool IsCheckBase { get; set; }
        /// <summary>アンカーボルトフラグ</summary>
        public bool IsCheckBaseAnc { get; set; }
        /// <summary>リブプレート</summary>
        public bool IsCheckBaseRibPl { get; set; }

        /// <summary>補強PL等群非表示フラグ</summary>
        public bool IsGroupEtc { get; set; }
        /// <summary>補強PL等フラグ</summary>
        public bool IsCheckEtcPl { get; set; }
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public HideDetailShapeDlg(string APath)
        {
            // Must run first so the check boxes exist before the loaded values are assigned to
            // them below; those assignments also raise the CheckedChanged handlers wired in
            // InitializeComponent.
            InitializeComponent();

            //非表示群フラグ
            //柱スプライス継手
            IsGroupColmSpl = true;
            IsCheckColmSpl = true;
            IsCheckColmSplBolt = true;
            //梁スプライス継手
            IsGroupGirderSpl = true;
            IsCheckGirderSpl = true;
            IsCheckGirderSplBolt = true;
            //ブレーススプライス継手
            IsGroupBraceSpl = true;
            IsCheckBraceSpl = true;
            IsCheckBraceSplBolt = true;

            //柱付きガセット継手
            IsGroupColmGpl = true;
            IsCheckColmGpl = true;
            IsCheckColmRibPl = true;
            IsCheckColmGplBolt = true;
            //梁付きガセット継手
            IsGroupBeamGpl = true;
            IsCheckBeamGpl = true;
            IsCheckBeamRibPl = true;
            IsCheckBeamGplBolt = true;

            //ブレース交差部継手
            IsGroupBraceKame = true;
            IsCheckBraceKamePl = true;
            IsCheckBraceKameBolt = true;

            //面内ダイアフラム仕口
            IsGroupPanelZone = false;
            IsCheckPanelZone = false;
            IsCheckDia = false;


            //柱脚在来工法
            IsGroupBase = true;
            IsCheckBase = false;
            IsCheckBaseAnc = true;
            IsCheckBaseRibPl = true;

            //その他
            IsGroupEtc = false;
            IsCheckEtcPl = false;


            //プロファイルの詳細部材非表示参照
            bool colmSpl = true; bool colmSplPl = true; bool colmSplBolt = true;
            // These locals are the defaults passed to ParamDetailViewIO by ref, and whatever they
            // hold after that call becomes both the check state and the flag; for example, if the
            // call leaves panelZone untouched it stays false and the 仕口 header starts unchecked.
            bool girderSpl = true; bool girderSplPl = true; bool girderSplBolt = true;
            bool braceSpl = true; bool braceSplPl = true; bool braceSplBolt = true;
            bool colmGpl = true; bool colmGplPl = true; bool colmGplRib = true; bool colmGplBolt = true;
            bool beamGpl = true; bool beamGplPl = true; bool beamGplRib = true; bool beamGplBolt = true;
            bool braceKame = true; bool braceKamePl = true; bool braceKameBolt = true;
            bool panelZone = false; bool panelZonePl = false; bool panelZoneDia = false;
            bool baseParts = false; bool basePl = false; bool baseRib = false; bool baseAnc = false;
            bool etc = false; bool etcPl = false;

            this.AssemblyPath = APath;
            // Mode 0 call; the 29 ref arguments are grouped by joint in a fixed order (ending with
            // etc, etcPl) that must match the mode 1 call in SetCheckFlag position for position,
            // or values would be swapped between members.
            SteelSystemCommon.Instance.ParamDetailViewIO(0,this.AssemblyPath,
                                                         ref colmSpl, ref colmSplPl, ref colmSplBolt,
                                                         ref girderSpl, ref girderSplPl, ref girderSplBolt,
                                                         ref braceSpl, ref braceSplPl, ref braceSplBolt,
                                                         ref colmGpl, ref colmGplPl, ref colmGplRib, ref colmGplBolt,
                                                         ref beamGpl, ref beamGplPl, ref beamGplRib, ref beamGplBolt,
                                                         ref braceKame, ref braceKamePl, ref braceKameBolt,
                                                         ref panelZone, ref panelZonePl, ref panelZoneDia,
                                                         ref baseParts, ref basePl, ref baseRib, ref baseAnc,
                                                         ref etc, ref etcPl);

            //非表示群フラグ
            //柱スプライス継手
            IsGroupColmSpl = this.chkColmSplJnt.Checked = colmSpl;
            // Each chained assignment stores the loaded value in the check box and the same value
            // in the property, so both start equal; a box that goes from its initial unchecked
            // state to true raises its CheckedChanged here.
            IsCheckColmSpl = this.chkColmSPL.Checked = colmSplPl;
            IsCheckColmSplBolt = this.chkColmSPLBolt.Checked = colmSplBolt;
            //梁スプライス継手
            IsGroupGirderSpl = this.chkGirderSplJnt.Checked = girderSpl;
            IsCheckGirderSpl = this.chkGirderSPL.Checked = girderSplPl;
            IsCheckGirderSplBolt = this.chkGirderSPLBolt.Checked = girderSplBolt;
            //ブレーススプライス継手
            IsGroupBraceSpl = this.chkBraceSplJnt.Checked = braceSpl;
            IsCheckBraceSpl = this.chkBraceSPL.Checked = braceSplPl;
            IsCheckBraceSplBolt = this.chkBraceSPLBolt.Checked = braceSplBolt;

            //柱付きガセット継手
            IsGroupColmGpl = this.chkPostGplJnt.Checked = colmGpl;
            // The Post check boxes feed the Colm properties: chkPostGPL, chkPostRibPL and
            // chkPostGPLBolt pair with IsCheckColmGpl, IsCheckColmRibPl and IsCheckColmGplBolt,
            // and SetCheckFlag uses the same pairing.
            IsCheckColmGpl = this.chkPostGPL.Checked = colmGplPl;
            IsCheckColmRibPl = this.chkPostRibPL.Checked = colmGplRib;
            IsCheckColmGplBolt = this.chkPostGPLBolt.Checked = colmGplBolt;
            //梁付きガセット継手
            IsGroupBeamGpl = this.chkBeamGplJnt.Checked = beamGpl;
            IsCheckBeamGpl = this.chkBeamGPL.Checked = beamGplPl;
            IsCheckBeamRibPl = this.chkBeamRibPL.Checked = beamGplRib;
            IsCheckBeamGplBolt = this.chkBeamGPLBolt.Checked = beamGplBolt;

            //ブレース交差部継手
            IsGroupBraceKame = this.chkBraceKameJnt.Checked = braceKame;
            IsCheckBraceKamePl = this.chkBraceKamePL.Checked = braceKamePl;
            IsCheckBraceKameBolt = this.chkBraceKameBolt.Checked =braceKameBolt;

            //面内ダイアフラム仕口
            IsGroupPanelZone = this.chkPanelZone.Checked = panelZone;
            IsCheckPanelZone = this.chkPanelZonePart.Checked = panelZonePl;
            IsCheckDia = this.chkPanelZoneDia.Checked = panelZoneDia;


            //柱脚在来工法
            IsGroupBase = this.chkBase.Checked = baseParts;
            IsCheckBase = this.chkBasePL.Checked = basePl;
            IsCheckBaseRibPl = this.chkBaseRibPL.Checked = baseRib;
            IsCheckBaseAnc = this.chkBasePLAnc.Checked = baseAnc;

            //その他
            IsGroupEtc = this.chkEtc.Checked = etc;
            IsCheckEtcPl = this.chkEtcPL.Checked = etcPl;


            //グループを折りたたむ
            if (!IsGroupColmSpl)
            {
                // CheckedChanged fires only when Checked actually changes, and a new check box
                // starts unchecked, so a header loaded as false raised no event; this explicit
                // call gives such groups the ManageCheckGroupBox call that the handler already
                // made for headers loaded as true.
                RvCommon.RvCommonFuncs.ManageCheckGroupBox(chkColmSplJnt, grpColmSpl);
            }
            if(!IsGroupGirderSpl)
            {
                RvCommon.RvCommonFuncs.ManageCheckGroupBox(chkGirderSplJnt, grpGirderSpl);
            }
            if (!IsGroupBraceSpl)
            {
                RvCommon.RvCommonFuncs.ManageCheckGroupBox(chkBraceSplJnt, grpBraceSpl);
            }
            if (!IsGroupColmGpl)
            {
                RvCommon.RvCommonFuncs.ManageCheckGroupBox(chkPostGplJnt, grpPostGpl);
            }
            if (!IsGroupBeamGpl)
            {
                RvCommon.RvCommonFuncs.ManageCheckGroupBox(chkBeamGplJnt, grpBeamGpl);
            }
            if (!IsGroupBraceKame)
            {
                RvCommon.RvCommonFuncs.ManageCheckGroupBox(chkBraceKameJnt, grpBraceKameJnt);
            }
            // 仕口 and その他 default to false in the locals above, so these two calls run unless
            // ParamDetailViewIO returns true for their headers.
            if (!IsGroupPanelZone)
            {
                RvCommon.RvCommonFuncs.ManageCheckGroupBox(chkPanelZone, grpPanelZone);
            }
            if (!IsGroupBase)
            {
                RvCommon.RvCommonFuncs.ManageCheckGroupBox(chkBase, grpBase);
            }
            if (!IsGroupEtc)
            {
                RvCommon.RvCommonFuncs.ManageCheckGroupBox(chkEtc, grpEtc);
            }


            ResultStatus = ResultStatusValue.Result_NONE;
        }


        /// <summary>
        /// チェック内容をフラグに反映し、部材情報をプロファイルに書き込む
        /// </summary>
        private void SetCheckFlag()
        {
            // Each line reads one check box into its property and a local in one chained
            // assignment, so the properties and the values passed on are one snapshot; child boxes
            // are read whatever their header's state, so clearing a header does not clear its
            // children's values.
            bool colmSpl = this.IsGroupColmSpl = this.chkColmSplJnt.Checked;
            bool colmSplPl = this.IsCheckColmSpl = this.chkColmSPL.Checked;
            bool colmSplBolt = this.IsCheckColmSplBolt = this.chkColmSPLBolt.Checked;
            bool girderSpl = this.IsGroupGirderSpl = this.chkGirderSplJnt.Checked;
            bool girderSplPl = this.IsCheckGirderSpl = this.chkGirderSPL.Checked;
            bool girderSplBolt = this.IsCheckGirderSplBolt = this.chkGirderSPLBolt.Checked;
            bool braceSpl = this.IsGroupBraceSpl = this.chkBraceSplJnt.Checked;
            bool braceSplPl = this.IsCheckBraceSpl = this.chkBraceSPL.Checked;
            bool braceSplBolt = this.IsCheckBraceSplBolt = this.chkBraceSPLBolt.Checked;
            bool colmGpl = this.IsGroupColmGpl = this.chkPostGplJnt.Checked;
            bool colmGplPl = this.IsCheckColmGpl = this.chkPostGPL.Checked;
            bool colmGplRib = this.IsCheckColmRibPl = this.chkPostRibPL.Checked;
            bool colmGplBolt = this.IsCheckColmGplBolt = this.chkPostGPLBolt.Checked;
            bool beamGpl = this.IsGroupBeamGpl = this.chkBeamGplJnt.Checked;
            bool beamGplPl = this.IsCheckBeamGpl = this.chkBeamGPL.Checked;
            bool beamGplRib = this.IsCheckBeamRibPl = this.chkBeamRibPL.Checked;
            bool beamGplBolt = this.IsCheckBeamGplBolt = this.chkBeamGPLBolt.Checked;
            bool braceKame = this.IsGroupBraceKame = this.chkBraceKameJnt.Checked;
            bool braceKamePl = this.IsCheckBraceKamePl = this.chkBraceKamePL.Checked;
            bool braceKameBolt = this.IsCheckBraceKameBolt = this.chkBraceKameBolt.Checked;
            bool panelZone = this.IsGroupPanelZone = this.chkPanelZone.Checked;
            bool panelZonePl = this.IsCheckPanelZone = this.chkPanelZonePart.Checked;
            bool panelZoneDia = this.IsCheckDia = this.chkPanelZoneDia.Checked;
            bool baseParts = this.IsGroupBase = this.chkBase.Checked;
            bool basePl = this.IsCheckBase = this.chkBasePL.Checked;
            bool baseRib = this.IsCheckBaseRibPl = this.chkBaseRibPL.Checked;
            bool baseAnc = this.IsCheckBaseAnc = this.chkBasePLAnc.Checked;
            bool etc = this.IsGroupEtc = this.chkEtc.Checked;
            bool etcPl = this.IsCheckEtcPl = this.chkEtcPL.Checked;

            // Mode 1 call with the same path and argument order as the constructor's mode 0 call;
            // the locals are dropped afterwards, so anything the call writes back through ref does
            // not reach the properties.
            SteelSystemCommon.Instance.ParamDetailViewIO(1, this.AssemblyPath,
                                                         ref colmSpl, ref colmSplPl, ref colmSplBolt,
                                                         ref girderSpl, ref girderSplPl, ref girderSplBolt,
                                                         ref braceSpl, ref braceSplPl, ref braceSplBolt,
                                                         ref colmGpl, ref colmGplPl, ref colmGplRib, ref colmGplBolt,
                                                         ref beamGpl, ref beamGplPl, ref beamGplRib, ref beamGplBolt,
                                                         ref braceKame, ref braceKamePl, ref braceKameBolt,
                                                         ref panelZone, ref panelZonePl, ref panelZoneDia,
                                                         ref baseParts, ref basePl, ref baseRib, ref baseAnc,
                                                         ref etc, ref etcPl);
        }

        /// <summary>
        /// ボタンクリック:非表示の解除
        /// </summary>
        private void btnHideReset_Click(object sender, EventArgs e)
        {
            // Flags are copied and passed on before the status is set and the form closes, so the
            // properties match the check boxes once Close returns.
            SetCheckFlag();

            ResultStatus = ResultStatusValue.Result_HIDERESET;

            this.Close();
        }


        /// <summary>
        /// ボタンクリック:非表示
        /// </summary>
        private void btnHide_Click(object sender, EventArgs e)
        {
            // Same sequence as the hide-reset handler; only the status value differs, so both
            // buttons save identical check states.
            SetCheckFlag();

            ResultStatus = ResultStatusValue.Result_HIDE;

            this.Close();
        }


        /// <summary>
        /// ボタンクリック:キャンセル
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Cancel skips SetCheckFlag, so the properties keep the values loaded in the
            // constructor, no mode 1 call is made, and edits to the boxes since opening do not
            // reach the properties.
            ResultStatus = ResultStatusValue.Result_CANCEL;
            this.Close();
        }

        //グループ折りたたみ
        /// <summary>
        /// 折りたたみ
        /// </summary>
        private void chkColmSPLGrp_CheckedChanged(object sender, EventArgs e)
        {
            // The handler name does not match its box: InitializeComponent wires chkColmSplJnt
            // here, as it wires chkBraceSplJnt to chkBraceSPLGrp_CheckedChanged and chkEtc to
            // chkEtcGrp_CheckedChanged.
            RvCommon.RvCommonFuncs.ManageCheckGroupBox(chkColmSplJnt, grpColmSpl);
        }

        //折りたたみ
        private void chkGirderSplJnt_CheckedChanged(object sender, EventArgs e)
        {
            RvCommon.RvCommonFuncs.ManageCheckGroupBox(chkGirderSplJnt, grpGirderSpl);
        }

        //折りたたみ
        private void chkBraceSPLGrp_CheckedChanged(object sender, EventArgs e)
        {
            RvCommon.RvCommonFuncs.ManageCheckGroupBox(chkBraceSplJnt, grpBraceSpl);
        }

        //折りたたみ
        private void chkPostGplJnt_CheckedChanged(object sender, EventArgs e)
        {
            // Header of the Post gusset group, whose check states are stored in IsGroupColmGpl and
            // the IsCheckColm gusset properties.
            RvCommon.RvCommonFuncs.ManageCheckGroupBox(chkPostGplJnt, grpPostGpl);
        }

        //折りたたみ
        private void chkBeamGplJnt_CheckedChanged(object sender, EventArgs e)
        {
            RvCommon.RvCommonFuncs.ManageCheckGroupBox(chkBeamGplJnt, grpBeamGpl);
        }

        //折りたたみ
        private void chkBraceKameJnt_CheckedChanged(object sender, EventArgs e)
        {
            RvCommon.RvCommonFuncs.ManageCheckGroupBox(chkBraceKameJnt, grpBraceKameJnt);
        }

        //折りたたみ
        private void chkPanelZone_CheckedChanged(object sender, EventArgs e)
        {
            // Also raised from the constructor when the loaded panelZone value turns chkPanelZone
            // on; otherwise the constructor makes this call itself.
            RvCommon.RvCommonFuncs.ManageCheckGroupBox(chkPanelZone, grpPanelZone);
        }

        //折りたたみ
        private void chkBase_CheckedChanged(object sender, EventArgs e)
        {
            RvCommon.RvCommonFuncs.ManageCheckGroupBox(chkBase, grpBase);
        }

        //折りたたみ
        private void chkEtcGrp_CheckedChanged(object sender, EventArgs e)
        {
            // Runs on every change of chkEtc, including the one in the constructor when etc loads
            // as true; when it loads as false the constructor calls ManageCheckGroupBox directly
            // instead.
            RvCommon.RvCommonFuncs.ManageCheckGroupBox(chkEtc, grpEtc);
        }

    }
}
