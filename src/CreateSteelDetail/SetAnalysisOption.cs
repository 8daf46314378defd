/*
 * Revit command that reads the project's stored common data, lets the user edit its RC column and
 * beam lists in a dialog, and writes them back with the RC option flag set.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using RvCommon;

namespace CreateSteelDetail {
	/// <summary>
	/// 鉄骨・RC解析オプション
	/// </summary>
	[Transaction(TransactionMode.Manual)]
	class SetAnalysisOption : SteelCommandBase
	{

		public override Result
		ExecuteMain(ExternalCommandData cmdData, ref string msg, ElementSet elems)
		{

			// Stops with Failed when the project-save check fails, before any data is read.
			if (!SteelCommonFuncs.IsProjectSave(DbDoc, true))return Result.Failed;

			SteelCreateDataStorage.CommonData03 commonData = new();
			SteelCreateDataStorage.Instance.GetCommonData03(ref commonData, DbDoc);

			SetAnalysisOptionDlg dlg = new(DbDoc, commonData.listRcColm, commonData.listRcBeam);
			dlg.ShowDialog();

			// Any dialog result other than OK returns Cancelled and stores nothing.
			if (dlg.ResultStatus != SetAnalysisOptionDlg.ResultStatusValue.Result_OK) return Result.Cancelled;
			Result rc = Result.Succeeded;

			commonData.isRCOption = true;
			commonData.listRcColm = dlg.ListRcColm;
			commonData.listRcBeam = dlg.ListRcBeam;

			//保存
			if (!SteelCreateDataStorage.Instance.SetCommonData03(commonData, DbDoc, null , RvCommonFuncs.MenuCmdSetAnalysisOption ))
			{
				// A failed save still returns, but as Failed.
				RvMessageBox.Error("解析オプションの保存に失敗しました。", null);
				rc = Result.Failed;
			}

			return rc;
		}

	}
}
