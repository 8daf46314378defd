namespace CreateSteelDetail.Properties {
    
    
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("CreateSteelDetail.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   このリソース型を使用して、すべてのリソース参照に対して現在のスレッドの CurrentUICulture
        ///   プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string ADDINS_HELP_FILE {
            get {
                return ResourceManager.GetString("ADDINS_HELP_FILE", resourceCulture);
            }
        }
        
        internal static string ADDINS_PANEL_NEWS_URL {
            get {
                return ResourceManager.GetString("ADDINS_PANEL_NEWS_URL", resourceCulture);
            }
        }
        
        internal static string ADDINS_REVIT_VERSION {
            get {
                return ResourceManager.GetString("ADDINS_REVIT_VERSION", resourceCulture);
            }
        }
        
        internal static string ADDINS_REVIT_VERSION_TON {
            get {
                return ResourceManager.GetString("ADDINS_REVIT_VERSION_TON", resourceCulture);
            }
        }
        
        internal static string ADDINS_UPDATE_INFO {
            get {
                return ResourceManager.GetString("ADDINS_UPDATE_INFO", resourceCulture);
            }
        }
        
        internal static string ADDINS_UPDATE_INFO_SERVER {
            get {
                return ResourceManager.GetString("ADDINS_UPDATE_INFO_SERVER", resourceCulture);
            }
        }
        
        internal static string ADDINS_UPDATE_INI {
            get {
                return ResourceManager.GetString("ADDINS_UPDATE_INI", resourceCulture);
            }
        }
        
        internal static string BASE_ARRANGE_END_MSG {
            get {
                return ResourceManager.GetString("BASE_ARRANGE_END_MSG", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap BPL確認 {
            get {
                object obj = ResourceManager.GetObject("BPL確認", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string COM_CHANGE_COLOR_WARNING {
            get {
                return ResourceManager.GetString("COM_CHANGE_COLOR_WARNING", resourceCulture);
            }
        }
        
        internal static string COM_COMMAND_END {
            get {
                return ResourceManager.GetString("COM_COMMAND_END", resourceCulture);
            }
        }
        
        internal static string COM_COMMAND_ERR_END {
            get {
                return ResourceManager.GetString("COM_COMMAND_ERR_END", resourceCulture);
            }
        }
        
        internal static string COM_REGENERATE_MSG {
            get {
                return ResourceManager.GetString("COM_REGENERATE_MSG", resourceCulture);
            }
        }
        
        internal static string COM_SET_PARAM_ERR1 {
            get {
                return ResourceManager.GetString("COM_SET_PARAM_ERR1", resourceCulture);
            }
        }
        
        internal static string COM_SET_PARAM_ERR2 {
            get {
                return ResourceManager.GetString("COM_SET_PARAM_ERR2", resourceCulture);
            }
        }
        
        internal static string DETAIL_BRACEADJUST_CANCEL {
            get {
                return ResourceManager.GetString("DETAIL_BRACEADJUST_CANCEL", resourceCulture);
            }
        }
        
        internal static string DETAIL_BRACEADJUST_ERR1 {
            get {
                return ResourceManager.GetString("DETAIL_BRACEADJUST_ERR1", resourceCulture);
            }
        }
        
        internal static string DETAIL_BRACEADJUST_ERR2 {
            get {
                return ResourceManager.GetString("DETAIL_BRACEADJUST_ERR2", resourceCulture);
            }
        }
        
        internal static string DETAIL_BRACEADJUST_ERR3 {
            get {
                return ResourceManager.GetString("DETAIL_BRACEADJUST_ERR3", resourceCulture);
            }
        }
        
        internal static string DETAIL_BRACEADJUST_ERR4 {
            get {
                return ResourceManager.GetString("DETAIL_BRACEADJUST_ERR4", resourceCulture);
            }
        }
        
        internal static string DETAIL_BRACEADJUST_ERR5 {
            get {
                return ResourceManager.GetString("DETAIL_BRACEADJUST_ERR5", resourceCulture);
            }
        }
        
        internal static string DETAIL_BRACEADJUST_LOG1 {
            get {
                return ResourceManager.GetString("DETAIL_BRACEADJUST_LOG1", resourceCulture);
            }
        }
        
        internal static string DETAIL_BRACEADJUST_LOG2 {
            get {
                return ResourceManager.GetString("DETAIL_BRACEADJUST_LOG2", resourceCulture);
            }
        }
        
        internal static string DETAIL_BRACEADJUST_LOG3 {
            get {
                return ResourceManager.GetString("DETAIL_BRACEADJUST_LOG3", resourceCulture);
            }
        }
        
        internal static string DETAIL_BRACEADJUST_LOG4 {
            get {
                return ResourceManager.GetString("DETAIL_BRACEADJUST_LOG4", resourceCulture);
            }
        }
        
        internal static string DETAIL_END_MSG {
            get {
                return ResourceManager.GetString("DETAIL_END_MSG", resourceCulture);
            }
        }
        
        internal static string DETAIL_ERR1 {
            get {
                return ResourceManager.GetString("DETAIL_ERR1", resourceCulture);
            }
        }
        
        internal static string DETAIL_ERR2 {
            get {
                return ResourceManager.GetString("DETAIL_ERR2", resourceCulture);
            }
        }
        
        internal static string DETAIL_ERR3 {
            get {
                return ResourceManager.GetString("DETAIL_ERR3", resourceCulture);
            }
        }
        
        internal static string DETAIL_ERR4 {
            get {
                return ResourceManager.GetString("DETAIL_ERR4", resourceCulture);
            }
        }
        
        internal static string DETAIL_EXPORT_CANCEL {
            get {
                return ResourceManager.GetString("DETAIL_EXPORT_CANCEL", resourceCulture);
            }
        }
        
        internal static string DETAIL_EXPORT_ERR1 {
            get {
                return ResourceManager.GetString("DETAIL_EXPORT_ERR1", resourceCulture);
            }
        }
        
        internal static string DETAIL_IMPORT_CANCEL {
            get {
                return ResourceManager.GetString("DETAIL_IMPORT_CANCEL", resourceCulture);
            }
        }
        
        internal static string DETAIL_IMPORT_ERR1 {
            get {
                return ResourceManager.GetString("DETAIL_IMPORT_ERR1", resourceCulture);
            }
        }
        
        internal static string DETAIL_IMPORT_ERR2 {
            get {
                return ResourceManager.GetString("DETAIL_IMPORT_ERR2", resourceCulture);
            }
        }
        
        internal static string DETAIL_IMPORT_ERR3 {
            get {
                return ResourceManager.GetString("DETAIL_IMPORT_ERR3", resourceCulture);
            }
        }
        
        internal static string DETAIL_SFX_ERR1 {
            get {
                return ResourceManager.GetString("DETAIL_SFX_ERR1", resourceCulture);
            }
        }
        
        internal static string DETAIL_SFX_ERR2 {
            get {
                return ResourceManager.GetString("DETAIL_SFX_ERR2", resourceCulture);
            }
        }
        
        internal static string ELEMENT_INFO {
            get {
                return ResourceManager.GetString("ELEMENT_INFO", resourceCulture);
            }
        }
        
        internal static string EXP_ANALYSYS_ERR {
            get {
                return ResourceManager.GetString("EXP_ANALYSYS_ERR", resourceCulture);
            }
        }
        
        internal static string EXP_BEAM_ERR {
            get {
                return ResourceManager.GetString("EXP_BEAM_ERR", resourceCulture);
            }
        }
        
        internal static string EXP_BRACE_ERR {
            get {
                return ResourceManager.GetString("EXP_BRACE_ERR", resourceCulture);
            }
        }
        
        internal static string EXP_COLUMN_ERR {
            get {
                return ResourceManager.GetString("EXP_COLUMN_ERR", resourceCulture);
            }
        }
        
        internal static string EXP_COLUMN_ERR2 {
            get {
                return ResourceManager.GetString("EXP_COLUMN_ERR2", resourceCulture);
            }
        }
        
        internal static string EXP_GIRDER_ERR {
            get {
                return ResourceManager.GetString("EXP_GIRDER_ERR", resourceCulture);
            }
        }
        
        internal static string EXP_POST_ERR {
            get {
                return ResourceManager.GetString("EXP_POST_ERR", resourceCulture);
            }
        }
        
        internal static string EXP_PROG_ANALYSYS {
            get {
                return ResourceManager.GetString("EXP_PROG_ANALYSYS", resourceCulture);
            }
        }
        
        internal static string EXP_PROG_AXES {
            get {
                return ResourceManager.GetString("EXP_PROG_AXES", resourceCulture);
            }
        }
        
        internal static string EXP_PROG_BASE {
            get {
                return ResourceManager.GetString("EXP_PROG_BASE", resourceCulture);
            }
        }
        
        internal static string EXP_PROG_COLUMN {
            get {
                return ResourceManager.GetString("EXP_PROG_COLUMN", resourceCulture);
            }
        }
        
        internal static string EXP_PROG_CONNECT_ANALYSYS {
            get {
                return ResourceManager.GetString("EXP_PROG_CONNECT_ANALYSYS", resourceCulture);
            }
        }
        
        internal static string EXP_PROG_END {
            get {
                return ResourceManager.GetString("EXP_PROG_END", resourceCulture);
            }
        }
        
        internal static string EXP_PROG_GRID {
            get {
                return ResourceManager.GetString("EXP_PROG_GRID", resourceCulture);
            }
        }
        
        internal static string EXP_PROG_LEVEL {
            get {
                return ResourceManager.GetString("EXP_PROG_LEVEL", resourceCulture);
            }
        }
        
        internal static string EXP_PROG_SAVE {
            get {
                return ResourceManager.GetString("EXP_PROG_SAVE", resourceCulture);
            }
        }
        
        internal static string EXP_PROG_SEC {
            get {
                return ResourceManager.GetString("EXP_PROG_SEC", resourceCulture);
            }
        }
        
        internal static System.Drawing.Icon forRevit_Adjust_16 {
            get {
                object obj = ResourceManager.GetObject("forRevit_Adjust_16", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon forRevit_Adjust_DiaDispOff_32 {
            get {
                object obj = ResourceManager.GetObject("forRevit_Adjust_DiaDispOff_32", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon forRevit_Adjust_FamilyReplace_32 {
            get {
                object obj = ResourceManager.GetObject("forRevit_Adjust_FamilyReplace_32", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon forRevit_Adjust_RefLevel_32 {
            get {
                object obj = ResourceManager.GetObject("forRevit_Adjust_RefLevel_32", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon forRevit_Adjust_YtoMove_32 {
            get {
                object obj = ResourceManager.GetObject("forRevit_Adjust_YtoMove_32", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon forRevit_Adjust_ZtoLevel_32 {
            get {
                object obj = ResourceManager.GetObject("forRevit_Adjust_ZtoLevel_32", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon forRevit_Analysis_Floor_OFF_32 {
            get {
                object obj = ResourceManager.GetObject("forRevit_Analysis_Floor_OFF_32", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon forRevit_Analysis_Floor_ON_32 {
            get {
                object obj = ResourceManager.GetObject("forRevit_Analysis_Floor_ON_32", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon forRevit_Create_16 {
            get {
                object obj = ResourceManager.GetObject("forRevit_Create_16", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon forRevit_Create_32 {
            get {
                object obj = ResourceManager.GetObject("forRevit_Create_32", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon forRevit_Create_JudgeResultColor_32 {
            get {
                object obj = ResourceManager.GetObject("forRevit_Create_JudgeResultColor_32", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon forRevit_Create_JudgeResultColor2_32 {
            get {
                object obj = ResourceManager.GetObject("forRevit_Create_JudgeResultColor2_32", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon forRevit_Create_PriBase_32 {
            get {
                object obj = ResourceManager.GetObject("forRevit_Create_PriBase_32", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon forRevit_Delete_ResetElementColor_32 {
            get {
                object obj = ResourceManager.GetObject("forRevit_Delete_ResetElementColor_32", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon forRevit_Delete_UnusedType_32 {
            get {
                object obj = ResourceManager.GetObject("forRevit_Delete_UnusedType_32", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon forRevit_Dlg_Output_16 {
            get {
                object obj = ResourceManager.GetObject("forRevit_Dlg_Output_16", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon forRevit_Dlg_Output_32 {
            get {
                object obj = ResourceManager.GetObject("forRevit_Dlg_Output_32", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon forRevit_Edit_16 {
            get {
                object obj = ResourceManager.GetObject("forRevit_Edit_16", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon forRevit_Edit_32 {
            get {
                object obj = ResourceManager.GetObject("forRevit_Edit_32", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon forRevit_Edit_Check_16 {
            get {
                object obj = ResourceManager.GetObject("forRevit_Edit_Check_16", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon forRevit_Edit_Delete_16 {
            get {
                object obj = ResourceManager.GetObject("forRevit_Edit_Delete_16", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon forRevit_Edit_MappingFile_32 {
            get {
                object obj = ResourceManager.GetObject("forRevit_Edit_MappingFile_32", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon forRevit_EdtAttr_Colm_32 {
            get {
                object obj = ResourceManager.GetObject("forRevit_EdtAttr_Colm_32", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon forRevit_EdtAttr_Exclusion_32 {
            get {
                object obj = ResourceManager.GetObject("forRevit_EdtAttr_Exclusion_32", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon forRevit_EdtAttr_Girder_32 {
            get {
                object obj = ResourceManager.GetObject("forRevit_EdtAttr_Girder_32", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon forRevit_EdtAttr_Taifu_32 {
            get {
                object obj = ResourceManager.GetObject("forRevit_EdtAttr_Taifu_32", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon forRevit_Grid_Priority_16 {
            get {
                object obj = ResourceManager.GetObject("forRevit_Grid_Priority_16", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon forRevit_Grid_Priority_32 {
            get {
                object obj = ResourceManager.GetObject("forRevit_Grid_Priority_32", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon forRevit_Ind_Arrange_Base_32 {
            get {
                object obj = ResourceManager.GetObject("forRevit_Ind_Arrange_Base_32", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon forRevit_Ind_Arrange_Shiguchi_32 {
            get {
                object obj = ResourceManager.GetObject("forRevit_Ind_Arrange_Shiguchi_32", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon forRevit_Individual_Arrange_32 {
            get {
                object obj = ResourceManager.GetObject("forRevit_Individual_Arrange_32", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon forRevit_ModulePath_16 {
            get {
                object obj = ResourceManager.GetObject("forRevit_ModulePath_16", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon forRevit_RCS_Setting_32 {
            get {
                object obj = ResourceManager.GetObject("forRevit_RCS_Setting_32", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon forRevit_Regene_16 {
            get {
                object obj = ResourceManager.GetObject("forRevit_Regene_16", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon forRevit_Regene_32 {
            get {
                object obj = ResourceManager.GetObject("forRevit_Regene_32", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon forRevit_SelectMaster_32 {
            get {
                object obj = ResourceManager.GetObject("forRevit_SelectMaster_32", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon forRevit_Steel_Disp_16 {
            get {
                object obj = ResourceManager.GetObject("forRevit_Steel_Disp_16", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon forRevit_Steel_Tag_16 {
            get {
                object obj = ResourceManager.GetObject("forRevit_Steel_Tag_16", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon forRevit_Tool_16 {
            get {
                object obj = ResourceManager.GetObject("forRevit_Tool_16", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon forRevit_Tool_32 {
            get {
                object obj = ResourceManager.GetObject("forRevit_Tool_32", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon forRevt_Analysis_AllCheck_32 {
            get {
                object obj = ResourceManager.GetObject("forRevt_Analysis_AllCheck_32", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon forRevt_Analysis_AllClear_32 {
            get {
                object obj = ResourceManager.GetObject("forRevt_Analysis_AllClear_32", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon forRevt_Analysis_AreaJoint_32 {
            get {
                object obj = ResourceManager.GetObject("forRevt_Analysis_AreaJoint_32", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon forRevt_Analysis_AutoJoint_16 {
            get {
                object obj = ResourceManager.GetObject("forRevt_Analysis_AutoJoint_16", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon forRevt_Analysis_AutoJoint_32 {
            get {
                object obj = ResourceManager.GetObject("forRevt_Analysis_AutoJoint_32", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon forRevt_Analysis_Create_16 {
            get {
                object obj = ResourceManager.GetObject("forRevt_Analysis_Create_16", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon forRevt_Analysis_Create_32 {
            get {
                object obj = ResourceManager.GetObject("forRevt_Analysis_Create_32", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon forRevt_Analysis_EdgeRelease_32 {
            get {
                object obj = ResourceManager.GetObject("forRevt_Analysis_EdgeRelease_32", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon forRevt_Analysis_Option_32 {
            get {
                object obj = ResourceManager.GetObject("forRevt_Analysis_Option_32", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon forRevt_Analysis_SelectJoint_32 {
            get {
                object obj = ResourceManager.GetObject("forRevt_Analysis_SelectJoint_32", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon forRevt_Analysis_Tool_16 {
            get {
                object obj = ResourceManager.GetObject("forRevt_Analysis_Tool_16", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon forRevt_License_Manager_16 {
            get {
                object obj = ResourceManager.GetObject("forRevt_License_Manager_16", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon forRevt_Version_History_16 {
            get {
                object obj = ResourceManager.GetObject("forRevt_Version_History_16", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static string IMP_BOLT_ERR1 {
            get {
                return ResourceManager.GetString("IMP_BOLT_ERR1", resourceCulture);
            }
        }
        
        internal static string IMP_BPL_ERR1 {
            get {
                return ResourceManager.GetString("IMP_BPL_ERR1", resourceCulture);
            }
        }
        
        internal static string IMP_BPL_ERR2 {
            get {
                return ResourceManager.GetString("IMP_BPL_ERR2", resourceCulture);
            }
        }
        
        internal static string IMP_BPL_ERR3 {
            get {
                return ResourceManager.GetString("IMP_BPL_ERR3", resourceCulture);
            }
        }
        
        internal static string IMP_BPL_ERR4 {
            get {
                return ResourceManager.GetString("IMP_BPL_ERR4", resourceCulture);
            }
        }
        
        internal static string IMP_BPL_VIEW_ERR1 {
            get {
                return ResourceManager.GetString("IMP_BPL_VIEW_ERR1", resourceCulture);
            }
        }
        
        internal static string IMP_BPL_VIEW_ERR2 {
            get {
                return ResourceManager.GetString("IMP_BPL_VIEW_ERR2", resourceCulture);
            }
        }
        
        internal static string IMP_BRACE_ERR1 {
            get {
                return ResourceManager.GetString("IMP_BRACE_ERR1", resourceCulture);
            }
        }
        
        internal static string IMP_BRACE_ERR2 {
            get {
                return ResourceManager.GetString("IMP_BRACE_ERR2", resourceCulture);
            }
        }
        
        internal static string IMP_BRACE_ERR3 {
            get {
                return ResourceManager.GetString("IMP_BRACE_ERR3", resourceCulture);
            }
        }
        
        internal static string IMP_COLM_CONNECT_ERR {
            get {
                return ResourceManager.GetString("IMP_COLM_CONNECT_ERR", resourceCulture);
            }
        }
        
        internal static string IMP_COLM_ERR1 {
            get {
                return ResourceManager.GetString("IMP_COLM_ERR1", resourceCulture);
            }
        }
        
        internal static string IMP_COLM_ERR2 {
            get {
                return ResourceManager.GetString("IMP_COLM_ERR2", resourceCulture);
            }
        }
        
        internal static string IMP_DETAIL_ERR1 {
            get {
                return ResourceManager.GetString("IMP_DETAIL_ERR1", resourceCulture);
            }
        }
        
        internal static string IMP_GIRDER_ERR1 {
            get {
                return ResourceManager.GetString("IMP_GIRDER_ERR1", resourceCulture);
            }
        }
        
        internal static string IMP_GIRDER_ERR2 {
            get {
                return ResourceManager.GetString("IMP_GIRDER_ERR2", resourceCulture);
            }
        }
        
        internal static string IMP_GUSSET_ERR1 {
            get {
                return ResourceManager.GetString("IMP_GUSSET_ERR1", resourceCulture);
            }
        }
        
        internal static string IMP_GUSSET_ERR2 {
            get {
                return ResourceManager.GetString("IMP_GUSSET_ERR2", resourceCulture);
            }
        }
        
        internal static string IMP_GUSSET_ERR3 {
            get {
                return ResourceManager.GetString("IMP_GUSSET_ERR3", resourceCulture);
            }
        }
        
        internal static string IMP_GUSSET_ERR4 {
            get {
                return ResourceManager.GetString("IMP_GUSSET_ERR4", resourceCulture);
            }
        }
        
        internal static string IMP_GUSSET_ERR5 {
            get {
                return ResourceManager.GetString("IMP_GUSSET_ERR5", resourceCulture);
            }
        }
        
        internal static string IMP_GUSSET_ERR6 {
            get {
                return ResourceManager.GetString("IMP_GUSSET_ERR6", resourceCulture);
            }
        }
        
        internal static string IMP_LEVEL_ERR1 {
            get {
                return ResourceManager.GetString("IMP_LEVEL_ERR1", resourceCulture);
            }
        }
        
        internal static string IMP_LOAD_FAMILY_ERR1 {
            get {
                return ResourceManager.GetString("IMP_LOAD_FAMILY_ERR1", resourceCulture);
            }
        }
        
        internal static string IMP_LOAD_FAMILY_ERR2 {
            get {
                return ResourceManager.GetString("IMP_LOAD_FAMILY_ERR2", resourceCulture);
            }
        }
        
        internal static string IMP_PROG_CREATE_BRACE {
            get {
                return ResourceManager.GetString("IMP_PROG_CREATE_BRACE", resourceCulture);
            }
        }
        
        internal static string IMP_PROG_CREATE_COLM {
            get {
                return ResourceManager.GetString("IMP_PROG_CREATE_COLM", resourceCulture);
            }
        }
        
        internal static string IMP_PROG_CREATE_GIRDER {
            get {
                return ResourceManager.GetString("IMP_PROG_CREATE_GIRDER", resourceCulture);
            }
        }
        
        internal static string IMP_PROG_CREATE_LEVEL {
            get {
                return ResourceManager.GetString("IMP_PROG_CREATE_LEVEL", resourceCulture);
            }
        }
        
        internal static string IMP_PROG_CREATE_SPAN {
            get {
                return ResourceManager.GetString("IMP_PROG_CREATE_SPAN", resourceCulture);
            }
        }
        
        internal static string IMP_PROG_CREATE_SYMBOL {
            get {
                return ResourceManager.GetString("IMP_PROG_CREATE_SYMBOL", resourceCulture);
            }
        }
        
        internal static string IMP_PROG_CROSS {
            get {
                return ResourceManager.GetString("IMP_PROG_CROSS", resourceCulture);
            }
        }
        
        internal static string IMP_PROG_DELETE_DETAIL {
            get {
                return ResourceManager.GetString("IMP_PROG_DELETE_DETAIL", resourceCulture);
            }
        }
        
        internal static string IMP_PROG_EDGE {
            get {
                return ResourceManager.GetString("IMP_PROG_EDGE", resourceCulture);
            }
        }
        
        internal static string IMP_PROG_EDIT_BRACE {
            get {
                return ResourceManager.GetString("IMP_PROG_EDIT_BRACE", resourceCulture);
            }
        }
        
        internal static string IMP_PROG_EDIT_COLM {
            get {
                return ResourceManager.GetString("IMP_PROG_EDIT_COLM", resourceCulture);
            }
        }
        
        internal static string IMP_PROG_EDIT_DETAIL {
            get {
                return ResourceManager.GetString("IMP_PROG_EDIT_DETAIL", resourceCulture);
            }
        }
        
        internal static string IMP_PROG_EDIT_GIRDER {
            get {
                return ResourceManager.GetString("IMP_PROG_EDIT_GIRDER", resourceCulture);
            }
        }
        
        internal static string IMP_PROG_END {
            get {
                return ResourceManager.GetString("IMP_PROG_END", resourceCulture);
            }
        }
        
        internal static string IMP_PROG_JNT_BASE {
            get {
                return ResourceManager.GetString("IMP_PROG_JNT_BASE", resourceCulture);
            }
        }
        
        internal static string IMP_PROG_JNT_GPL {
            get {
                return ResourceManager.GetString("IMP_PROG_JNT_GPL", resourceCulture);
            }
        }
        
        internal static string IMP_PROG_JNT_SPL {
            get {
                return ResourceManager.GetString("IMP_PROG_JNT_SPL", resourceCulture);
            }
        }
        
        internal static string IMP_PROG_PZ {
            get {
                return ResourceManager.GetString("IMP_PROG_PZ", resourceCulture);
            }
        }
        
        internal static string IMP_PROG_RIB {
            get {
                return ResourceManager.GetString("IMP_PROG_RIB", resourceCulture);
            }
        }
        
        internal static string IMP_PROG_SET_PROJECT {
            get {
                return ResourceManager.GetString("IMP_PROG_SET_PROJECT", resourceCulture);
            }
        }
        
        internal static string IMP_PROG_STB_READ {
            get {
                return ResourceManager.GetString("IMP_PROG_STB_READ", resourceCulture);
            }
        }
        
        internal static string IMP_PZ_ERR1 {
            get {
                return ResourceManager.GetString("IMP_PZ_ERR1", resourceCulture);
            }
        }
        
        internal static string IMP_PZ_ERR10 {
            get {
                return ResourceManager.GetString("IMP_PZ_ERR10", resourceCulture);
            }
        }
        
        internal static string IMP_PZ_ERR11 {
            get {
                return ResourceManager.GetString("IMP_PZ_ERR11", resourceCulture);
            }
        }
        
        internal static string IMP_PZ_ERR12 {
            get {
                return ResourceManager.GetString("IMP_PZ_ERR12", resourceCulture);
            }
        }
        
        internal static string IMP_PZ_ERR13 {
            get {
                return ResourceManager.GetString("IMP_PZ_ERR13", resourceCulture);
            }
        }
        
        internal static string IMP_PZ_ERR14 {
            get {
                return ResourceManager.GetString("IMP_PZ_ERR14", resourceCulture);
            }
        }
        
        internal static string IMP_PZ_ERR2 {
            get {
                return ResourceManager.GetString("IMP_PZ_ERR2", resourceCulture);
            }
        }
        
        internal static string IMP_PZ_ERR3 {
            get {
                return ResourceManager.GetString("IMP_PZ_ERR3", resourceCulture);
            }
        }
        
        internal static string IMP_PZ_ERR4 {
            get {
                return ResourceManager.GetString("IMP_PZ_ERR4", resourceCulture);
            }
        }
        
        internal static string IMP_PZ_ERR5 {
            get {
                return ResourceManager.GetString("IMP_PZ_ERR5", resourceCulture);
            }
        }
        
        internal static string IMP_PZ_ERR6 {
            get {
                return ResourceManager.GetString("IMP_PZ_ERR6", resourceCulture);
            }
        }
        
        internal static string IMP_PZ_ERR7 {
            get {
                return ResourceManager.GetString("IMP_PZ_ERR7", resourceCulture);
            }
        }
        
        internal static string IMP_PZ_ERR8 {
            get {
                return ResourceManager.GetString("IMP_PZ_ERR8", resourceCulture);
            }
        }
        
        internal static string IMP_PZ_ERR9 {
            get {
                return ResourceManager.GetString("IMP_PZ_ERR9", resourceCulture);
            }
        }
        
        internal static string IMP_RIB_ERR1 {
            get {
                return ResourceManager.GetString("IMP_RIB_ERR1", resourceCulture);
            }
        }
        
        internal static string IMP_SPAN_ERR1 {
            get {
                return ResourceManager.GetString("IMP_SPAN_ERR1", resourceCulture);
            }
        }
        
        internal static string IMP_SPL_ERR1 {
            get {
                return ResourceManager.GetString("IMP_SPL_ERR1", resourceCulture);
            }
        }
        
        internal static string IMP_SPL_ERR2 {
            get {
                return ResourceManager.GetString("IMP_SPL_ERR2", resourceCulture);
            }
        }
        
        internal static string IMP_STB_READ_ERR1 {
            get {
                return ResourceManager.GetString("IMP_STB_READ_ERR1", resourceCulture);
            }
        }
        
        internal static string IMP_STB_READ_ERR2 {
            get {
                return ResourceManager.GetString("IMP_STB_READ_ERR2", resourceCulture);
            }
        }
        
        internal static string INI_SFX_MANAGER {
            get {
                return ResourceManager.GetString("INI_SFX_MANAGER", resourceCulture);
            }
        }
        
        internal static string INI_SFX_SEC_PLAN {
            get {
                return ResourceManager.GetString("INI_SFX_SEC_PLAN", resourceCulture);
            }
        }
        
        internal static string INI_SFX_SEC_SETTING {
            get {
                return ResourceManager.GetString("INI_SFX_SEC_SETTING", resourceCulture);
            }
        }
        
        internal static string INP_ASSEMBLY_ERR1 {
            get {
                return ResourceManager.GetString("INP_ASSEMBLY_ERR1", resourceCulture);
            }
        }
        
        internal static string INP_BUZAIUSE_MIDDLE1 {
            get {
                return ResourceManager.GetString("INP_BUZAIUSE_MIDDLE1", resourceCulture);
            }
        }
        
        internal static string INP_BUZAIUSE_MIDDLE2 {
            get {
                return ResourceManager.GetString("INP_BUZAIUSE_MIDDLE2", resourceCulture);
            }
        }
        
        internal static string INP_BUZAIUSE_POST1 {
            get {
                return ResourceManager.GetString("INP_BUZAIUSE_POST1", resourceCulture);
            }
        }
        
        internal static string INP_BUZAIUSE_POST2 {
            get {
                return ResourceManager.GetString("INP_BUZAIUSE_POST2", resourceCulture);
            }
        }
        
        internal static string LOG_OPEN_YESNO {
            get {
                return ResourceManager.GetString("LOG_OPEN_YESNO", resourceCulture);
            }
        }
        
        internal static string MAPPING_TYPE_BIMSUMMIT {
            get {
                return ResourceManager.GetString("MAPPING_TYPE_BIMSUMMIT", resourceCulture);
            }
        }
        
        internal static string MAPPING_TYPE_RUG {
            get {
                return ResourceManager.GetString("MAPPING_TYPE_RUG", resourceCulture);
            }
        }
        
        internal static string MAPPING_TYPE_RUG2022 {
            get {
                return ResourceManager.GetString("MAPPING_TYPE_RUG2022", resourceCulture);
            }
        }
        
        internal static string SFX_IMPORT_MASINFO {
            get {
                return ResourceManager.GetString("SFX_IMPORT_MASINFO", resourceCulture);
            }
        }
        
        internal static string SHIGUCHI_ARRANGE_END_MSG {
            get {
                return ResourceManager.GetString("SHIGUCHI_ARRANGE_END_MSG", resourceCulture);
            }
        }
        
        internal static string TOOL_ANALYSIS_CREATE {
            get {
                return ResourceManager.GetString("TOOL_ANALYSIS_CREATE", resourceCulture);
            }
        }
        
        internal static string TOOL_ANALYSIS_RESET {
            get {
                return ResourceManager.GetString("TOOL_ANALYSIS_RESET", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap アセンブリ {
            get {
                object obj = ResourceManager.GetObject("アセンブリ", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap タグ_オフセット {
            get {
                object obj = ResourceManager.GetObject("タグ_オフセット", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap タグ_テキスト位置 {
            get {
                object obj = ResourceManager.GetObject("タグ_テキスト位置", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap タグ_基準位置 {
            get {
                object obj = ResourceManager.GetObject("タグ_基準位置", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap タグ_引出線 {
            get {
                object obj = ResourceManager.GetObject("タグ_引出線", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ブレース {
            get {
                object obj = ResourceManager.GetObject("ブレース", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap レベル丸め許容値 {
            get {
                object obj = ResourceManager.GetObject("レベル丸め許容値", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap レベル決定方法 {
            get {
                object obj = ResourceManager.GetObject("レベル決定方法", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap 中間層自動認識 {
            get {
                object obj = ResourceManager.GetObject("中間層自動認識", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap 中間梁の認識 {
            get {
                object obj = ResourceManager.GetObject("中間梁の認識", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap 図面リンク {
            get {
                object obj = ResourceManager.GetObject("図面リンク", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap 本柱自動レベル {
            get {
                object obj = ResourceManager.GetObject("本柱自動レベル", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap 本柱自動レベル1 {
            get {
                object obj = ResourceManager.GetObject("本柱自動レベル1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap 本柱自動レベル2 {
            get {
                object obj = ResourceManager.GetObject("本柱自動レベル2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap 本柱自動通芯 {
            get {
                object obj = ResourceManager.GetObject("本柱自動通芯", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap 梁の_レベル丸め許容値_使用1 {
            get {
                object obj = ResourceManager.GetObject("梁の_レベル丸め許容値_使用1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap 梁の_レベル丸め許容値_使用2 {
            get {
                object obj = ResourceManager.GetObject("梁の_レベル丸め許容値_使用2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap 梁の_レベル丸め許容値_使用3 {
            get {
                object obj = ResourceManager.GetObject("梁の_レベル丸め許容値_使用3", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap 解析オフ連携対象外 {
            get {
                object obj = ResourceManager.GetObject("解析オフ連携対象外", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap 解析用自動検出 {
            get {
                object obj = ResourceManager.GetObject("解析用自動検出", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap 通芯丸め許容値 {
            get {
                object obj = ResourceManager.GetObject("通芯丸め許容値", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap 連携対象外 {
            get {
                object obj = ResourceManager.GetObject("連携対象外", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap 鉛直ブレース自動通芯 {
            get {
                object obj = ResourceManager.GetObject("鉛直ブレース自動通芯", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap 鉛直ブレース補正 {
            get {
                object obj = ResourceManager.GetObject("鉛直ブレース補正", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
