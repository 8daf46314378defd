/*
 * Creates text notes, with or without a leader, in a view of the held Document, converting
 * millimetre positions to feet before handing them to Revit. The plain Create sets type, rotation
 * and alignment; the leader overload calls it first, then adds and positions a leader on the
 * returned note. Both need an open transaction and turn any exception into a null result.
 */
using System;
using Autodesk.Revit.DB;
using RvGeom;

namespace RvCommon
{
    public class RvTextNote
    {
        private Document m_document;

        // =========================
        public RvTextNote(Document doc)
        {
            m_document = doc;
        }

        public Document DbDoc
        {
            get { return m_document; }
            set { m_document = value; }
        }

        /// <summary>
        /// 文字作成
        /// </summary>
        /// <param name="targetView">作成ビュー</param>
        /// <param name="textPos">作成位置</param>
        /// <param name="textVec">文字記入方向</param>
        /// <param name="text">作成文字列</param>
        /// <param name="horiTextAlign">作成横方向指定</param>
        /// <param name="vertTextAlign">作成縦方向指定</param>
        /// <param name="bKeepTextReadable">ビューに対して読みやすくとるか</param>
        /// <returns>作成した文字 (失敗時はnull)</returns>
        public TextNote Create(View targetView,
            XYZ textPos, UV textVec, string text,
            HorizontalTextAlignment horiTextAlign = HorizontalTextAlignment.Center,
            TextAlignFlags vertTextAlign = TextAlignFlags.TEF_ALIGN_MIDDLE,
            bool bKeepTextReadable = true)
        {
            TextNote tn = null;

            try
            {
                // Uses the document's default text note type.
                var typeId = DbDoc.GetDefaultElementTypeId(ElementTypeGroup.TextNoteType);

                var option = new TextNoteOptions();
                option.HorizontalAlignment = horiTextAlign;
                option.TypeId = typeId;
                option.KeepRotatedTextReadable = bKeepTextReadable;

                // 文字方向角度
                var dAngle = Math.Atan2(textVec.V, textVec.U);
                // Atan2 takes V before U, so textVec (0,1) gives π/2 and (1,0) gives 0; the length
                // of textVec does not affect the angle.
                option.Rotation = dAngle;

                // Create text
                var dPos = RvGeomFuncs.MmToFeet(textPos);

                // Only the position is converted from millimetres; textVec is used just for its
                // angle.
                tn = TextNote.Create(DbDoc, targetView.Id, dPos, text, option);

                if (tn != null)
                {
                    // The value written is a TextAlignFlags: Left and Right map to their matching
                    // flags, and any other value, Center included, maps to TEF_ALIGN_CENTER.
                    var para = tn.get_Parameter(
                        BuiltInParameter.TEXT_ALIGN_HORZ);

                    if (para != null)
                    {
                        // 水平方向を指定して、縦を指定
                        RvCommonFuncs.SetParameterValue(para,
                            horiTextAlign == HorizontalTextAlignment.Left ? TextAlignFlags.TEF_ALIGN_LEFT :
                            horiTextAlign == HorizontalTextAlignment.Right ? TextAlignFlags.TEF_ALIGN_RIGHT :
                            TextAlignFlags.TEF_ALIGN_CENTER);
                    }

                    // Vertical alignment is not part of TextNoteOptions here, so it is applied
                    // only through the TEXT_ALIGN_VERT parameter.
                    para = tn.get_Parameter(BuiltInParameter.TEXT_ALIGN_VERT);

                    if (para != null)
                    {
                        RvCommonFuncs.SetParameterValue(para, vertTextAlign);
                    }

                    // Regenerates after the parameter changes so the note reflects them; the
                    // leader overload reads BaseDirection and the leader anchor right after this
                    // returns.
                    DbDoc.Regenerate();
                }
            }
            catch (Exception)
            {
                return null;
            }

            return tn;
        }

        /// <summary>
        /// 文字作成 引出し付き
        /// </summary>
        /// <param name="targetView">作成ビュー</param>
        /// <param name="textPos">作成位置</param>
        /// <param name="textVec">文字記入方向</param>
        /// <param name="text">作成文字列</param>
        /// <param name="leaderElbow">引出線始点位置</param>
        /// <param name="leaderEnd">引出線終点位置</param>
        /// <param name="leaderType">引出線のタイプ(直線、円弧)</param>
        /// <param name="horiTextAlign">作成横方向指定</param>
        /// <param name="vertTextAlign">作成縦方向指定</param>
        /// <param name="bKeepTextReadable">ビューに対して読みやすくとるか</param>
        /// <returns>作成した文字 (失敗時はnull)</returns>
        public TextNote Create(View targetView,
            XYZ textPos, UV textVec, string text, XYZ leaderElbow, XYZ leaderEnd,
            TextNoteLeaderTypes leaderType,
            HorizontalTextAlignment horiTextAlign = HorizontalTextAlignment.Center,
            TextAlignFlags vertTextAlign = TextAlignFlags.TEF_ALIGN_MIDDLE,
            bool bKeepTextReadable = true)
        {
            TextNote tn = null;

            try
            {
                // 文字作成
                tn = Create(targetView, textPos, textVec, text, horiTextAlign, vertTextAlign, bKeepTextReadable);

                if (tn != null)
                {
                    // 引出線作成
                    var leader = tn.AddLeader(leaderType);

                    // AddLeader may return null, in which case the note is returned without a
                    // leader.
                    if (leader != null)
                    {
                        // 文字から伸びている線の方向
                        var dBaseDir = tn.BaseDirection;
                        var dAnchor = leader.Anchor;

                        var dElbow = RvGeomFuncs.MmToFeet(leaderElbow);
                        var dEnd = RvGeomFuncs.MmToFeet(leaderEnd);
                        // The given elbow is not used as is. It is moved to where the line from
                        // the leader anchor along the text base direction meets the line through
                        // the end point in the elbow-to-end direction, so the first leader segment
                        // runs parallel to the text. The intersection is 2D, so its Z comes from
                        // the converted elbow.
                        var dElbowVec = RvGeomFuncs.GetVector(dEnd, dElbow);

                        // Anchorと引出線始点を結んだ線とElbowから伸びる線分の交点を計算
                        var dVec = RvGeomFuncs.GetLineIntersect2d(dAnchor, dBaseDir, dEnd, dElbowVec, RvGeomFuncs.AlwVec);

                        // 文字から伸びている引出線
                        leader.Elbow = new XYZ(dVec.U, dVec.V, dElbow.Z);

                        // 引出線終点
                        leader.End = dEnd;
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }

            return tn;
        }
    }
}
