/*
 * Creates a Revit independent tag for one element in a non-3D view from millimetre coordinates,
 * and can shift the tag head so the label sits clear of its leader. Create converts the points to
 * feet, makes the tag and applies an optional tag type. When label adjustment is on, it measures
 * the label's bounding box in view coordinates and derives a shift from that box plus the margin
 * from GetAdjustTextReverseValue. Every create and delete goes to the Document set through DbDoc.
 * Failures come back as a null tag with the reason in sErrMsg.
 */
using System;
using Autodesk.Revit.DB;

namespace RvCommon
{
    //******************************************************************
    /// <summary>
    /// 選択された要素に注釈・タグをつける
    /// </summary>
    //******************************************************************
    public class RvIndependentTag
    {
        /// <summary>
        /// Used with dLabelAdjustValue in GetAdjustTextReverseValue: the margin is
        /// dLabelAdjustValue mm times the view scale divided by this value, so a view at scale 50
        /// gets exactly 15 mm.
        /// </summary>
        public const double         dLabelAdjustScale = 50.0;   // マジックナンバー、調整用スケール
        public const double         dLabelAdjustValue = 15.0;   // マジックナンバー、調整用値

        private Autodesk.Revit.DB.Document m_document = null;
        public Autodesk.Revit.DB.Document DbDoc
        {
            set { m_document = value; }
            get { return m_document; }
        }
        /// <summary>
        /// Optional; when non-null, Create draws the measured label bounding box as green model
        /// lines. Null, the constructor default, skips that drawing.
        /// </summary>
        private Autodesk.Revit.UI.UIApplication m_uiApp = null;
        //******************************************************************
        /// <summary>
        /// タグの調整用デバック表示（緑の線のBoundingLine）を出したいときセットする
        /// </summary>
        //******************************************************************
        public Autodesk.Revit.UI.UIApplication UIApp
        {
            set { m_uiApp = value; }
            get { return m_uiApp; }
        }
        //******************************************************************
        public RvIndependentTag(Autodesk.Revit.DB.Document doc, Autodesk.Revit.UI.UIApplication uiApp = null)
        {
            DbDoc = doc;
            UIApp = uiApp;
        }
        //******************************************************************
        /// <summary>
        /// TagをCreateする関数、ピント調整のためTagの作りなおしや、Documentに標準TagSymbol以外が
        /// 選択されていたときの挙動などを行ってTagを作成する
        /// </summary>
        /// <param name="sErrMsg">エラーメッセージ</param>
        //******************************************************************
        public Autodesk.Revit.DB.IndependentTag Create(ref string sErrMsg, Autodesk.Revit.DB.View targetView, Autodesk.Revit.DB.Element elem, Autodesk.Revit.DB.XYZ tagPoint, Autodesk.Revit.DB.XYZ leaderElbow, Autodesk.Revit.DB.XYZ leaderEnd, Autodesk.Revit.DB.TagMode tagMode, Autodesk.Revit.DB.TagOrientation tagOrient, bool bAddLeader, Autodesk.Revit.DB.ElementId TagSymbolId = null, bool bLabelAdjust = false)
        {
            // Cleared first, so a null result with an empty message can only come from the early
            // return when the leaderless measuring tag fails to create; every other failure path
            // sets a message.
            sErrMsg = "";

            // タグが作れないViewの場合、エラーを返す
            if (targetView.ViewType == Autodesk.Revit.DB.ViewType.ThreeD)
            {
                sErrMsg = "３Ｄビューは対象外です。";
                return null;
            }

            Autodesk.Revit.DB.IndependentTag tag = null;
            try
            {
                // 宣言
                Autodesk.Revit.DB.XYZ newTagPoint = Autodesk.Revit.DB.XYZ.Zero;
                Autodesk.Revit.DB.XYZ newLeaderElbow = Autodesk.Revit.DB.XYZ.Zero;
                Autodesk.Revit.DB.XYZ newLeaderEnd = Autodesk.Revit.DB.XYZ.Zero;

                // mm単位から単位変換
                newTagPoint = RvGeom.RvGeomFuncs.MmToFeet(tagPoint);
                newLeaderElbow = RvGeom.RvGeomFuncs.MmToFeet(leaderElbow);
                newLeaderEnd = RvGeom.RvGeomFuncs.MmToFeet(leaderEnd);

                // One reference to the whole element is shared by the tag, the temporary measuring
                // tag and the later SetLeaderElbow/SetLeaderEnd calls.
                Autodesk.Revit.DB.Reference revRef = new Autodesk.Revit.DB.Reference(elem);

                // IndependentTag の作成
                tag = Autodesk.Revit.DB.IndependentTag.Create(DbDoc, // スクリプト実行対象のModel
                    targetView.Id,          // ユーザーが対象Viewとして指定したView
                    revRef,                 // タグアイテムと紐づくリファレンスオブジェクト
                    bAddLeader,             // リーダーの有無
                    tagMode,                // タグのモード
                    tagOrient,              // ラベルの向き (Horizontal or Vertical)
                    newTagPoint);           // ラベルの基準点

                // A null result is turned into an exception so the catch below reports it through
                // sErrMsg.
                if (tag == null)
                {
                    throw new Exception("Create IndependentTag Failed.");
                }

                // Null keeps the type Revit chose; otherwise the type changes before anything is
                // measured, so the bounding box reflects the requested label.
                if (TagSymbolId != null)
                {
                    // Documentの標準のタグ以外が選択されていたときの設定
                    tag.ChangeTypeId((ElementId)(TagSymbolId)); // TagSymbolIdも変更する
                }

                // Stays zero unless label adjustment applies, so without bLabelAdjust the head
                // sits exactly at the converted tag point.
                Autodesk.Revit.DB.XYZ adjustVector = Autodesk.Revit.DB.XYZ.Zero;
                if (bLabelAdjust)
                {
                    Autodesk.Revit.DB.IndependentTag noLeaderTag = null;
                    Autodesk.Revit.DB.BoundingBoxXYZ bbox = null;

                    // With a leader, the tag's own box would include the leader, so a second,
                    // leaderless tag with the same reference, point, mode, orientation and type is
                    // made only to measure the label and is deleted further down.
                    if (bAddLeader)
                    {
                        noLeaderTag = Autodesk.Revit.DB.IndependentTag.Create(DbDoc, // スクリプト実行対象のModel
                        targetView.Id,          // ユーザーが対象Viewとして指定したView
                        revRef,                 // タグアイテムと紐づくリファレンスオブジェクト
                        false,                  // リーダー無し
                        tagMode,                // タグのモード
                        tagOrient,              // ラベルの向き (Horizontal or Vertical)
                        newTagPoint);           // 位置

                        // Returns null with sErrMsg still empty.
                        if (noLeaderTag == null)
                        {
                            return null;
                        }
                        if (TagSymbolId != null)
                        {
                            // Documentの標準のタグ以外が選択されていたときの設定
                            noLeaderTag.ChangeTypeId((ElementId)(TagSymbolId)); // TagSymbolIdも変更する
                        }

                        bbox = noLeaderTag.get_BoundingBox(targetView);
                    }
                    else
                    {
                        bbox = tag.get_BoundingBox(targetView);
                    }

                    // Built from the view's right, up and view directions; its inverse expresses
                    // model points along those axes, so the same X/Y comparisons work for any view
                    // orientation.
                    Autodesk.Revit.DB.Transform basis = RvGeom.RvGeomFuncs.GetTransformFromVector(Autodesk.Revit.DB.XYZ.Zero, targetView.RightDirection, targetView.UpDirection, targetView.ViewDirection);
                    Autodesk.Revit.DB.XYZ ptLeaderEnd_View = basis.Inverse.OfPoint(newLeaderEnd);
                    Autodesk.Revit.DB.XYZ ptLeaderElbow_View = basis.Inverse.OfPoint(newLeaderElbow);
                    Autodesk.Revit.DB.XYZ ptTagPoint_View = basis.Inverse.OfPoint(newTagPoint);
                    Autodesk.Revit.DB.XYZ ptDir_View = basis.Inverse.OfVector(targetView.RightDirection);
                    Autodesk.Revit.DB.XYZ ptTagHead_View = basis.Inverse.OfPoint(tag.TagHeadPosition);

                    // 調整する値
                    double adjustValue = GetAdjustTextReverseValue(targetView);

                    // Both corners are mapped and absolute differences are taken, because after
                    // the mapping Min need not stay smaller on each axis.
                    Autodesk.Revit.DB.XYZ ptMinPoint_View = basis.Inverse.OfPoint(bbox.Min);
                    Autodesk.Revit.DB.XYZ ptMaxPoint_View = basis.Inverse.OfPoint(bbox.Max);

                    // Example: a label 0.5 ft wide in a 1:100 view gets a 30 mm margin (about
                    // 0.098 ft), so width is about 0.598 ft.
                    double width = Math.Abs(ptMaxPoint_View.X - ptMinPoint_View.X) + adjustValue; // ラベルの横幅
                    double height = Math.Abs(ptMaxPoint_View.Y - ptMinPoint_View.Y) + adjustValue; // ラベルの縦幅

                    if (bAddLeader && noLeaderTag != null)
                    {
                        // Only the measuring tag is removed, and only after its box has been read.
                        DbDoc.Delete(noLeaderTag.Id);
                    }

                    double adjustXY = 0;
                    // Horizontal labels shift along view X by the width; vertical labels shift
                    // along view Y by the height.
                    if (tagOrient == Autodesk.Revit.DB.TagOrientation.Horizontal)
                    {
                        // Applies when CompareDouble returns a negative result for the tag point's
                        // view X against either the leader end's or the elbow's view X.
                        if (RvGeom.RvGeomFuncs.CompareDouble(ptTagPoint_View.X, ptLeaderEnd_View.X) < 0 || RvGeom.RvGeomFuncs.CompareDouble(ptTagPoint_View.X, ptLeaderElbow_View.X) < 0)
                        {
                            adjustXY = width;

                            double len = Math.Abs(ptLeaderElbow_View.X - ptTagPoint_View.X);

                            // Mapped back to model space through basis; with width 0.598 ft the
                            // view-space vector is (-0.598, 0, 0).
                            adjustVector = basis.OfPoint(new Autodesk.Revit.DB.XYZ(-adjustXY, 0.0, 0.0));
                        }
                    }
                    else
                    {
                        // Same test on view Y for vertical labels; when it holds, the head moves
                        // down by the height.
                        if (RvGeom.RvGeomFuncs.CompareDouble(ptTagPoint_View.Y, ptLeaderEnd_View.Y) < 0 || RvGeom.RvGeomFuncs.CompareDouble(ptTagPoint_View.Y, ptLeaderElbow_View.Y) < 0)
                        {
                            adjustXY = height;

                            double len = Math.Abs(ptLeaderElbow_View.Y - ptTagPoint_View.Y);

                            adjustVector = basis.OfPoint(new Autodesk.Revit.DB.XYZ(0.0, -adjustXY, 0.0));
                        }
                    }

                    // The lines use the model-space box returned by get_BoundingBox.
                    if (UIApp != null)
                    {
                        // check　通常はオフ
                        RvCommonFuncs.CreateModelBoundingLine(UIApp, bbox.Min, bbox.Max, new Autodesk.Revit.DB.Color(0, 255, 0)); // デバック用
                    }
                }

                // Leader Settings
                tag.LeaderEndCondition = Autodesk.Revit.DB.LeaderEndCondition.Free;

                // A Free end condition lets the leader end take an explicit point. Elbow and end
                // are set only when there is a leader, and the head position is assigned last as
                // the converted tag point plus any adjustment.
                if (bAddLeader)
                {
                    tag.SetLeaderElbow(revRef, newLeaderElbow);
                    tag.SetLeaderEnd(revRef, newLeaderEnd);
                }

                // Tag の位置
                tag.TagHeadPosition = newTagPoint + adjustVector;
            }
            catch (Exception ex)
            {
                // Any exception ends the call with null and its message.
                sErrMsg = ex.Message;
                return null;
            }

            return tag;
        }
        //******************************************************************
        /// <summary>
        /// 作る時の上下左右のマージン;
        /// 【ｍｍ】で設定する
        /// </summary>
        /// <param name="targetView"></param>
        /// <returns></returns>
        //******************************************************************
        public double GetAdjustTextReverseValue(Autodesk.Revit.DB.View targetView)
        {
            // Margin in feet: MmToFeet(15) × view scale ÷ 50. At scale 100 this is 30 mm, about
            // 0.098 ft. Create adds it to both the label width and the label height.
            return RvGeom.RvGeomFuncs.MmToFeet(dLabelAdjustValue) * targetView.Scale / dLabelAdjustScale;
        }
    }
}
