/*
 * Builds the add-in's Revit ribbon. RibbonMenuNew fills one panel with push buttons, pulldowns and
 * stacked groups, and AddCmdTestMenu adds a separate test pulldown. Both create every button
 * through NewCmdButton, which binds the button to the class "CreateSteelDetail." plus the given
 * name in the assembly at m_staAssemblyPath, attaches optional help and, by default, an
 * availability class. WithImage sets the icons on any kind of button data. RibbonMenuNew also
 * stores the instance, reads command-line options and loads the settings XML before it sets the
 * labels that depend on those settings, and it checks for updates at the end.
 */
using System.Collections.Generic;
using System.Drawing;
using Autodesk.Revit.UI;
using RvCommon;
using Help = CreateSteelDetail.SteelCommonConst.CommandHelpURL;
using Res = CreateSteelDetail.Properties.Resources;

namespace CreateSteelDetail
{
    public partial class App
    {
        /// <summary>
        /// リボンパネルにコマンドボタンを作成する
        /// 起動オプションの取得、アップデート通知も行う
        /// </summary>
        /// <param name="panel">ボタンを作成するリボンパネル</param>
        /// <param name="application">Revitのメインクラスのインスタンス</param>
        private void RibbonMenuNew(RibbonPanel panel, UIControlledApplication application)
        {
            // The instance is stored in thisApp before any button is created or any setting is
            // loaded.
            thisApp = this;
            GetCommandlineOption();

            // マスター／RCS接合部／定義ファイル：現在の設定をテキストに表示する
            CmdButtonEditMapFile = panel.AddItem(NewCmdButton("EditMappingFile", RvCommonFuncs.RbnBtnEditMapping, Help.EDIT_MAPPING_FILE, Res.forRevit_Edit_MappingFile_32)) as PushButton;
            // Each AddItem result is cast with "as", so if the item is not a PushButton the field
            // is left null instead of throwing here.
            CmdButtonSelSkeletonMaster = panel.AddItem(NewCmdButton("SelectSkeletonMaster", RvCommonFuncs.RbnBtnSkeMasterText, Help.CREATE_MASTER, Res.forRevit_SelectMaster_32)) as PushButton;
            CmdButtonRCSJointStruct = panel.AddItem(NewCmdButton("SetRCSJointStructure", RvCommonFuncs.RbnBtnRcsText, Help.RCS_JOINT_STRUCTURE, Res.forRevit_RCS_Setting_32)) as PushButton;
            // The settings XML is loaded before the label calls below, so the mapping label is
            // built from the loaded UseFamilyType rather than from whatever the singleton held
            // earlier.
            SteelSystemCommon xmlFile = SteelSystemCommon.Instance;
            xmlFile.LoadXml(RvCommonFuncs.GetPath(m_staAssemblyPath));
            // UseFamilyType is passed as its integer value.
            SetCmdButtonEditMappingLabel((int)xmlFile.UseFamilyType);
            // The master and RCS labels start from an empty name and false; later code can call
            // the same setters to change the text.
            SetCmdButtonSelSkeletonMasterLabel("");
            SetCmdButtonRCSJointStructureLabel(false);
            panel.AddSeparator();

            // 鉄骨詳細：自動実行のコマンドID(…%パネル名%パネル名%SteelDetail)に合わせてパネル名を付ける
            PulldownButton pdDetail = panel.AddItem(WithImage(new PulldownButtonData(panel.Name, "鉄骨詳細"), Res.forRevit_Create_32, Res.forRevit_Create_16)) as PulldownButton;
            // The first argument of every NewCmdButton call becomes both the button's internal
            // name and the command class name. Here "SteelDetail" resolves to
            // CreateSteelDetail.SteelDetail, so renaming a command class means changing this
            // string as well.
            pdDetail.AddPushButton(NewCmdButton("SteelDetail", "全部材自動生成", Help.CREATE_ALLBUZAI, Res.forRevit_Create_32, Res.forRevit_Create_16));
            pdDetail.AddPushButton(NewCmdButton("SteelCreateJudgeResultColor", RvCommonFuncs.MenuCmdCsvCompareChangeColor, Help.CREATE_JUDEGECOL, Res.forRevit_Create_JudgeResultColor_32));
            pdDetail.AddPushButton(NewCmdButton("SteelCreatePriBase", RvCommonFuncs.MenuCmdSteelCreatePriBase, Help.CREATE_PRIBASE, Res.forRevit_Create_PriBase_32));

            // 個別配置
            PulldownButton pdArrange = panel.AddItem(WithImage(new PulldownButtonData("IndividualArrange", "個別配置"), Res.forRevit_Individual_Arrange_32, null)) as PulldownButton;
            pdArrange.AddPushButton(NewCmdButton("InputBaseArrangement", "ベース(在来)", Help.INDARRANGE_BASE, Res.forRevit_Ind_Arrange_Base_32));
            pdArrange.AddPushButton(NewCmdButton("InputShiguchiArrangement", "仕口(タイコ)", Help.INDARRANGE_SHIGUCHI, Res.forRevit_Ind_Arrange_Shiguchi_32));

            // 詳細部材表示／タグ／ツール
            PulldownButton pdTool = panel.AddStackedItems(
                NewCmdButton("HideDetailShape", RvCommonFuncs.MenuCmdHideDetailShape, Help.CREATE_HIDEDETAIL, null, Res.forRevit_Steel_Disp_16),
                NewCmdButton("AutoDetailTag", RvCommonFuncs.MenuCmdAutoDetailTag, Help.CREATE_DETAILTAG, null, Res.forRevit_Steel_Tag_16),
                WithImage(new PulldownButtonData("Tool", "ツール"), Res.forRevit_Tool_32, Res.forRevit_Tool_16))[2] as PulldownButton;
            // pdTool is item 2 of the stacked group, the pulldown passed third. The index follows
            // argument order, so reordering the arguments without changing the index makes the
            // cast return null and these calls throw. This first entry has no icons, and WithImage
            // leaves both images unset.
            pdTool.AddPushButton(NewCmdButton("FamilyMappingCheck", "ファミリチェック", Help.EDIT_MAPPING_CHK));
            pdTool.AddPushButton(NewCmdButton("SteelInputPriorityGrid", RvCommonFuncs.MenuCmdSteelInputPriorityGrid, Help.EDIT_PRIGRID, Res.forRevit_Grid_Priority_32, Res.forRevit_Grid_Priority_16));
            pdTool.AddPushButton(NewCmdButton("OutputSetting", "入力画面設定値出力", Help.CREATE_OUTPUT, Res.forRevit_Dlg_Output_32, Res.forRevit_Dlg_Output_16));
            pdTool.AddPushButton(NewCmdButton("ResetElementColor", RvCommonFuncs.MenuCmdResetElementColor, Help.CREATE_RESET_ELEMCOL, Res.forRevit_Delete_ResetElementColor_32));
            pdTool.AddPushButton(NewCmdButton("DeleteUnusedDirectShapeType", RvCommonFuncs.MenuCmdDeleteUnusedDirectShapeType, Help.CREATE_DEL_UNUSEDTYPE, Res.forRevit_Delete_UnusedType_32));
            panel.AddSeparator();

            // 属性設定
            PulldownButton pdAttr = panel.AddStackedItems(
                WithImage(new PulldownButtonData("Attribute", "属性設定"), Res.forRevit_Edit_32, Res.forRevit_Edit_16),
                NewCmdButton("SteelInputFamilyColorSetting", RvCommonFuncs.MenuCmdSteelInputFamilyColorSetting, Help.EDIT_INFOCHK, null, Res.forRevit_Edit_Check_16),
                NewCmdButton("SteelInputInitBuzaiUseParameter", RvCommonFuncs.MenuCmdSteelInputInitBuzaiUseParameter, Help.EDIT_INFODEL, null, Res.forRevit_Edit_Delete_16))[0] as PulldownButton;
            // pdAttr is item 0 of its stacked group, because the pulldown was passed first. The
            // two small buttons beside it stay outside the pulldown.
            pdAttr.AddPushButton(NewCmdButton("SteelInputPostColumnSetting", RvCommonFuncs.MenuCmdSteelInputPostColumnSetting, Help.EDIT_COLMSET, Res.forRevit_EdtAttr_Colm_32));
            pdAttr.AddPushButton(NewCmdButton("SteelInputMiddleBeamSetting", RvCommonFuncs.MenuCmdSteelInputMiddleBeamSetting, Help.EDIT_BEAMSET, Res.forRevit_EdtAttr_Girder_32));
            pdAttr.AddPushButton(NewCmdButton("SteelInputMiddleBeamAutoSetting", RvCommonFuncs.MenuCmdSteelInputMiddleBeamAutoSetting, Help.EDIT_BEAMMIDDLE, Res.forRevit_EdtAttr_Taifu_32));
            pdAttr.AddPushButton(NewCmdButton("SteelInputBeamStudSetting", RvCommonFuncs.MenuCmdSteelInputBeamStudSetting, Help.EDIT_BEAMSTUD));
            pdAttr.AddPushButton(NewCmdButton("SteelInputExclusionSetting", RvCommonFuncs.MenuCmdSteelInputExclusionSetting, Help.EDIT_EXCLUSION, Res.forRevit_EdtAttr_Exclusion_32));
            panel.AddSeparator();

            // 解析／調整
            IList<RibbonItem> stackAnalysis = panel.AddStackedItems(
                WithImage(new PulldownButtonData("Analysis", "解析"), null, Res.forRevt_Analysis_Tool_16),
                WithImage(new PulldownButtonData("Adjust", "調整"), null, Res.forRevit_Adjust_16));
            // Index 0 is the Analysis pulldown and index 1 is the Adjust pulldown, in the order
            // they were passed to AddStackedItems.
            PulldownButton pdAnalysis = stackAnalysis[0] as PulldownButton;
            pdAnalysis.AddPushButton(NewCmdButton("FloorAnalysisOn", RvCommonFuncs.MenuCmdFloorAnalysisOn, Help.TOOL_FLOORON, Res.forRevit_Analysis_Floor_ON_32));
            pdAnalysis.AddPushButton(NewCmdButton("FloorAnalysisOff", RvCommonFuncs.MenuCmdFloorAnalysisOff, Help.TOOL_FLOOROFF, Res.forRevit_Analysis_Floor_OFF_32));
            // The separator puts the two floor on/off commands apart from the analysis-line
            // commands that follow.
            pdAnalysis.AddSeparator();
            pdAnalysis.AddPushButton(NewCmdButton("CreateAnalysisLine", RvCommonFuncs.MenuCmdCreateAnalysisLine, Help.TOOL_CREATETANALYSISLINE, Res.forRevt_Analysis_Create_32, Res.forRevt_Analysis_Create_16));
            pdAnalysis.AddPushButton(NewCmdButton("AutoAnalysisLineConnection", RvCommonFuncs.MenuCmdAutoAnalysisConnect, Help.TOOL_AUTOADJUSTANALYSISLINE, Res.forRevt_Analysis_AutoJoint_32, Res.forRevt_Analysis_AutoJoint_16));
            pdAnalysis.AddPushButton(NewCmdButton("AreaAnalysisLineConnection", RvCommonFuncs.MenuCmdAreaAnalysisConnect, Help.TOOL_AREAADJUSTANALYSISLINE, Res.forRevt_Analysis_AreaJoint_32));
            pdAnalysis.AddPushButton(NewCmdButton("SteelAnalysisOrig", RvCommonFuncs.MenuCmdSteelAnalysisAllOrig, Help.TOOL_AUTOLINE, Res.forRevt_Analysis_AllClear_32));
            pdAnalysis.AddPushButton(NewCmdButton("SelectAnalysisLineConnection", RvCommonFuncs.MenuCmdAdjustAnalysisLine_AnalyManual, Help.TOOL_ADJUSTLINE, Res.forRevt_Analysis_SelectJoint_32));
            pdAnalysis.AddPushButton(NewCmdButton("CheckAnalysisLine", RvCommonFuncs.MenuCmdCheckAnalysisLine, Help.TOOL_CHKLINE, Res.forRevt_Analysis_AllCheck_32));
            pdAnalysis.AddPushButton(NewCmdButton("SetAnalysisReleaseType", RvCommonFuncs.MenuCmdSetAnalysisReleaseType, Help.TOOL_SETRELEASETYPE, Res.forRevt_Analysis_EdgeRelease_32));
            pdAnalysis.AddPushButton(NewCmdButton("SetAnalysisOption", RvCommonFuncs.MenuCmdSetAnalysisOption, Help.TOOL_SETANALYSISOPTION, Res.forRevt_Analysis_Option_32));
            // The Adjust pulldown is taken from index 1 of the same stacked result.
            PulldownButton pdAdjust = stackAnalysis[1] as PulldownButton;
            pdAdjust.AddPushButton(NewCmdButton("ZOffsetConvertLevelOffset", RvCommonFuncs.MenuCmdZOffsetConvertLevelOffset, Help.TOOL_ZOFFSET_LEVEL, Res.forRevit_Adjust_ZtoLevel_32));
            pdAdjust.AddPushButton(NewCmdButton("YOffsetConvertElementMove", RvCommonFuncs.MenuCmdYOffsetConvertMove, Help.TOOL_YOFFSET_MOVE, Res.forRevit_Adjust_YtoMove_32));
            pdAdjust.AddPushButton(NewCmdButton("ChangeElementReferenceLevel", RvCommonFuncs.MenuCmdChangeElementReferenceLevel, Help.TOOL_AUTOLEVELCORRECT, Res.forRevit_Adjust_RefLevel_32));
            pdAdjust.AddPushButton(NewCmdButton("ColumnDiarhragmFlagOff", RvCommonFuncs.MenuCmdColumnDiarhragmFlagOff, Help.TOOL_COLMDIAOFF, Res.forRevit_Adjust_DiaDispOff_32));
            pdAdjust.AddPushButton(NewCmdButton("FamilyReplacement", RvCommonFuncs.MenuCmdFamilyReplace, Help.TOOL_FAMILYREPLACE, Res.forRevit_Adjust_FamilyReplace_32));
            panel.AddSeparator();

            // ライセンス等：ドキュメントがなくても実行できる
            panel.AddStackedItems(
                NewCmdButton("LicenseManager", "ライセンス管理", Help.CREATE_LICENSE, null, Res.forRevt_License_Manager_16, false),
                NewCmdButton("DispVerInfo", "バージョン履歴確認", Help.CREATE_VERSION, null, Res.forRevt_Version_History_16, false),
                NewCmdButton("PathInfo", "モジュールパス確認", Help.CREATE_PATHINFO, null, Res.forRevit_ModulePath_16, false));

            // アップデートの確認
            DispUpdateInfo();
        }

        /// <summary>
        /// テストメニューを作成する(トレースモードのみ)
        /// リボンに配置のないコマンド、テスト／サンプル／ベンチマークのコマンドを登録する
        /// </summary>
        /// <param name="panel">メニューを作成するリボンパネル</param>
        private void AddCmdTestMenu(RibbonPanel panel)
        {
            // The test pulldown is created without an icon.
            PulldownButton pdTest = panel.AddItem(new PulldownButtonData("TestMenu", "テスト")) as PulldownButton;
            // Each non-null entry is used both as the command class name and as the button text. A
            // null entry becomes a separator. Array order is the menu order.
            string[] aryCmd = { "SteelExport", "SteelImportSkeleton", "MappingFileSetting", "ImportDefineFamilyLoad", "BraceAdjustSet", "BraceAllowJoint", "BraceDisallowJoint", "SteelAnalysisCheck", "LinkDwgToDraftingView", null,
                                "ImportEditTest", "SteelAnalysisNone", "SteelAnalysisRegen", "SteelAnalysisNoRegen", "Test03", "MemoryTest", "TransactionTest", "IniTest",
                                "SetBuzaiUseParameter", "SetBraceRotateParameter", "SteelJointCheck", "GetSelectElmVolume", "GetSectionShape", "CreateDirectShapeLibrary", "CreateDirectShapeType", null,
                                "GetAnalyticalModelManual", "GetAnalyticalModelManual2", "SelectAnalysisLineConnectionTest", "SelectAnalysisLineConnectionTest1210", "GetSolidMinMax",
                                "SketchPlaneTest", "SketchPlaneSearch", "UnitTypeTest", "CreateDirectShape", "DirectShapeParameter", "DirectShapeParameter2", "AdvanceSteelEndCut" };
            // This command is added ahead of the array because it has its own display text rather
            // than its class name.
            pdTest.AddPushButton(NewCmdButton("SetGirderLevelOffset", RvCommonFuncs.MenuCmdSetGirderLevelOffset_SetOffset));
            foreach (string sCmd in aryCmd)
            {
                // A null entry marks a break in the menu rather than a command.
                if (sCmd == null)
                {
                    pdTest.AddSeparator();
                }
                else
                {
                    // Test buttons get no help and no icons, but keep the default bNeedDoc true,
                    // so they receive the availability class.
                    pdTest.AddPushButton(NewCmdButton(sCmd, sCmd));
                }
            }
            // FamilyUpgrade comes last and passes bNeedDoc false, so it gets no availability
            // class, unlike the other test commands.
            pdTest.AddPushButton(NewCmdButton("FamilyUpgrade", "FamilyUpgrade", null, null, null, false));
        }

        /// <summary>
        /// コマンドボタンの作成データを返す
        /// </summary>
        /// <param name="sClassName">コマンドのクラス名(ボタンの内部名)</param>
        /// <param name="sText">ボタンのテキスト</param>
        /// <param name="sHelp">ヘルプファイル内のページ(SteelCommonConst.CommandHelpURL)、なしはnull</param>
        /// <param name="icon32">32pxアイコン、なしはnull</param>
        /// <param name="icon16">16pxアイコン、なしはnull</param>
        /// <param name="bNeedDoc">開いているドキュメントが必要なコマンドの場合true</param>
        /// <returns>ボタンの作成データ</returns>
        private static PushButtonData NewCmdButton(string sClassName, string sText, string sHelp = null, Icon icon32 = null, Icon icon16 = null, bool bNeedDoc = true)
        {
            // The assembly path and the class name tell Revit which class to run when the button
            // is clicked. For example, sClassName "PathInfo" yields the class
            // CreateSteelDetail.PathInfo with internal name "PathInfo".
            PushButtonData data = WithImage(new PushButtonData(sClassName, sText, m_staAssemblyPath, "CreateSteelDetail." + sClassName), icon32, icon16);
            if (sHelp != null)
            {
                // The "mk:@MSITStore:" scheme opens a page inside a compiled HTML Help file. The
                // URL is built as the path from GetPath, then HelpFileName, then "::/" and the
                // page name from sHelp. When sHelp is null, no contextual help is set.
                data.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, "mk:@MSITStore:" + RvCommonFuncs.GetPath(m_staAssemblyPath) + HelpFileName + "::/" + sHelp));
            }
            if (bNeedDoc == true)
            {
                // The availability class decides when Revit enables the button. The string must
                // match that class's full name. Buttons created with bNeedDoc false get no
                // availability class.
                data.AvailabilityClassName = "CreateSteelDetail.SteelCommandAvailability";
            }
            return data;
        }

        /// <summary>
        /// ボタンの作成データにアイコンを設定する(32pxは大アイコン、16pxは小アイコン)
        /// </summary>
        /// <param name="data">ボタンの作成データ</param>
        /// <param name="icon32">32pxアイコン、なしはnull</param>
        /// <param name="icon16">16pxアイコン、なしはnull</param>
        /// <returns>アイコンを設定したボタンの作成データ</returns>
        private static T WithImage<T>(T data, Icon icon32, Icon icon16) where T : ButtonData
        {
            // A null icon is skipped, so the matching image keeps its default. The 32px icon
            // becomes LargeImage and the 16px icon becomes Image, each converted with
            // Icon.ToBitmap.
            if (icon32 != null)
            {
                data.LargeImage = icon32.ToBitmap();
            }
            if (icon16 != null)
            {
                data.Image = icon16.ToBitmap();
            }
            // The same object is returned, so the call can be nested inside AddItem or
            // AddStackedItems. The generic T keeps the concrete type, PushButtonData or
            // PulldownButtonData, that those calls expect.
            return data;
        }
    }
}
