/*
 * Creates a Revit alignment constraint between two faces and reports the outcome as an integer
 * code. NewAlignmentMM picks one face from each family instance through
 * RvGeomFuncs.GetFaceNearestMM, searching the second instance with the reversed normal, then
 * passes both faces to NewAlignment. NewAlignment requires both faces to be planar before it calls
 * the document's creation API. Codes: 0 success, 1 or 2 for a non-planar first or second face, 3
 * or 4 when no face is found on the first or second instance, and -1 when an exception is thrown.
 */
using System;
using Autodesk.Revit.DB;
using RvGeom;

namespace RvCommon
{
    public class RvCreateAlignment
    {
        private Document m_document;
        public Document DbDoc
        {
            get { return m_document; }
            set { m_document = value; }
        }

        public RvCreateAlignment(Document doc)
        {
            m_document = doc;
        }

        /// <summary>
        /// newDim is assigned only on success; for any nonzero code it keeps whatever the caller
        /// passed in.
        /// </summary>
        public int NewAlignment(View view, Autodesk.Revit.DB.Face face1, Autodesk.Revit.DB.Face face2, ref Dimension newDim)
        {
            try
            {
                PlanarFace planarFace = null;
                PlanarFace planarFace2 = null;
                if (face1 is PlanarFace)
                {
                    planarFace = face1 as PlanarFace;
                }

                if (face2 is PlanarFace)
                {
                    planarFace2 = face2 as PlanarFace;
                }

                if (planarFace == null)
                {
                    return 1;
                }

                if (planarFace2 == null)
                {
                    return 2;
                }

                // DbDoc must be set, since a null document throws here and the catch turns that
                // into -1.
                newDim = DbDoc.Create.NewAlignment(view, planarFace.Reference, planarFace2.Reference);
            }
            catch (Exception)
            {
                return -1;
            }

            return 0;
        }

        public int NewAlignmentMM(View view, FamilyInstance fam1, FamilyInstance fam2, XYZ point, XYZ norm, ref Dimension newDim, bool bInclude = true)
        {
            // Uses the same point for both instances.
            return NewAlignmentMM(view, fam1, fam2, point, point, norm, ref newDim, bInclude);
        }

        public int NewAlignmentMM(View view, FamilyInstance fam1, FamilyInstance fam2, XYZ point1, XYZ point2, XYZ norm, ref Dimension newDim, bool bInclude = true)
        {
            Autodesk.Revit.DB.Face faceNearestMM = RvGeomFuncs.GetFaceNearestMM(fam1, point1, norm, RvGeomFuncs.AlwPnt, bInclude, true);
            if (faceNearestMM == null)
            {
                return 3;
            }

            // The negated normal makes this search run in the opposite direction to the first.
            Autodesk.Revit.DB.Face faceNearestMM2 = RvGeomFuncs.GetFaceNearestMM(fam2, point2, norm.Negate(), RvGeomFuncs.AlwPnt, bInclude, true);
            if (faceNearestMM2 == null)
            {
                return 4;
            }

            return NewAlignment(view, faceNearestMM, faceNearestMM2, ref newDim);
        }
    }
}
