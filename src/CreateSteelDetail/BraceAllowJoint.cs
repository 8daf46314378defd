/*
 * Gathers braces through GetExportTargetFamily with selection-only off, braces only, and braces
 * with joint numbers kept in the list. It then passes them to SteelFrameAllowJoint in Allow mode
 * and turns a Failed outcome into an error message.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Collections.Generic;
using System.Linq;

namespace CreateSteelDetail
{
    [Autodesk.Revit.Attributes.Transaction(TransactionMode.Manual)]
    internal class BraceAllowJoint : SteelCommandBase
    {
        public override Autodesk.Revit.UI.Result ExecuteMain(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            bool IsSelect = false;                          //選択のみ対象
            bool IsExcludeJointNo = false;                  //継手No付きのブレースを除外する
            bool IsBrace = true;                            //ブレースのみを対象
            bool IsDebug = false;                           // デバッグ出力
            int outFlag = 0;

            //ブレースを取得する
            //選択されている場合は、選択のみ対象
            List<FamilyInstance> aList = GetExportTargetFamily(IsSelect, IsExcludeJointNo, IsBrace, IsDebug, outFlag);
            // An empty list counts as success, so nothing is changed and no message is shown.
            if(aList.Count() <= 0)
            {
                return Result.Succeeded;
            }

            //ブレースの結合許可を処理する
            SteelFrameAllowJoint AJoint = new SteelFrameAllowJoint(DbDoc);
            // Only the Failed outcome is treated as an error; any other AllowResult value falls
            // through to Succeeded.
            if(AJoint.AllowJoint(aList, SteelFrameAllowJoint.JointMode.Allow) == SteelFrameAllowJoint.AllowResult.Failed)
            {
                RvCommon.RvMessageBox.Info("ブレース結合許可処理でエラーが発生しました。");
                return Result.Failed;
            }

            return Result.Succeeded;
        }
    }
}
