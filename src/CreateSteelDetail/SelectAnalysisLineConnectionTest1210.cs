/*
 * Revit command that moves one end of a picked member's analytical line onto the endless line
 * through a second picked member's analytical line, then switches the member's analytical model
 * parameter off and on. Execute stores the application and document in fields, asks for two picks,
 * and then runs two transactions one after the other. The first picks the member end closer to the
 * target line, sets that end's alignment to Projection where needed, and shifts its offset by
 * target point minus end point. The second runs only if the first commits and writes the
 * analytical model parameter.
 */
using System;
using System.Windows.Media;
using System.Windows.Forms;
using System.Xml.Linq;

using Autodesk.Revit;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB.Structure;
using static Autodesk.Revit.DB.BuiltInParameter;

namespace CreateSteelDetail
{
    /// <summary>
    /// Manual mode means Revit opens no transaction for the command, so each model change below
    /// runs in its own named transaction.
    /// </summary>
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    public class SelectAnalysisLineConnectionTest1210 : Autodesk.Revit.UI.IExternalCommand
    {
        /// <summary>
        /// These fields are filled at the start of each Execute call from commandData and are used
        /// only inside that call.
        /// </summary>
        private Autodesk.Revit.ApplicationServices.Application RvApp;
        private Autodesk.Revit.DB.Document RvDoc;
        private Autodesk.Revit.UI.UIDocument RvUIDoc;

        /// <summary>
        /// リボンのボタン押下時の処理。
        /// </summary>
        public Autodesk.Revit.UI.Result Execute(Autodesk.Revit.UI.ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            Autodesk.Revit.UI.UIApplication RvUIApp = commandData.Application;
            this.RvUIDoc = RvUIApp.ActiveUIDocument;
            this.RvApp = RvUIApp.Application;
            this.RvDoc = this.RvUIDoc.Document;

            // 接合したい部材を選択して下さい。
            Reference Mr;
            // Cancelling the pick throws OperationCanceledException, so the command returns
            // Cancelled before any transaction starts.
            try
            {
                Mr = this.RvUIDoc.Selection.PickObject(Autodesk.Revit.UI.Selection.ObjectType.Element, "解析線分を調整する部材を選択して下さい。");
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                // キャンセルボタンによるエラーの場合は本コマンドをキャンセルする。
                return Autodesk.Revit.UI.Result.Cancelled;
            }
            // 調整先の部材を選ぶ。調整先の部材の延長線上に変更する。
            Reference Tr;
            try
            {
                Tr = this.RvUIDoc.Selection.PickObject(Autodesk.Revit.UI.Selection.ObjectType.Element, "解析線分を接続する調整先部材を選択して下さい。");
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                // キャンセルボタンによるエラーの場合は本コマンドをキャンセルする。
                return Autodesk.Revit.UI.Result.Cancelled;
            }

            // 選択番号から要素を取得する。
            FamilyInstance MemberElement = this.RvDoc.GetElement(Mr) as FamilyInstance;

            // 1. 部材の解析線分
            using (Transaction transAdjust = new Autodesk.Revit.DB.Transaction(this.RvDoc, "AnalyticalAdjust"))
            {
                transAdjust.Start();
                // Every step up to Commit is inside this try, so any exception rolls back and
                // returns Cancelled. For example, if a pick is not a FamilyInstance with a stick
                // analytical model, an as-cast yields null and the next call throws.
                try
                {
                    AnalyticalModelStick AnalyticalMS = MemberElement.GetAnalyticalModel() as AnalyticalModelStick;
                    Curve CurveMS = AnalyticalMS.GetCurve();
                    XYZ PointM1 = CurveMS.GetEndPoint(0);
                    XYZ PointM2 = CurveMS.GetEndPoint(1);

                    Curve TargetModelCurves = ((this.RvDoc.GetElement(Tr) as FamilyInstance)
                        .GetAnalyticalModel() as AnalyticalModelStick)
                        .GetCurve();
                    XYZ PointT1 = TargetModelCurves.GetEndPoint(0);
                    XYZ PointT2 = TargetModelCurves.GetEndPoint(1);

                    // 調整先部材の解析線分の直線を求める。
                    Line PT12 = Line.CreateUnbound( PointT1, PointT2 - PointT1 );

                    // 点を指定した線上に射影して、投影点を求める。
                    IntersectionResult PM1_T;
                    IntersectionResult PM2_T;
                    // Project on an unbound line returns the nearest point on its extension line.
                    // Distance is the gap from the member end to that point.
                    PM1_T = PT12.Project(PointM1);
                    PM2_T = PT12.Project(PointM2);

                    XYZ PT0; // 目標点
                    XYZ PM0; // 移動点
                    AnalyticalElementSelector MSelect;

                    // 部材のどちらの端点を移動するかの判定。
                    double TargetPoint = 1e-10; // 許容誤差
                    // A start end that is closer by more than the tolerance is moved, and
                    // otherwise the end is moved, so equal distances choose End. Example: start
                    // 0.5 from the line and end 3.0 means the start moves to its projection.
                    if (PM1_T.Distance < (PM2_T.Distance - TargetPoint))
                    {
                         
                         PM0 = PointM1; // PM1が移動点になる。 移動点は p1
                        PT0 = PM1_T.XYZPoint; // 目標点は　MP1の射影点 PM1_T
                        MSelect = AnalyticalElementSelector.Start;
                    }
                    else
                    {
                        PM0 = PointM2; // PM2が移動点になる。
                        PT0 = PM2_T.XYZPoint; // 目標点は　MP2の射影点 PM2_T
                        MSelect = AnalyticalElementSelector.End;
                    }

                    // 部材の解析線分のアライメントメソッドを「投影」に変更して、移動点を取り直す。
                    if (
                        (AnalyticalMS.GetAlignmentMethod(MSelect) == AnalyticalAlignmentMethod.AutoDetect)
                        || (AnalyticalMS.GetAlignmentMethod(MSelect) == (AnalyticalAlignmentMethod)2)
                        )
                    {
                        // Only an end whose alignment is AutoDetect or the value 2 is switched to
                        // Projection, and other methods are left as they are.
                        AnalyticalMS.SetAlignmentMethod(MSelect, AnalyticalAlignmentMethod.Projection);

                        // Regenerate runs so that GetCurve below returns the curve under the new
                        // alignment and not the one read before the change.
                        this.RvDoc.Regenerate();

                        // アライメントメソッドを変更した解析線分を取り直す
                        Curve CurveM = AnalyticalMS.GetCurve(); // アライメントメソッド変更後の解析線分を取り直す。

                        // The chosen end is read again because the alignment change may have moved
                        // it, while the target point PT0 stays as first projected.
                        if (MSelect == AnalyticalElementSelector.Start)
                        {
                            PM0 = CurveM.GetEndPoint(0);
                        }
                        else
                        {
                            PM0 = CurveM.GetEndPoint(1);
                        }
                    }

                    // 2. 位置調整の移動距離
                    // 目標位置-部材位置=移動位置
                    XYZ AdjustAmount = new XYZ(
                        (PT0.X - PM0.X),
                        (PT0.Y - PM0.Y),
                        (PT0.Z - PM0.Z)
                        );

                    // 3. 解析線分の位置を変更する。
                    AnalyticalMS.SetOffset(MSelect, AnalyticalMS.GetOffset(MSelect) + AdjustAmount);

                    // The chosen end's offset has been raised by target minus current point.
                    // Example: PT0 (10,0,0) and PM0 (9,0.5,0) give an adjustment of (1,-0.5,0)
                    // added to that end's existing offset.
                    transAdjust.Commit();
                }
                catch
                {
                    // Rollback also undoes the alignment change, so the member is left as it was
                    // before the command.
                    transAdjust.RollBack();
                    return Autodesk.Revit.UI.Result.Cancelled;
                }
            }

            // 4. 部材のon offをon offさせる。
            using (Transaction transOnOff = new Autodesk.Revit.DB.Transaction(this.RvDoc, "OnOff"))
            {
                // This transaction starts only after the adjustment commits, because the catch
                // above returns early.
                transOnOff.Start();
                // If the member has no such parameter, nothing is set, but the empty transaction
                // is still committed.
                Parameter parmOnOff = MemberElement.get_Parameter(STRUCTURAL_ANALYTICAL_MODEL);

                if (parmOnOff != null)
                {
                    // offにする
                    if (parmOnOff.StorageType == StorageType.String)
                    {
                        parmOnOff.Set(parmOnOff.ToString());
                    }
                    else if (parmOnOff.StorageType == StorageType.Integer)
                    {
                        // For an integer parameter, the value is set to 0 and then to 1 inside one
                        // transaction, so only the final value 1 is stored at commit.
                        parmOnOff.Set(0);
                    }

                    // onにする
                    if (parmOnOff.StorageType == StorageType.String)
                    {
                        parmOnOff.Set(parmOnOff.ToString());
                    }
                    else if (parmOnOff.StorageType == StorageType.Integer)
                    {
                        parmOnOff.Set(1);
                    }
                }

                transOnOff.Commit();
            }
            // Succeeded is returned whether or not the parameter was found or written.
            return Autodesk.Revit.UI.Result.Succeeded;
        }
    }
}
