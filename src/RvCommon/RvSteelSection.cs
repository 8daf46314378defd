/*
 * Builds Revit CurveLoop profiles for steel and base sections from numeric sizes. Each outline is
 * drawn as an RvPolygon in the XY plane, centred on the origin or on a given offset, then
 * converted with CreateCurveLoop under an optional Transform. CreateSection sends the H/BH,
 * COLM/BBOX and PIPE kinds to private builders that fill one or two loops through ref parameters.
 * CT, BT, the base rectangle with corner cuts, the four-point Pzpl outline and the plain rectangle
 * each have their own public entry point. Every builder adds vertices in a fixed order, closes the
 * polygon and reports status as an integer code; CornerCut describes how base rectangle corners
 * are trimmed.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using RvGeom;

namespace RvCommon
{
    public class RvSteelSection
    {
        /// <summary>
        /// Section kinds handled by CreateSection; H and BH share one builder and COLM and BBOX
        /// share another.
        /// </summary>
        public enum SteelCode
        {
            H = 0,//H(入力円対応)
            BH,//BH(BH未対応)
            COLM,//COLM
            BBOX,//BOX
            PIPE,//PIPE
        }

        /// <summary>
        /// パラメトリック断面生成
        /// </summary>
        /// <param name="outerLoop">外側カーブループ</param>
        /// <param name="innerLoop">内側カーブループ</param>
        /// <param name="code">断面種類</param>
        /// <param name="size">断面パラメータ</param>
        /// <param name="transform">向き(Z増加方向XY平面)</param>
        /// <returns>1:H,BH、2:COLM,BBOX,PIPE、0:その他</returns>
        public static int CreateSection(ref CurveLoop outerLoop, ref CurveLoop innerLoop,
            SteelCode code, List<double> size, Transform transform = null)
        {
            // The value returned here follows the section kind: 1 for kinds that build only
            // outerLoop, 2 for kinds that build both outerLoop and innerLoop, and 0 for any other
            // value, which leaves both loops untouched.
            int nresult;
            switch (code)
            {
                //H
                case SteelCode.H:
                case SteelCode.BH:
                    CreateSectionSteelH(ref outerLoop, code, size, transform);
                    nresult = 1;
                    break;
                //COLM,BOX
                case SteelCode.COLM:
                case SteelCode.BBOX:
                    CreateSectionSteelCOLM(ref outerLoop, ref innerLoop, code, size, transform);
                    nresult = 2;
                    break;
                //PIPE
                case SteelCode.PIPE:
                    CreateSectionSteelPipe(ref outerLoop, ref innerLoop, size, transform);
                    nresult = 2;
                    break;
                // Only reached by casting an integer outside the declared members to SteelCode.
                default:
                    nresult = 0;
                    break;
            }
            return nresult;
        }

        //H,BH
        private static int CreateSectionSteelH(ref CurveLoop outerLoop, SteelCode code,
            List<double> size, Transform transform = null)
        {
            // H needs a fifth entry for the fillet radius, while BH needs only four because its
            // web-flange corners stay sharp; a shorter list returns -1 before outerLoop is
            // touched.
            if ((code == SteelCode.H) && (size.Count < 5))
            {

                return -1;

            }
            if ((code == SteelCode.BH) && (size.Count < 4))
            {
                return -1;

            }

            // a is the extent along Y, B the extent along X, t1 the web thickness along X and t2
            // the flange thickness along Y, all measured symmetrically about the origin.
            double a = size[0];
            double B = size[1];
            double t1 = size[2];
            double t2 = size[3];
            double r = 0;

            if (code == SteelCode.H)
            {
                r = size[4];
            }

            // Twelve vertices are traced from the top-left flange tip rightwards and around; for
            // a=200, B=100, t1=6, t2=8 they run (-50,100), (50,100), (50,92), (3,92), (3,-92),
            // (50,-92), (50,-100), (-50,-100), (-50,-92), (-3,-92), (-3,92), (-50,92).
            RvPolygon pgon = new RvPolygon();
            pgon.AddVertex(new XYZ(-(B / 2.0), a / 2.0, 0.0), RvPolygon.VertexType.POINT);

            pgon.AddVertex(new XYZ((B / 2.0), a / 2.0, 0), RvPolygon.VertexType.POINT);
            pgon.AddVertex(new XYZ((B / 2.0), a / 2.0 - (t2), 0), RvPolygon.VertexType.POINT);

            // For H, only the four web-to-flange corners carry the radius r; BH adds the same
            // points as plain vertices, so the vertex count and order are identical for both
            // kinds.
            if (code == SteelCode.H)
            {
                pgon.AddVertex(new XYZ((t1 / 2.0), a / 2.0 - ((t2)), 0), RvPolygon.VertexType.FILLET, r);
                pgon.AddVertex(new XYZ((t1 / 2.0), -(a / 2) + ((t2)), 0), RvPolygon.VertexType.FILLET, r);
            }
            else
            {
                pgon.AddVertex(new XYZ((t1 / 2.0), a / 2.0 - ((t2)), 0), RvPolygon.VertexType.POINT);
                pgon.AddVertex(new XYZ((t1 / 2.0), -(a / 2) + ((t2)), 0), RvPolygon.VertexType.POINT);
            }
            pgon.AddVertex(new XYZ((B / 2.0), -(a / 2) + (t2), 0), RvPolygon.VertexType.POINT);
            pgon.AddVertex(new XYZ((B / 2.0), -(a / 2.0), 0), RvPolygon.VertexType.POINT);
            pgon.AddVertex(new XYZ((-(B / 2.0)), -(a / 2.0), 0), RvPolygon.VertexType.POINT);
            pgon.AddVertex(new XYZ((-(B / 2.0)), -a / 2.0 + (t2), 0), RvPolygon.VertexType.POINT);

            if (code == SteelCode.H)
            {
                pgon.AddVertex(new XYZ((-(t1) / 2.0), -a / 2.0 + ((t2)), 0), RvPolygon.VertexType.FILLET, r);
                pgon.AddVertex(new XYZ((-(t1) / 2.0), a / 2.0 - ((t2)), 0), RvPolygon.VertexType.FILLET, r);
            }
            else
            {
                pgon.AddVertex(new XYZ((-(t1)) / 2.0, -a / 2.0 + ((t2)), 0), RvPolygon.VertexType.POINT);
                pgon.AddVertex(new XYZ((-(t1)) / 2.0, a / 2.0 - ((t2)), 0), RvPolygon.VertexType.POINT);
            }
            pgon.AddVertex(new XYZ((-(B / 2.0)), a / 2.0 - (t2), 0), RvPolygon.VertexType.POINT);
            // The final vertex (-B/2, a/2 - t2) lies directly below the first, so the closing edge
            // is the left tip of the top flange.
            pgon.Closed();

            outerLoop = pgon.CreateCurveLoop(transform);
            // outerLoop has already been overwritten with the null result when -2 is returned.
            if (outerLoop == null)
            {
                return -2;
            }


            return 0;
        }

        //COLM,BBOX
        private static int CreateSectionSteelCOLM(ref CurveLoop outerLoop, ref CurveLoop innerLoop,
            SteelCode code, List<double> size, Transform transform = null)
        {
            // COLM needs a fourth entry for the corner radius; BBOX uses only a, B and t1 and
            // keeps square corners inside and out.
            if ((code == SteelCode.COLM) && (size.Count < 4))
            {
                return -1;
            }
            if ((code == SteelCode.BBOX) && (size.Count < 3))
            {
                return -1;
            }
            // Both loops are rectangles centred on the origin, B along X and a along Y; the inner
            // one is set in by the wall thickness t1 on all four sides.
            double a = size[0];
            double B = size[1];
            double t1 = size[2];
            double r = 0;
            if (code == SteelCode.COLM)
            {
                r = size[3];
            }
            // Outside contour
            RvPolygon pgon = new RvPolygon();
            if (code == SteelCode.COLM)
            {
                pgon.AddVertex(new XYZ(-(B / 2.0), a / 2.0, 0.0), RvPolygon.VertexType.FILLET, r);
                pgon.AddVertex(new XYZ((B / 2.0), a / 2.0, 0), RvPolygon.VertexType.FILLET, r);
                pgon.AddVertex(new XYZ((B / 2.0), -(a / 2.0), 0), RvPolygon.VertexType.FILLET, r);
                pgon.AddVertex(new XYZ(-(B / 2.0), -(a / 2.0), 0), RvPolygon.VertexType.FILLET, r);
            }
            else
            {

                pgon.AddVertex(new XYZ(-(B / 2.0), a / 2.0, 0.0), RvPolygon.VertexType.POINT);
                pgon.AddVertex(new XYZ((B / 2.0), a / 2.0, 0), RvPolygon.VertexType.POINT);
                pgon.AddVertex(new XYZ((B / 2.0), -(a / 2.0), 0), RvPolygon.VertexType.POINT);
                pgon.AddVertex(new XYZ(-(B / 2.0), -(a / 2.0), 0), RvPolygon.VertexType.POINT);
            }

            pgon.Closed();

            // Returning -2 here happens before innerLoop is assigned, so innerLoop keeps whatever
            // the caller passed in.
            outerLoop = pgon.CreateCurveLoop(transform);
            if (outerLoop == null)
            {
                return -2;
            }

            // Inner loop
            RvPolygon pgon2 = new RvPolygon();
            if (code == SteelCode.COLM)
            {
                // When t1 is below r, the inner radius becomes r - t1, which places each inner arc
                // on the same centre as the outer one. For example, with r=20 and t1=6, the outer
                // arc centre lies 20 in from the outer edges, and the inner arc of radius 14 lies
                // 6 + 14 = 20 in as well. Otherwise, r is used unchanged for the inner corners.
                if (RvGeomFuncs.CompareDouble(t1, r) < 0)
                {
                    r -= t1;
                }
                pgon2.AddVertex(new XYZ(-(B / 2.0) + (t1), a / 2.0 - (t1), 0), RvPolygon.VertexType.FILLET, r);
                pgon2.AddVertex(new XYZ((B / 2.0) - (t1), a / 2.0 - (t1), 0), RvPolygon.VertexType.FILLET, r);
                pgon2.AddVertex(new XYZ((B / 2.0) - (t1), -(a / 2.0) + (t1), 0), RvPolygon.VertexType.FILLET, r);
                pgon2.AddVertex(new XYZ(-(B / 2.0) + (t1), -(a / 2.0) + (t1), 0), RvPolygon.VertexType.FILLET, r);
            }
            else
            {

                pgon2.AddVertex(new XYZ(-(B / 2.0) + (t1), a / 2.0 - (t1), 0), RvPolygon.VertexType.POINT);
                pgon2.AddVertex(new XYZ((B / 2.0) - (t1), a / 2.0 - (t1), 0), RvPolygon.VertexType.POINT);
                pgon2.AddVertex(new XYZ((B / 2.0) - (t1), -(a / 2.0) + (t1), 0), RvPolygon.VertexType.POINT);
                pgon2.AddVertex(new XYZ(-(B / 2.0) + (t1), -(a / 2.0) + (t1), 0), RvPolygon.VertexType.POINT);
            }
            pgon2.Closed();

            innerLoop = pgon2.CreateCurveLoop(transform);
            if (innerLoop == null)
            {

                // -3 marks a failed inner loop; outerLoop is already set at this point.
                return -3;
            }


            return 0;
        }
        //PIPE
        private static int CreateSectionSteelPipe(ref CurveLoop outerLoop, ref CurveLoop innerLoop,
            List<double> size, Transform transform = null)
        {
            // Exactly two entries are required: size[0] is the outside diameter and size[1] the
            // wall thickness; any other count returns -1.
            if (size.Count != 2)
            {

                return -1;

            }

            // Outside contour
            XYZ dCenter = new XYZ(0.0, 0.0, 0.0);

            //outside
            RvPolygon pgon = new RvPolygon();
            pgon.SetCircle(dCenter, size[0] / 2.0);

            outerLoop = pgon.CreateCurveLoop(transform);
            if (outerLoop == null)
            {
                return -2;
            }

            //inside
            RvPolygon pgon2 = new RvPolygon();
            // The inner radius is the outer radius less the wall: size = [100, 5] gives concentric
            // circles of radius 50 and 45 about the origin.
            pgon2.SetCircle(dCenter, (size[0] / 2.0) - size[1]);

            innerLoop = pgon2.CreateCurveLoop(transform);
            if (innerLoop == null)
            {
                return -3;
            }

            return 0;
        }

        /// <summary>
        /// パラメトリック断面(C)生成
        /// </summary>
        /// <param name="Loop">カーブループ</param>
        /// <param name="size">断面パラメータ</param>
        /// <param name="transform">向き(Z増加方向XY平面)</param>
        /// <returns>0:正常、-1:フォーマットエラー、-2:カーブ作成エラー</returns>
        public static int CreateSectionSteelCT(ref CurveLoop Loop, List<double> size, Transform transform = null)
        {
            // Takes the same five entries as H (a, B, t1, t2, r) but yields a T: the flange sits
            // at the top and the web runs down to y = -a/2, so a is the whole height.
            if (size.Count < 5)
            {

                return -1;
            }

            double a = size[0];
            double B = size[1];
            double t1 = size[2];
            double t2 = size[3];
            double r = size[4];

            RvPolygon pgon = new RvPolygon();

            // Eight vertices run from the top-left flange tip rightwards, with r applied only at
            // the two web-to-flange corners; for a=100, t1=6, t2=8, the web runs from (3,42) down
            // to (3,-50) and back up from (-3,-50) to (-3,42).
            pgon.AddVertex(new XYZ(-B / 2.0, a / 2.0, 0.0), RvPolygon.VertexType.POINT);
            pgon.AddVertex(new XYZ(B / 2.0, a / 2.0, 0.0), RvPolygon.VertexType.POINT);
            pgon.AddVertex(new XYZ(B / 2.0, a / 2.0 - (t2), 0.0), RvPolygon.VertexType.POINT);
            pgon.AddVertex(new XYZ(t1 / 2.0, a / 2.0 - ((t2)), 0.0), RvPolygon.VertexType.FILLET, r);
            pgon.AddVertex(new XYZ(t1 / 2.0, -(a / 2), 0.0), RvPolygon.VertexType.POINT);
            pgon.AddVertex(new XYZ((-t1) / 2.0, -(a / 2), 0.0), RvPolygon.VertexType.POINT);
            pgon.AddVertex(new XYZ((-t1) / 2.0, a / 2.0 - ((t2)), 0.0), RvPolygon.VertexType.FILLET, r);

            pgon.AddVertex(new XYZ(-B / 2.0, a / 2.0 - (t2), 0.0), RvPolygon.VertexType.POINT);



            pgon.Closed();
            Loop = pgon.CreateCurveLoop(transform);
            if (Loop == null)
            {

                return -2;
            }

            return 0;
        }

        /// <summary>
        /// パラメトリック断面(BT)生成
        /// </summary>
        /// <param name="coverLoop">上下面カバープレート用カーブループ</param>
        /// <param name="edgeLoop">上下面カバープレート側面用カーブループ</param>
        /// <param name="coverW">上下面カバープレート幅</param>
        /// <param name="coverT">上下面カバープレート厚み</param>
        /// <param name="edgeW">上下面カバープレート側面幅</param>
        /// <param name="edgeT">上下面カバープレート側面厚み</param>
        /// <param name="coverform">上下面カバープレート用変換情報</param>
        /// <param name="edgeform">上下面カバープレート側面用変換情報</param>
        /// <returns>0:正常、-2:カーブ作成エラー</returns>
        public static int CreateSectionSteelBT(ref CurveLoop coverLoop, ref CurveLoop edgeLoop,
            double coverW, double coverT, double edgeW, double edgeT, Transform coverform = null, Transform edgeform = null)
        {

            // The cover plate is coverW wide along X and coverT thick, with its top at (coverT +
            // edgeW)/2. The edge plate is edgeT wide and hangs from the cover's underside down to
            // -(coverT + edgeW)/2, so together the two loops span coverT + edgeW in Y and meet
            // along one edge.
            double a = coverW;
            double t1 = coverT;
            double B = edgeW;
            double t2 = edgeT;

            //上下面用
            RvPolygon Cpgon = new RvPolygon();

            // For coverW=200, coverT=10, edgeW=100 and edgeT=8, the cover spans X ±100 and Y 55 to
            // 45, and the edge plate spans X ±4 and Y 45 to -55.
            Cpgon.AddVertex(new XYZ(-a / 2.0, (t1 + B) / 2.0, 0.0), RvPolygon.VertexType.POINT);
            Cpgon.AddVertex(new XYZ(a / 2.0, (t1 + B) / 2.0, 0.0), RvPolygon.VertexType.POINT);
            Cpgon.AddVertex(new XYZ(a / 2.0, (t1 + B) / 2.0 - t1, 0.0), RvPolygon.VertexType.POINT);
            Cpgon.AddVertex(new XYZ(-a / 2.0, (t1 + B) / 2.0 - t1, 0.0), RvPolygon.VertexType.POINT);
            Cpgon.Closed();
            // Each loop is converted with its own transform; a failure of either returns -2, and a
            // cover failure leaves edgeLoop untouched.
            coverLoop = Cpgon.CreateCurveLoop(coverform);
            if (coverLoop == null)
            {

                return -2;
            }

            // Inner loop
            RvPolygon Epgon = new RvPolygon();

            Epgon.AddVertex(new XYZ(-t2 / 2.0, (t1 + B) / 2.0 - t1, 0.0), RvPolygon.VertexType.POINT);
            Epgon.AddVertex(new XYZ(t2 / 2.0, (t1 + B) / 2.0 - t1, 0.0), RvPolygon.VertexType.POINT);
            Epgon.AddVertex(new XYZ(t2 / 2.0, -(t1 + B) / 2.0, 0.0), RvPolygon.VertexType.POINT);
            Epgon.AddVertex(new XYZ(-t2 / 2.0, -(t1 + B) / 2.0, 0.0), RvPolygon.VertexType.POINT);
            Epgon.Closed();

            edgeLoop = Epgon.CreateCurveLoop(edgeform);
            if (edgeLoop == null)
            {

                return -2;
            }

            return 0;
        }

        /// <summary>
        /// ベース断面矩形生成
        /// </summary>
        /// <param name="outerLoop">外側カーブループ</param>
        /// <param name="dWidth">矩形幅(mm)</param>
        /// <param name="dHeight">矩形高さ(mm)</param>
        /// <param name="dHenWidth">形状相対横位置(mm)</param>
        /// <param name="dHenHeight">形状相対縦位置(mm)</param>
        /// <param name="corner">角の切り欠きベクトル</param>
        /// <param name="transform">向き(Z増加方向XY平面)</param>
        /// <returns>0:正常、-1:外側カーブ作成エラー</returns>
        public static int CreateSectionBase(ref CurveLoop outerLoop,
            double dWidth, double dHeight, double dHenWidth, double dHenHeight, List<CornerCut> corner,
            Transform transform = null)
        {
            // The rectangle is dWidth by dHeight centred at (dHenWidth, dHenHeight); corners are
            // visited top-right, bottom-right, bottom-left, top-left, and corner[i] applies to the
            // i-th corner in that order.
            double hw = dWidth / 2.0;
            double hh = dHeight / 2.0;
            XYZ dPos = XYZ.Zero;
            // Count() is called on corner, so the list must not be null; entries past the fourth
            // are ignored, and a missing entry leaves that corner square.
            int count = corner.Count();

            RvPolygon pgon = new RvPolygon();
            dPos = new XYZ(dHenWidth + hw, dHenHeight + hh, 0);

            // A NONE or absent cut adds the corner point itself. SLOPE replaces the corner with
            // two points, one LenX along the horizontal edge and one LenY along the vertical edge,
            // giving a straight chamfer. CUT inserts a third point between them, offset by both
            // lengths, giving a rectangular notch. For a top-right corner at (50,30) with LenX=10
            // and LenY=5, SLOPE gives (40,30), (50,25), and CUT gives (40,30), (40,25), (50,25).
            if (count >= 1 && corner[0].Type != CornerCut.CutType.NONE)
            {
                pgon.AddVertex(new XYZ(dPos.X - corner[0].LenX, dPos.Y, dPos.Z), RvPolygon.VertexType.POINT);

                if (corner[0].Type == CornerCut.CutType.CUT)
                {
                    pgon.AddVertex(new XYZ(dPos.X - corner[0].LenX, dPos.Y - corner[0].LenY, dPos.Z), RvPolygon.VertexType.POINT);
                }

                pgon.AddVertex(new XYZ(dPos.X, dPos.Y - corner[0].LenY, dPos.Z), RvPolygon.VertexType.POINT);
            }
            else
            {
                pgon.AddVertex(dPos, RvPolygon.VertexType.POINT);
            }

            dPos = new XYZ(dHenWidth + hw, dHenHeight - hh, 0.0);
            if (count >= 2 && corner[1].Type != CornerCut.CutType.NONE)
            {
                // Each corner emits its points in travel order, so the first point lies on the
                // edge arriving from the previous corner, here the right edge raised by LenY.
                pgon.AddVertex(new XYZ(dPos.X, dPos.Y + corner[1].LenY, dPos.Z), RvPolygon.VertexType.POINT);
                if (corner[1].Type == CornerCut.CutType.CUT)
                {
                    pgon.AddVertex(new XYZ(dPos.X - corner[1].LenX, dPos.Y + corner[1].LenY, dPos.Z), RvPolygon.VertexType.POINT);
                }
                pgon.AddVertex(new XYZ(dPos.X - corner[1].LenX, dPos.Y, dPos.Z), RvPolygon.VertexType.POINT);
            }
            else
            {
                pgon.AddVertex(dPos, RvPolygon.VertexType.POINT);
            }

            dPos = new XYZ(dHenWidth - hw, dHenHeight - hh, 0.0);
            if (count >= 3 && corner[2].Type != CornerCut.CutType.NONE)
            {
                pgon.AddVertex(new XYZ(dPos.X + corner[2].LenX, dPos.Y, dPos.Z), RvPolygon.VertexType.POINT);
                if (corner[2].Type == CornerCut.CutType.CUT)
                {
                    pgon.AddVertex(new XYZ(dPos.X + corner[2].LenX, dPos.Y + corner[2].LenY, dPos.Z), RvPolygon.VertexType.POINT);
                }
                pgon.AddVertex(new XYZ(dPos.X, dPos.Y + corner[2].LenY, dPos.Z), RvPolygon.VertexType.POINT);
            }
            else
            {
                pgon.AddVertex(dPos, RvPolygon.VertexType.POINT);
            }

            dPos = new XYZ(dHenWidth - hw, dHenHeight + hh, 0);
            if (count >= 4 && corner[3].Type != CornerCut.CutType.NONE)
            {
                pgon.AddVertex(new XYZ(dPos.X, dPos.Y - corner[3].LenY, dPos.Z), RvPolygon.VertexType.POINT);
                if (corner[3].Type == CornerCut.CutType.CUT)
                {
                    pgon.AddVertex(new XYZ(dPos.X + corner[3].LenX, dPos.Y - corner[3].LenY, dPos.Z), RvPolygon.VertexType.POINT);
                }
                pgon.AddVertex(new XYZ(dPos.X + corner[3].LenX, dPos.Y, dPos.Z), RvPolygon.VertexType.POINT);
            }
            else
            {
                pgon.AddVertex(dPos, RvPolygon.VertexType.POINT);
            }

            pgon.Closed();

            // A failed conversion returns -1 here, unlike the -2 used by the steel builders.
            outerLoop = pgon.CreateCurveLoop(transform);

            if (outerLoop == null)
            {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// ベース断面ソロバン生成
        /// </summary>
        /// <param name="outerLoop">外側カーブループ</param>
        /// <param name="dWidth">矩形幅(mm)</param>
        /// <param name="dUpWidth">矩形上部の幅(mm)</param>
        /// <param name="dRHeight">矩形右側の高さ(mm)</param>
        /// <param name="dLHeight">矩形左側の高さ(mm)</param>
        /// <param name="dAdjust">上部位置の調整値(mm)</param>
        /// <param name="transform">向き(Z増加方向XY平面)</param>
        /// <returns>0:正常、-1:外側カーブ作成エラー</returns>
        public static int CreateSectionPzpl(ref CurveLoop outerLoop,
            double dWidth, double dUpWidth, double dRHeight, double dLHeight, double dAdjust,
            Transform transform = null)
        {

            XYZ dPos = XYZ.Zero;
            RvPolygon pgon = new RvPolygon();

            // Four-point outline with a flat bottom of width dWidth on y = 0 and a top edge of
            // width dUpWidth shifted along X by dAdjust, its left and right ends at heights
            // dLHeight and dRHeight. For example, dWidth=100, dUpWidth=60, dAdjust=5, dLHeight=20
            // and dRHeight=30 give (50,0), (-50,0), (-25,20), (35,30).
            dPos = new XYZ(dWidth / 2.0, 0.0, 0.0);
            pgon.AddVertex(dPos, RvPolygon.VertexType.POINT);

            dPos = new XYZ(-dWidth / 2.0, 0.0, 0);
            pgon.AddVertex(dPos, RvPolygon.VertexType.POINT);

            dPos = new XYZ(-dUpWidth / 2.0 + dAdjust, dLHeight, 0.0);
            pgon.AddVertex(dPos, RvPolygon.VertexType.POINT);

            dPos = new XYZ(dUpWidth / 2.0 + dAdjust, dRHeight, 0);
            pgon.AddVertex(dPos, RvPolygon.VertexType.POINT);

            pgon.Closed();

            outerLoop = pgon.CreateCurveLoop(transform);

            if (outerLoop == null)
            {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// ベース断面長方形生成
        /// </summary>
        /// <param name="outerLoop">外側カーブループ</param>
        /// <param name="dWidth">長方形幅(mm)</param>
        /// <param name="dHeight">長方形高さ(mm)</param>
        /// <param name="transform">向き(Z増加方向XY平面)</param>
        /// <returns>0:正常、-1:外側カーブ作成エラー</returns>
        public static int CreateSectionRect(ref CurveLoop outerLoop,
            double dWidth, double dHeight,
            Transform transform = null)
        {

            XYZ dPos = XYZ.Zero;
            RvPolygon pgon = new RvPolygon();

            // Centred rectangle traced bottom-right, bottom-left, top-left, top-right; dWidth=100
            // and dHeight=40 give (50,-20), (-50,-20), (-50,20), (50,20).
            dPos = new XYZ(dWidth / 2.0, -dHeight / 2, 0);
            pgon.AddVertex(dPos, RvPolygon.VertexType.POINT);

            dPos = new XYZ(-dWidth / 2.0, -dHeight / 2, 0);
            pgon.AddVertex(dPos, RvPolygon.VertexType.POINT);

            dPos = new XYZ(-dWidth / 2.0, dHeight / 2, 0);
            pgon.AddVertex(dPos, RvPolygon.VertexType.POINT);

            dPos = new XYZ(dWidth / 2.0, dHeight / 2, 0);
            pgon.AddVertex(dPos, RvPolygon.VertexType.POINT);

            pgon.Closed();

            outerLoop = pgon.CreateCurveLoop(transform);

            if (outerLoop == null)
            {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// コーナーカット情報
        /// </summary>
        public class CornerCut
        {
            /// <summary>カット種類 (無し，斜め，カットオフ)</summary>
            public enum CutType
            {
                NONE = 0,
                SLOPE, // 斜めの時のみ LenX LenYの値が入る
                CUT, // カットオフの時のみ LenX LenYの値が入る
            } 

            /// <summary>
            /// CreateSectionBase reads LenX and LenY only when Type is SLOPE or CUT.
            /// </summary>
            public CutType Type { get; set; }
            /// <summary>コーナーカットの大きさ X</summary>
            public double LenX { get; set; }
            /// <summary>コーナーカットの大きさ Y</summary>
            public double LenY { get; set; }

            /// <summary>
            /// コンストラクタ
            /// </summary>
            public CornerCut()
            {
                // The default is an uncut corner with zero lengths, treated the same as leaving
                // the entry out of the list.
                Type = CutType.NONE;
                LenX = 0.0;
                LenY = 0.0;
            }

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="type">カット種類 (無し，斜め，カットオフ) </param>
            /// <param name="dLenX">コーナーカットの大きさ X</param>
            /// <param name="dLenY">コーナーカットの大きさ Y</param>
            public CornerCut(CutType type, double dLenX, double dLenY)
            {
                Type = type;
                LenX = dLenX;
                LenY = dLenY;
            }
        }
    }
}
