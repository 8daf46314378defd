/*
 * Builds Revit analytical member lines for columns, posts, girders, beams and braces, then snaps
 * their loose ends onto neighbouring members. InitAnalysisLineList reads each framing instance's
 * analytical curve, size and level height into AnalysisLineList, can pre-link ends that already
 * touch, and sorts the list. The two connect methods then walk that list in order, move open ends
 * onto the best partner and record StartConnectElemId or EndConnectElemId.
 * GetUnconnectedAnalysysLine and LogOutAnalysisLineList read those links back. Other methods
 * create, remove or reset analytical members and toggle analytical parameters inside transactions,
 * and LinkDataInitial fills the hub maps that GetHubId and GetLinkHub query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace CreateSteelDetail
{
    using RvGeom = global::RvGeom.RvGeomFuncs;
    using RvSteel = global::RvSteel.RvSteel;

    /// <summary>
    /// Holds state that calls share: the document, the analytical-to-physical association manager,
    /// the working AnalysisLineList, the id list from parameter toggles, and three hub maps. Order
    /// matters. InitAnalysisLineList must run before either connect method or the reporting
    /// methods, because they only see the list it built. LinkDataInitial must run before GetHubId
    /// or GetLinkHub, which only read maps it filled.
    /// </summary>
    class SteelAnalysisManager
    {
        /// <summary>
        /// Chooses which built-in analytical parameter GetParameter reads and writes. ANALYSIS uses
        /// STRUCTURAL_ANALYTICAL_MODEL and STRUCTURE uses STRUCTURAL_ANALYTICAL_STRUCTURAL_MODEL.
        /// It is set at construction through the Type property, so it applies to every later toggle
        /// made by this manager.
        /// </summary>
        public enum ProsessType
        {
            ANALYSIS = 0
            , STRUCTURE = 1
        }

        /// <summary>
        /// Record for one member, built by InitAnalysisLineList and updated in place by the connect
        /// methods. ElemId is the physical family instance and AnalysisId is its associated
        /// analytical element. The two connect ids hold the partner's ElemId, not its analytical
        /// id. InvalidElementId means that end is still loose.
        /// </summary>
        public class AnalysisLineInfo
        {
            /* Method ---------------------------------------- */
            public AnalysisLineInfo()
            {
                // AnalysisId, ModelType and the two sizes are not set here. They keep their type
                // defaults (null, the enum's zero value, 0.0) until InitAnalysisLineList fills
                // them in.
                ElemId = null;
                StartPoint = XYZ.Zero;
                EndPoint = XYZ.Zero;
                BoundLine = null;
                // Both ends start unconnected. Every connect pass tests against InvalidElementId
                // to decide whether an end still needs snapping, so this default has to stay
                // InvalidElementId and not null.
                StartConnectElemId = ElementId.InvalidElementId;
                EndConnectElemId = ElementId.InvalidElementId;
                ReferenceHeight = 0.0;
            }

            /* Proberty -------------------------------------- */
            public ElementId ElemId { get; set; }
            public ElementId AnalysisId { get; set; }
            public SteelDefine.ModelType ModelType { get; set; }
            /// <summary>
            /// Section depth and width. Depth is the last sort key, larger first, and both are
            /// written to the dump log. RC members with no steel section get the static RC defaults
            /// instead.
            /// </summary>
            public double SizeHeight { get; set; }
            public double SizeWidth { get; set; }
            /// <summary>
            /// Endpoint cache. InitAnalysisLineList sets it once. ConnectAnalysisLineList refreshes
            /// it from the document before and after each snap. ConnectAnalysisLineList2023 reads
            /// endpoints straight from the document and leaves this cache at its initial values.
            /// </summary>
            public XYZ StartPoint { get; set; }
            public XYZ EndPoint { get; set; }
            /// <summary>
            /// Bound segment between the cached endpoints. The pre-link check and
            /// ConnectAnalysisLineList project points onto it. It is rebuilt only when the
            /// refreshed endpoints are not coincident.
            /// </summary>
            public Line BoundLine { get; set; }
            public ElementId StartConnectElemId { get; set; }
            public ElementId EndConnectElemId { get; set; }
            /// <summary>
            /// Project elevation of the member's base or reference level, converted with FeetToMm.
            /// It is the second sort key after member kind, lower first.
            /// </summary>
            public double ReferenceHeight { get; set; }
        }

        /// <summary>
        /// Hashable key for one end of an analytical line: the analytical element id plus 0 for the
        /// start or 1 for the end. This is the same index that SetAmodelHubAll passes to
        /// GetEndPoint. It keys m_EPntHub and fills the sets in m_HubEPnt.
        /// </summary>
        public class AnalyticalLineEndPnt
        {
            /* Method ---------------------------------------- */
            public AnalyticalLineEndPnt(ElementId eId, int nStEd)
            {
                m_eId = eId;
                m_nStEd = nStEd;
                // The hash is computed once here and returned by GetHashCode. That stays
                // consistent because both fields are private and assigned only in this
                // constructor. A null id contributes 0. Example: an id whose hash is 1234 gives
                // 1234 for the start (0) and 1234 ^ 1 = 1235 for the end, since an int hashes to
                // its own value.
                m_HashCode = (m_eId == null ? 0 : m_eId.GetHashCode())
                    ^ m_nStEd.GetHashCode();
            }

            /* Public Method --------------------------------- */
            public override bool Equals(object obj)
            {
                // Null and any object of another type compare unequal, so mixed lookups in a
                // Dictionary or HashSet return false rather than failing on the cast.
                if (obj == null || !(obj is AnalyticalLineEndPnt))
                {
                    return false;
                }

                AnalyticalLineEndPnt other = obj as AnalyticalLineEndPnt;
                // Compares the ids with ElementId's != operator and then the end index. These are
                // the same two fields mixed into the hash, so keys that compare equal also hash
                // alike.
                if (m_eId != other.m_eId) return false;
                if (m_nStEd != other.m_nStEd) return false;

                return true;
            }

            public override int GetHashCode()
            {
                return m_HashCode;
            }

            /* Variable -------------------------------------- */
            private ElementId m_eId;
            private int m_nStEd = 0;
            private int m_HashCode = 0;
        }

        /* Method -------------------------------------------- */
        public SteelAnalysisManager(Document doc, ProsessType type, Autodesk.Revit.ApplicationServices.Application app = null)
        {
            // The document is kept for every later query and transaction. The application is
            // optional here, but ConnectAnalysisLineList2023 calls DbApp.PurgeReleasedAPIObjects,
            // so that method needs it to be supplied.
            DbDoc = doc;
            Type = type;
            DbApp = app;

            // Off by default, so IsConnecModelType refuses girder-to-beam pairs until a caller
            // turns this property on.
            IsConnectionFromGirderToBeam = false;

            // Taken once from the document. CreateAnalysisLine and RemoveAnalysisLine add and
            // remove links through it. InitAnalysisLineList, through RvGeom, and LinkDataInitial
            // use it to find an instance's analytical element.
            m_AnalyticalMgr = Autodesk.Revit.DB.Structure.AnalyticalToPhysicalAssociationManager.GetAnalyticalToPhysicalAssociationManager(DbDoc);
        }

        /* Public Method ------------------------------------- */
        public void LogOut(int nMode, Autodesk.Revit.UI.UIApplication uiapp)
        {
            // The log file is written next to the project file. An unsaved document has an empty
            // PathName and no folder to use, so the method returns without writing anything.
            if (string.IsNullOrEmpty(DbDoc.PathName))
            {
                return;
            }

            // nMode only selects the label embedded in the log file name. Values other than -1, 0,
            // 1 and 2 leave the label empty, so the brackets in the file name end up empty.
            string strMode = "";
            if (nMode == -1)
            {
                strMode = "補正無し";
            }
            else if (nMode == 0)
            {
                strMode = "オリジナル";
            }
            else if (nMode == 1)
            {
                strMode = "途中でRegenerate";
            }
            else if (nMode == 2)
            {
                strMode = "Regenerate無し";
            }

            // Every analytical member in the document is logged, not only the members held in
            // AnalysisLineList.
            FilteredElementCollector colAmodel = new FilteredElementCollector(DbDoc);
            colAmodel.OfClass(typeof(Autodesk.Revit.DB.Structure.AnalyticalMember));
            IList<Element> amodelList = colAmodel.ToElements();

            RvCommon.RvLogOut logOut = new RvCommon.RvLogOut();
            String logFile = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(DbDoc.PathName),
                System.IO.Path.GetFileNameWithoutExtension(DbDoc.PathName) + "_解析線(" + strMode + ").log");
            logOut.LogOpen(logFile, RvCommon.RvLogOut.logOutLevel.Log, false, true);

            foreach (Element ae in amodelList)
            {
                XYZ stPnt, edPnt;
                // Members whose endpoints cannot be read are reported to the shared SteelLogOut
                // trace rather than to this file, and are left out of it.
                if (!RvGeom.GetAnalyticalPoint(ae as Autodesk.Revit.DB.Structure.AnalyticalElement, out stPnt, out edPnt, false))
                {
                    SteelLogOut.Instance.Trace(RvCommon.RvLogOut.logOutLevel.Log,
                        LogHeadLevel.Zero,
                        "要素ID[{0}] 解析線座標取得失敗",
                        ae.Id.Value);

                    continue;
                }

                // Endpoints are converted with FeetToMm and written to three decimals. The log
                // therefore shows the geometry the document holds at the moment of the call,
                // including any snaps already committed.
                XYZ stMM = RvGeom.FeetToMm(stPnt);
                XYZ edMM = RvGeom.FeetToMm(edPnt);
                logOut.Trace(RvCommon.RvLogOut.logOutLevel.Log,
                    LogHeadLevel.Zero,
                    "要素ID[{0}] ({1:f3}, {2:f3}, {3:f3})-({4:f3}, {5:f3}, {6:f3})",
                    ae.Id, stMM.X, stMM.Y, stMM.Z, edMM.X, edMM.Y, edMM.Z);

            }

            // The log is closed only after the loop finishes.
            logOut.LogClose();
        }

        /// <summary>
        /// Returns the analytical on/off parameter that matches Type, or null when the element has
        /// no such parameter. GetParameterValue and SetParameterOnOff both branch on that null.
        /// </summary>
        private Parameter GetParameter(Element elem)
        {
            Parameter paChange;
            if (this.Type == ProsessType.ANALYSIS)
            {
                // 自動で解析モデルを作成
                paChange = elem.get_Parameter(BuiltInParameter.STRUCTURAL_ANALYTICAL_MODEL);
            }
            else
            {
                // Default of Structure Analysis Property
                paChange = elem.get_Parameter(BuiltInParameter.STRUCTURAL_ANALYTICAL_STRUCTURAL_MODEL);
            }
            return paChange;
        }

        /// <summary>
        /// Returns -1 for a missing parameter. Since -1 never equals a target of 0 or 1, callers
        /// comparing against their target go on to try setting it.
        /// </summary>
        private int GetParameterValue(Element elem)
        {
            Parameter param = GetParameter(elem);
            if (param == null)
            {
                return -1;
            }
            return param.AsInteger();
        }

        /// <summary>
        /// Writes nOnOff as text or as an integer, depending on the parameter's storage type. It
        /// returns false only for a null element or a missing parameter. For any other storage type
        /// nothing is written and true is still returned.
        /// </summary>
        private bool SetParameterOnOff(Element elem, int nOnOff)
        {
            if (elem == null)
            {
                return false;
            }

            Parameter param = GetParameter(elem);
            if (param == null)
            {
                return false;
            }

            if (param.StorageType == StorageType.String)
            {
                param.Set(nOnOff.ToString());
            }
            else if (param.StorageType == StorageType.Integer)
            {
                param.Set(nOnOff);
            }

            return true;
        }

        /// <summary>
        /// Returns false for every input. Neither the document nor the progress bar is read.
        /// </summary>
        public static bool IsAlignmentMethodManula(Document dbDoc, RvCommon.RvTreadProgressBar prgBar = null)
        {
            return false;
        }

        /// <summary>
        /// Rebuilds AnalysisLineList with one entry per instance whose analytical element and
        /// endpoints can be read and whose line is longer than RvGeom.AlwCurveLength. RC kinds are
        /// folded into the steel kinds, and sizes and level height are filled in. With
        /// bConnectCheck it then pre-links ends that already meet, using dAlwPnt as the coincidence
        /// tolerance and dGiirderParaAng as the parallel limit in degrees. It always sorts the list
        /// and returns its count.
        /// </summary>
        public int InitAnalysisLineList(List<FamilyInstance> allElems, double dAlwPnt, double dGiirderParaAng, bool bRCColumn = false, bool bConnectCheck = false)
        {
            // Cleared first so a repeated call never keeps stale entries or connection ids from an
            // earlier run. An empty input returns 0 right after this.
            AnalysisLineList.Clear();
            if (allElems.Count <= 0)
            {
                return AnalysisLineList.Count;
            }

            XYZ stPnt, edPnt;
            foreach (FamilyInstance inst in allElems)
            {
                AnalysisLineInfo info = new AnalysisLineInfo();
                info.ElemId = inst.Id;
                // The instance is fetched again from the document by its id. Every later lookup in
                // this iteration uses the fetched object, not inst.
                FamilyInstance equipemnt = DbDoc.GetElement(info.ElemId) as FamilyInstance;
                Autodesk.Revit.DB.Structure.AnalyticalElement analysisElem = null;
                // An instance without an associated analytical element is left out of the list
                // entirely, so neither connect pass ever considers it.
                if (!RvGeom.GetAnalyticalElement(DbDoc, AnalyticalMgr, equipemnt, out analysisElem) || analysisElem == null)
                {
                    continue;
                }
                info.AnalysisId = analysisElem.Id;

                if (!RvGeom.GetAnalyticalPoint(analysisElem, out stPnt, out edPnt))
                {
                    continue;
                }
                info.StartPoint = stPnt;
                info.EndPoint = edPnt;
                // The endpoint distance is passed through MmToFeet and compared with
                // RvGeom.AlwCurveLength. A line that is not longer is dropped before
                // Line.CreateBound is reached.
                if (RvGeom.CompareDouble(RvGeom.MmToFeet(stPnt.DistanceTo(edPnt)),
                    RvGeom.AlwCurveLength) <= 0)
                {
                    // 解析線の長さ0は無視
                    continue;
                }
                info.BoundLine = Autodesk.Revit.DB.Line.CreateBound(stPnt, edPnt);

                // RC kinds are folded into the steel kinds here so that the connect rules, which
                // only recognise Column, Post, Girder, Beam and Brace, also apply to RC members.
                // An RC girder becomes Girder when its girder kind is GIRDER or CANTI_GIRDER, and
                // Beam otherwise.
                info.ModelType = SteelDefine.Instance.GetModelType(equipemnt);
                if (info.ModelType == SteelDefine.ModelType.RCColumn)
                {
                    info.ModelType = SteelDefine.ModelType.Column;
                }
                if (info.ModelType == SteelDefine.ModelType.RCGirder)
                {
                    if (SteelDefine.Instance.Common.GetGirderKind(equipemnt) == SteelDefine.GirderKind.GIRDER
                        || SteelDefine.Instance.Common.GetGirderKind(equipemnt) == SteelDefine.GirderKind.CANTI_GIRDER)
                    {
                        // RC大梁
                        info.ModelType = SteelDefine.ModelType.Girder;
                    }
                    else
                    {
                        // RC小梁
                        info.ModelType = SteelDefine.ModelType.Beam;
                    }
                }
                // size receives the section dimensions, and nIdxH and nIdxW report which slots
                // hold depth and width. nMode picks the lookup variant: -1 or 1 for columns
                // depending on IsSecH, and 2 for girders, beams and braces.
                double[] size = new double[6];
                double dRefLevHeight = 0.0;
                int nIdxH = 0, nIdxW = 0;
                int nMode = 0;
                if (info.ModelType == SteelDefine.ModelType.Column
                    || info.ModelType == SteelDefine.ModelType.Post)
                {
                    SteelColm existColm = new SteelColm(equipemnt);
                    // A column that SteelColm reports as a post is re-tagged Post. That changes
                    // its sort rank, the partners IsConnecModelType allows it, and which
                    // tolerances the connect passes use for it.
                    if (!existColm.IsInstanceNull() && existColm.IsPost())
                    {
                        info.ModelType = SteelDefine.ModelType.Post;
                    }

                    SteelDefine.FamilyDefine famDef = SteelDefine.Instance.GetFamilyDefine(equipemnt);
                    nMode = famDef.IsSecH() ? -1 : 1;
                    // A result above zero means a steel section was found. Otherwise the member is
                    // treated as RC and gets the fixed RC column size, 1000 by 1000.
                    if (SteelDefine.Instance.GetSecSteelSize(ref size, ref nIdxH, ref nIdxW, existColm, nMode) > 0)
                    {
                        info.SizeHeight = size[nIdxH];
                        info.SizeWidth = size[nIdxW];
                    }
                    else
                    {
                        // RC
                        info.SizeHeight = RCColumnSizeH;
                        info.SizeWidth = RCColumnSizeW;
                    }

                    // Columns take their schedule base level; girders, beams and braces take their
                    // reference level. With no level found, the height stays 0.0.
                    Level baseLevel = existColm.GetScheduleBaseLevel();
                    if (baseLevel != null)
                    {
                        dRefLevHeight = baseLevel.ProjectElevation;
                    }
                }
                else if (info.ModelType == SteelDefine.ModelType.Girder
                    || info.ModelType == SteelDefine.ModelType.Beam)
                {
                    SteelGirder existGirder = new SteelGirder(equipemnt);
                    nMode = 2;
                    // Girders and beams without a steel section fall back to the static RC
                    // defaults: 800 by 600 for Girder, 600 by 300 for Beam.
                    if (SteelDefine.Instance.GetSecSteelSize(ref size, ref nIdxH, ref nIdxW, existGirder, nMode) > 0)
                    {
                        info.SizeHeight = size[nIdxH];
                        info.SizeWidth = size[nIdxW];
                    }
                    else
                    {
                        // RC
                        if (info.ModelType == SteelDefine.ModelType.Girder)
                        {
                            info.SizeHeight = RCGirderSizeH;
                            info.SizeWidth = RCGirderSizeW;
                        }
                        else
                        {
                            info.SizeHeight = RCBeamSizeH;
                            info.SizeWidth = RCBeamSizeW;
                        }
                    }

                    Level baseLevel = existGirder.GetInstanceReferenceLevel();
                    if (baseLevel != null)
                    {
                        dRefLevHeight = baseLevel.ProjectElevation;
                    }
                }
                else if (info.ModelType == SteelDefine.ModelType.Brace)
                {
                    SteelBrace existBrace = new SteelBrace(equipemnt);
                    nMode = 2;
                    // Braces have no RC fallback. A brace whose section lookup fails keeps
                    // SizeHeight and SizeWidth at 0, which puts it last among braces on the same
                    // level.
                    if (SteelDefine.Instance.GetSecSteelSize(ref size, ref nIdxH, ref nIdxW, existBrace, nMode) > 0)
                    {
                        info.SizeHeight = size[nIdxH];
                        info.SizeWidth = size[nIdxW];
                    }

                    Level baseLevel = existBrace.GetInstanceReferenceLevel();
                    if (baseLevel != null)
                    {
                        dRefLevHeight = baseLevel.ProjectElevation;
                    }
                }
                // Level.ProjectElevation is in feet and is converted with FeetToMm before being
                // stored, so heights are compared in the same unit as the sort key expects.
                info.ReferenceHeight = RvGeom.FeetToMm(dRefLevHeight);

                // Members of any other kind are still added, with zero sizes and height. They sort
                // last (rank 5), and IsConnecModelType gives them no partners when they are the
                // moving side.
                AnalysisLineList.Add(info);
            }

            // Pre-link pass, comparing every pair (n squared). Each line with an open end is
            // tested against every other line. Ends that already touch a partner within dAlwPnt
            // are recorded without moving any geometry, so the later connect passes skip them.
            if (bConnectCheck)
            {
                for (int n = 0; n < AnalysisLineList.Count; n++)
                {
                    AnalysisLineInfo adjInfo = AnalysisLineList[n];
                    // A line can already have both ends set because it was the partner of an
                    // earlier line. Such lines are skipped.
                    if (adjInfo.StartConnectElemId != ElementId.InvalidElementId
                        && adjInfo.EndConnectElemId != ElementId.InvalidElementId)
                    {
                        continue;
                    }

                    XYZ dVecAdj = RvGeom.GetVector(adjInfo.StartPoint, adjInfo.EndPoint);
                    for (int nn = 0; nn < AnalysisLineList.Count; nn++)
                    {
                        // A candidate must pass the type table and the direction test before any
                        // point test. Parallel girder or beam pairs, and most parallel members,
                        // are rejected there.
                        if (n == nn) continue;

                        AnalysisLineInfo otherInfo = AnalysisLineList[nn];
                        if (!IsConnecModelType(adjInfo.ModelType, otherInfo.ModelType))
                        {
                            continue;
                        }
                        XYZ dVecOther = RvGeom.GetVector(otherInfo.StartPoint, otherInfo.EndPoint);
                        if (!IsConnectModelVector(adjInfo.ModelType, otherInfo.ModelType, dVecAdj, dVecOther,
                            dGiirderParaAng))
                        {
                            continue;
                        }
                        // Tests run in a fixed order: start-to-start, start-to-end, start lying on
                        // the other line, then the same three for the end. Each runs only while
                        // that end is still open. A Brace candidate found in an endpoint test
                        // moves on to the next candidate and skips the remaining tests for this
                        // pair.
                        if (adjInfo.StartConnectElemId == ElementId.InvalidElementId
                            && RvGeom.IsEqualXYZ(adjInfo.StartPoint, otherInfo.StartPoint, dAlwPnt))
                        {
                            if (otherInfo.ModelType == SteelDefine.ModelType.Brace)
                            {
                                continue;
                            }
                            // The link is written both ways unless the current line is a Brace.
                            // Braces therefore record their partner but never appear on a column's
                            // or beam's end. The partner's end is assigned even if it already held
                            // an id.
                            adjInfo.StartConnectElemId = otherInfo.ElemId;
                            if (adjInfo.ModelType != SteelDefine.ModelType.Brace)
                            {
                                otherInfo.StartConnectElemId = adjInfo.ElemId;
                            }
                        }
                        if (adjInfo.StartConnectElemId == ElementId.InvalidElementId
                            && RvGeom.IsEqualXYZ(adjInfo.StartPoint, otherInfo.EndPoint, dAlwPnt))
                        {
                            if (otherInfo.ModelType == SteelDefine.ModelType.Brace)
                            {
                                continue;
                            }
                            adjInfo.StartConnectElemId = otherInfo.ElemId;
                            if (adjInfo.ModelType != SteelDefine.ModelType.Brace)
                            {
                                otherInfo.EndConnectElemId = adjInfo.ElemId;
                            }
                        }
                        // A start lying on the body of another line (a T-junction) counts only
                        // when the partner is not a Brace. A column or post start may only land on
                        // a girder or beam.
                        if (adjInfo.StartConnectElemId == ElementId.InvalidElementId)
                        {
                            if (otherInfo.ModelType == SteelDefine.ModelType.Brace
                                || ((adjInfo.ModelType == SteelDefine.ModelType.Column
                                || adjInfo.ModelType == SteelDefine.ModelType.Post)
                                && (otherInfo.ModelType != SteelDefine.ModelType.Girder
                                && otherInfo.ModelType != SteelDefine.ModelType.Beam)))
                            {
                                continue;
                            }
                            // A mid-span hit is recorded on this line only, never on the partner,
                            // because the partner's ends are elsewhere.
                            if (RvGeom.IsLineOnPoint(otherInfo.BoundLine, adjInfo.StartPoint, dAlwPnt, false))
                            {
                                adjInfo.StartConnectElemId = otherInfo.ElemId;
                            }
                        }
                        // End-to-start and end-to-end coincidence mirror the start tests and fill
                        // the partner's matching end the same way.
                        if (adjInfo.EndConnectElemId == ElementId.InvalidElementId
                            && RvGeom.IsEqualXYZ(adjInfo.EndPoint, otherInfo.StartPoint, dAlwPnt))
                        {
                            if (otherInfo.ModelType == SteelDefine.ModelType.Brace)
                            {
                                continue;
                            }
                            adjInfo.EndConnectElemId = otherInfo.ElemId;
                            if (adjInfo.ModelType != SteelDefine.ModelType.Brace)
                            {
                                otherInfo.StartConnectElemId = adjInfo.ElemId;
                            }
                        }
                        if (adjInfo.EndConnectElemId == ElementId.InvalidElementId
                            && RvGeom.IsEqualXYZ(adjInfo.EndPoint, otherInfo.EndPoint, dAlwPnt))
                        {
                            if (otherInfo.ModelType == SteelDefine.ModelType.Brace)
                            {
                                continue;
                            }
                            adjInfo.EndConnectElemId = otherInfo.ElemId;
                            if (adjInfo.ModelType != SteelDefine.ModelType.Brace)
                            {
                                otherInfo.EndConnectElemId = adjInfo.ElemId;
                            }
                        }
                        // For the end, the T-junction test is skipped only when this line is a
                        // Column. A Post end may land on any non-brace line that passed the
                        // earlier filters.
                        if (adjInfo.EndConnectElemId == ElementId.InvalidElementId
                            && adjInfo.ModelType != SteelDefine.ModelType.Column)
                        {
                            if (otherInfo.ModelType == SteelDefine.ModelType.Brace)
                            {
                                continue;
                            }

                            if (RvGeom.IsLineOnPoint(otherInfo.BoundLine, adjInfo.EndPoint, dAlwPnt, false))
                            {
                                adjInfo.EndConnectElemId = otherInfo.ElemId;
                            }
                        }
                        // Once both ends are set the inner loop stops, so the first qualifying
                        // partners in list order win.
                        if (adjInfo.StartConnectElemId != ElementId.InvalidElementId
                            && adjInfo.EndConnectElemId != ElementId.InvalidElementId)
                        {
                            break;
                        }
                    }
                }
            }

            // Sorted after the pre-link so both connect passes visit columns first, then girders
            // and beams, then posts, then braces, with lower levels before higher ones within each
            // group.
            AnalysisLineList.Sort(CompareAnalysisLineList);
            return AnalysisLineList.Count;
        }

        /// <summary>
        /// Orders by member rank (Column 0, Girder or Beam 1, Post 3, Brace 4, anything else 5),
        /// then ReferenceHeight ascending, then SizeHeight descending. Example: two girders on the
        /// same 3000 level with depths 900 and 600 sort the 900 first, and any post follows every
        /// girder whatever its height. Ties return 0, and List.Sort does not keep their original
        /// order.
        /// </summary>
        private static int CompareAnalysisLineList(AnalysisLineInfo a, AnalysisLineInfo b)
        {
            int nModel0 = 5;
            if (a.ModelType == SteelDefine.ModelType.Column)
            {
                nModel0 = 0;
            }
            else if (a.ModelType == SteelDefine.ModelType.Girder
                || a.ModelType == SteelDefine.ModelType.Beam)
            {
                nModel0 = 1;
            }
            else if (a.ModelType == SteelDefine.ModelType.Post)
            {
                nModel0 = 3;
            }
            else if (a.ModelType == SteelDefine.ModelType.Brace)
            {
                nModel0 = 4;
            }

            int nModel1 = 5;
            if (b.ModelType == SteelDefine.ModelType.Column)
            {
                nModel1 = 0;
            }
            else if (b.ModelType == SteelDefine.ModelType.Girder 
                || b.ModelType == SteelDefine.ModelType.Beam)
            {
                nModel1 = 1;
            }
            else if (b.ModelType == SteelDefine.ModelType.Post)
            {
                nModel1 = 3;
            }
            else if( b.ModelType == SteelDefine.ModelType.Brace)
            {
                nModel1 = 4;
            }

            if(nModel0 < nModel1)
            {
                return -1;
            }
            if( nModel0 > nModel1)
            {
                return 1;
            }

            // Heights go through RvGeom.CompareDouble, so levels within its tolerance count as
            // equal and fall through to the depth key.
            if (RvGeom.CompareDouble(a.ReferenceHeight, b.ReferenceHeight) < 0)
            {
                return -1;
            }
            if (RvGeom.CompareDouble(a.ReferenceHeight, b.ReferenceHeight) > 0)
            {
                return 1;
            }

            // Deeper sections come first: a larger SizeHeight returns -1.
            if (RvGeom.CompareDouble(a.SizeHeight, b.SizeHeight) > 0)
            {
                return -1;
            }
            if (RvGeom.CompareDouble(a.SizeHeight, b.SizeHeight) < 0)
            {
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Decides which member kinds an end of objModelType may snap to. Column or Post: anything
        /// but Brace, and a Column may not take a Post, though a Post may take a Column. Girder:
        /// anything but Brace, and Beam only when IsConnectionFromGirderToBeam is on. Beam:
        /// anything but Brace. Brace: anything but another Brace, and nothing at all when
        /// bBraceRelease is set. Any other objModelType returns false.
        /// </summary>
        public bool IsConnecModelType(SteelDefine.ModelType objModelType
            , SteelDefine.ModelType dstModelType, bool bBraceRelease = false)
        {
            if (objModelType == SteelDefine.ModelType.Column || objModelType == SteelDefine.ModelType.Post)
            {
                // 本柱・間柱対象
                if (dstModelType == SteelDefine.ModelType.Brace)
                {
                    return false;
                }
                else if (objModelType == SteelDefine.ModelType.Column
                    && dstModelType == SteelDefine.ModelType.Post)
                {
                    return false;
                }
            }
            else if (objModelType == SteelDefine.ModelType.Girder)
            {
                // 大梁対象
                if (dstModelType == SteelDefine.ModelType.Brace)
                {
                    return false;
                }
                if (!IsConnectionFromGirderToBeam && dstModelType == SteelDefine.ModelType.Beam)
                {
                    return false;
                }
            }
            else if (objModelType == SteelDefine.ModelType.Beam)
            {
                // 小梁対象
                if (dstModelType == SteelDefine.ModelType.Brace)
                {
                    return false;
                }
            }
            else if (objModelType == SteelDefine.ModelType.Brace)
            {
                // ブレース対象(材端固有の特殊処理)
                if (bBraceRelease)
                {
                    return false;
                }
                if (dstModelType == SteelDefine.ModelType.Brace)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Direction test between two member vectors, returning false when the pair counts as
        /// parallel. Girder or Beam pairs are flattened to XY, normalised and rejected when |cos|
        /// exceeds cos(dGirderParaAngle). Example with 5 degrees: the limit is about 0.9962, so
        /// beams 3 degrees apart (|cos| about 0.9986) are rejected while beams 10 degrees apart
        /// (about 0.9848) pass.
        /// </summary>
        public bool IsConnectModelVector(SteelDefine.ModelType objModelType
            , SteelDefine.ModelType dstModelType
            , XYZ objVec, XYZ dstVec, double dGirderParaAngle)
        {
            XYZ objDir = objVec;
            XYZ dstDir = dstVec;

            // 大梁小梁は平行ならば、つながない
            if (objModelType == SteelDefine.ModelType.Girder
                || objModelType == SteelDefine.ModelType.Beam)
            {
                if (dstModelType == SteelDefine.ModelType.Girder
                || dstModelType == SteelDefine.ModelType.Beam)
                {
                    objDir = new XYZ(objVec.X, objVec.Y, 0.0).Normalize();
                    dstDir = new XYZ(dstVec.X, dstVec.Y, 0.0).Normalize();
                    // Converts degrees to radians. The comparison below is made with a tolerance
                    // of 0.001.
                    double dGirderPara = Math.Cos((dGirderParaAngle) / 180.0 * Math.PI);
                    if (RvGeom.CompareDouble(Math.Abs(objDir.DotProduct(dstDir)), dGirderPara, 0.001) > 0)
                    {
                        return false;
                    }
                }
            }

            // 本柱と大梁小梁は平行ならばつながない
            if (objModelType == SteelDefine.ModelType.Column
                || objModelType == SteelDefine.ModelType.Post)
            {
                // A column or post is rejected only against a girder or beam whose vector is
                // parallel to its own, meaning |dot| equals 1 within 0.001, using the vectors as
                // passed in. Against another column or post no direction test is made at all.
                if (dstModelType == SteelDefine.ModelType.Girder
                    || dstModelType == SteelDefine.ModelType.Beam)
                {
                    if (RvGeom.CompareDouble(Math.Abs(objDir.DotProduct(dstDir)), 1.0, 0.001) == 0)
                    {
                        return false;
                    }
                }
            }
            else
            {
                // それ以外は平行ならばつながない
                if (RvGeom.CompareDouble(Math.Abs(objDir.DotProduct(dstDir)), 1.0, 0.001) == 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Snaps each open end in AnalysisLineList onto the best partner inside one transaction,
        /// reading endpoints from the document so moves made earlier in the pass are seen. Per-kind
        /// horizontal and vertical tolerances (C column, P post, G girder, B beam, V brace) bound
        /// the search, and the bConnect flags switch whole kinds off. dAlwEdge is the brace end
        /// snap radius and dGirderSnapAlw the girder-to-column radius, both passed through
        /// MmToFeet. Returns the number of lines with an end moved, or -1 on cancel; nRetryCnt only
        /// appears in progress text.
        /// </summary>
        public int ConnectAnalysisLineList2023(int nRetryCnt
            , double dAlwHorizC, double dAlwVertC, double dAlwHorizP, double dAlwVertP
            , double dAlwHorizG, double dAlwVertG, double dAlwHorizB, double dAlwVertB
            , double dAlwHorizV, double dAlwVertV
            , bool bConnectColm, bool bConnectPost, bool bConnectGirder, bool bConnectBeam, bool bConnectBrace
            , double dAlwEdge
            , double dGirderSnapAlw
            , double dGirderParaAng
            , string sTransTitle
            , bool bPrgBar = false
            , RvCommon.RvWindowHandle winHandle = null)
        {
            // An empty list returns 0 before any progress bar or transaction is created.
            if (AnalysisLineList.Count < 1)
            {
                return 0;
            }

            // The bar is sized to the list length and stepped once per line. Its cancel flag is
            // only polled inside the candidate loop.
            RvCommon.RvTreadProgressBar prgBar = null;
            if (bPrgBar)
            {
                prgBar = new RvCommon.RvTreadProgressBar();
                prgBar.SetInfo("解析 接続処理", "接続処理開始...", 0, AnalysisLineList.Count, 0, true);
                prgBar.Show(winHandle);
                prgBar.Message = string.Format("接続中 ･･･ (0／{0})", AnalysisLineList.Count);
                if (nRetryCnt > 0)
                {
                    prgBar.Message += string.Format(" 繰返処理回数({0})", nRetryCnt);
                }
                prgBar.SetRange(0, AnalysisLineList.Count(), 0);
                prgBar.StartDummySubProgress();
            }

            int nCountConnect = 0;
            // Every move in this pass shares this one transaction, so a cancel or an exception
            // undoes all of them. Connect ids already written to AnalysisLineList are left as they
            // are.
            Transaction tran = new Transaction(DbDoc, sTransTitle);
            try
            {
                tran.Start();
                for (int n = 0; n < AnalysisLineList.Count; n++)
                {
                    SteelDefine.ModelType mdelType = AnalysisLineList[n].ModelType;
                    if (prgBar != null)
                    {
                        // The label is only used in the progress message. RC kinds are listed, but
                        // InitAnalysisLineList has already folded them into Column, Girder or
                        // Beam.
                        string strType = "未設定";
                        if (mdelType == SteelDefine.ModelType.Column
                            || mdelType == SteelDefine.ModelType.RCColumn)
                        {
                            strType = "本柱";
                        }
                        else if (mdelType == SteelDefine.ModelType.Post)
                        {
                            strType = "間柱";
                        }
                        else if (mdelType == SteelDefine.ModelType.Girder
                            || mdelType == SteelDefine.ModelType.RCGirder)
                        {
                            strType = "大梁";
                        }
                        else if (mdelType == SteelDefine.ModelType.Beam)
                        {
                            strType = "小梁";
                        }
                        else
                        {
                            strType = "ブレース";
                        }

                        long lId = AnalysisLineList[n].AnalysisId.Value;
                        prgBar.Message = string.Format("接続中 ･･･ [{0} ID:{1}]  ({2}／{3}), 接続数[{4}]",
                            strType, lId, n + 1, AnalysisLineList.Count, nCountConnect);
                        if(nRetryCnt > 0)
                        {
                            prgBar.Message += string.Format(", 繰返処理回数({0})", nRetryCnt);
                        }
                        prgBar.Step();
                    }

                    // Tolerances and on/off switches are picked by kind. Anything that is not
                    // Column, Post, Girder or Beam (or their RC forms) uses the brace pair and the
                    // brace switch.
                    double dAlwHoriz, dAlwVert;
                    if (mdelType == SteelDefine.ModelType.Column
                        || mdelType == SteelDefine.ModelType.RCColumn)
                    {
                        if (!bConnectColm)
                        {
                            continue;
                        }
                        dAlwHoriz = dAlwHorizC;
                        dAlwVert = dAlwVertC;
                    }
                    else if (mdelType == SteelDefine.ModelType.Post)
                    {
                        if (!bConnectPost)
                        {
                            continue;
                        }
                        dAlwHoriz = dAlwHorizP;
                        dAlwVert = dAlwVertP;
                    }
                    else if (mdelType == SteelDefine.ModelType.Girder
                        || mdelType == SteelDefine.ModelType.RCGirder)
                    {
                        if (!bConnectGirder)
                        {
                            continue;
                        }
                        dAlwHoriz = dAlwHorizG;
                        dAlwVert = dAlwVertG;
                    }
                    else if (mdelType == SteelDefine.ModelType.Beam)
                    {
                        if (!bConnectBeam)
                        {
                            continue;
                        }
                        dAlwHoriz = dAlwHorizB;
                        dAlwVert = dAlwVertB;
                    }
                    else
                    {
                        if (!bConnectBrace)
                        {
                            continue;
                        }
                        dAlwHoriz = dAlwHorizV;
                        dAlwVert = dAlwVertV;
                    }

                    // nConnected marks which of the two ends (NODE.START, NODE.END) snapped in
                    // this pass. The line is counted once if either did.
                    int[] nConnected = new int[(int)SteelCommandFramingGirder.NODE.MAX] { 0, 0 };
                    for (int p = 0; p < (int)SteelCommandFramingGirder.NODE.MAX; p++)
                    {
                        XYZ ptEnd;
                        XYZ[] ptEndPoints = new XYZ[(int)SteelCommandFramingGirder.NODE.MAX] { XYZ.Zero, XYZ.Zero };

                        // The analytical element is re-read for each end, because snapping the
                        // start changes the geometry the end search begins from.
                        Autodesk.Revit.DB.Structure.AnalyticalElement analysisElem
                            = DbDoc.GetElement(AnalysisLineList[n].AnalysisId) as Autodesk.Revit.DB.Structure.AnalyticalElement;
                        if (!RvGeom.GetAnalyticalPoint(analysisElem, out ptEndPoints[0], out ptEndPoints[1]))
                        {
                            continue;
                        }
                        // A line collapsed to a point has no direction, so this end is skipped.
                        if (RvGeom.IsEqualXYZ(ptEndPoints[0], ptEndPoints[1], RvGeom.AlwPnt))
                        {
                            continue;
                        }

                        XYZ adjDir = RvGeom.GetVector(ptEndPoints[0], ptEndPoints[1]);
                        Autodesk.Revit.DB.Structure.AnalyticalElementSelector selEd;
                        // An end that already has a partner keeps it. The partner may come from
                        // the pre-link, or from this line having been the column partner of an
                        // earlier line.
                        if (p == (int)SteelCommandFramingGirder.NODE.START)
                        {
                            if (AnalysisLineList[n].StartConnectElemId != ElementId.InvalidElementId)
                            {
                                continue;
                            }
                            ptEnd = ptEndPoints[(int)SteelCommandFramingGirder.NODE.START];
                            selEd = Autodesk.Revit.DB.Structure.AnalyticalElementSelector.StartPoint;
                        }
                        else
                        {
                            if (AnalysisLineList[n].EndConnectElemId != ElementId.InvalidElementId)
                            {
                                continue;
                            }
                            ptEnd = ptEndPoints[(int)SteelCommandFramingGirder.NODE.END];
                            selEd = Autodesk.Revit.DB.Structure.AnalyticalElementSelector.EndPoint;
                        }
                        Autodesk.Revit.DB.Line adjLine = Autodesk.Revit.DB.Line.CreateBound(ptEndPoints[0], ptEndPoints[1]);

                        // Two competing results are tracked. nIdxClosedOtherInfo and ptClosedOther
                        // hold a direct end snap (a brace to a candidate end, or a girder or beam
                        // to a column's end). nIdxClosedAdjInfo and ptClosedNewer hold the nearest
                        // projection onto another line. The direct snap wins when both exist.
                        int nIdxClosedAdjInfo = -1;
                        int nIdxClosedOtherInfo = -1;
                        // Starts effectively unbounded, so the first projection that passes the
                        // tolerance tests becomes the best, and every later one must be no
                        // farther.
                        double dMinDistance = RvGeom.MmToFeet(double.MaxValue);
                        double dMinDistanceEdge = RvGeom.MmToFeet(dAlwEdge);
                        double dMinDistanceGirder = RvGeom.MmToFeet(dGirderSnapAlw);
                        XYZ ptClosedOther = XYZ.Zero;
                        XYZ ptClosedNewer = XYZ.Zero;
                        SteelDefine.ModelType oldType = SteelDefine.ModelType.None;
                        SteelDefine.ModelType newType = SteelDefine.ModelType.None;
                        for (int nn = 0; nn < AnalysisLineList.Count; nn++)
                        {
                            if (  prgBar != null && prgBar.Canceled == true)
                            {
                                tran.RollBack();
                                prgBar.StopDummySubProgress();
                                prgBar.Close();
                                return -1;
                            }

                            if( n == nn)
                            {
                                continue;
                            }
                            SteelDefine.ModelType otherModelType = AnalysisLineList[nn].ModelType;
                            if (!IsConnecModelType(mdelType, otherModelType))
                            {
                                continue;
                            }
                            XYZ otherPtStart, otherPtEnd;
                            if (!RvGeom.GetAnalyticalPoint(DbDoc.GetElement(AnalysisLineList[nn].AnalysisId)
                                as Autodesk.Revit.DB.Structure.AnalyticalElement, out otherPtStart, out otherPtEnd))
                            {
                                continue;
                            }
                            // Box filter: a candidate is dropped when both of its endpoints lie
                            // beyond the same face of a box centred on ptEnd, ±dAlwHoriz in X and
                            // Y and ±dAlwVert in Z. Example with ptEnd.Z = 10 and dAlwVert = 0.5:
                            // a line from Z 11 to 12 is dropped, while a line from 9 to 12 crosses
                            // the band and is kept.
                            if (RvGeom.CompareDouble(otherPtStart.Z, ptEnd.Z + dAlwVert) > 0
                                && RvGeom.CompareDouble(otherPtEnd.Z, ptEnd.Z + dAlwVert) > 0)
                            {
                                continue;
                            }
                            if (RvGeom.CompareDouble(otherPtStart.Z, ptEnd.Z - dAlwVert) < 0
                                && RvGeom.CompareDouble(otherPtEnd.Z, ptEnd.Z - dAlwVert) < 0)
                            {
                                continue;
                            }
                            if (RvGeom.CompareDouble(otherPtStart.X, ptEnd.X + dAlwHoriz) > 0
                                && RvGeom.CompareDouble(otherPtEnd.X, ptEnd.X + dAlwHoriz) > 0)
                            {
                                continue;
                            }
                            if (RvGeom.CompareDouble(otherPtStart.X, ptEnd.X - dAlwHoriz) < 0
                                && RvGeom.CompareDouble(otherPtEnd.X, ptEnd.X - dAlwHoriz) < 0)
                            {
                                continue;
                            }
                            if (RvGeom.CompareDouble(otherPtStart.Y, ptEnd.Y + dAlwHoriz) > 0
                                && RvGeom.CompareDouble(otherPtEnd.Y, ptEnd.Y + dAlwHoriz) > 0)
                            {
                                continue;
                            }
                            if (RvGeom.CompareDouble(otherPtStart.Y, ptEnd.Y - dAlwHoriz) < 0
                                && RvGeom.CompareDouble(otherPtEnd.Y, ptEnd.Y - dAlwHoriz) < 0)
                            {
                                continue;
                            }
                            XYZ otherDir = RvGeom.GetVector(otherPtStart, otherPtEnd);
                            if (!IsConnectModelVector(mdelType, otherModelType, adjDir, otherDir, dGirderParaAng))
                            {
                                continue;
                            }

                            // Proceeds only when neither candidate endpoint lies on this line, or
                            // when ptEnd coincides with one of them. A member that already meets
                            // this line somewhere else is passed over.
                            IntersectionResult irStP = adjLine.Project(otherPtStart);
                            IntersectionResult irEdP = adjLine.Project(otherPtEnd);
                            if ((!RvGeom.IsZero(irStP.Distance) && !RvGeom.IsZero(irEdP.Distance))
                                || RvGeom.IsEqualXYZ(ptEnd, otherPtStart, RvGeom.AlwPnt)
                                || RvGeom.IsEqualXYZ(ptEnd, otherPtEnd, RvGeom.AlwPnt))
                            {
                                // Braces take the first candidate endpoint, start then end, within
                                // dMinDistanceEdge. The radius then shrinks to that distance, but
                                // the break below leaves the scan at once, so the first hit in
                                // list order is kept.
                                if (mdelType == SteelDefine.ModelType.Brace)
                                {
                                    // スナップ点がBrace通り芯からaewの範囲
                                    // やや甘くなっているのはブレースの端点が通り芯にうまく重ならないことに対応
                                    for (int nnn = 0; nnn < (int)SteelCommandFramingGirder.NODE.MAX; nnn++)
                                    {
                                        XYZ otherPt = (nnn == 0) ? otherPtStart : otherPtEnd;
                                        double dDistance = RvGeom.MmToFeet(ptEnd.DistanceTo(otherPt));
                                        if (RvGeom.CompareDouble(dDistance, dMinDistanceEdge, RvGeom.AlwPnt) <= 0)
                                        {
                                            nIdxClosedOtherInfo = nn;
                                            dMinDistanceEdge = dDistance;
                                            ptClosedOther = RvGeom.MmToFeet(otherPt);
                                            newType = otherModelType;
                                            break;
                                        }
                                    }

                                }
                                if (mdelType == SteelDefine.ModelType.Girder
                                    || mdelType == SteelDefine.ModelType.Beam)
                                {
                                    // Girders and beams snap to a column or post by the
                                    // candidate's end point only, within dMinDistanceGirder. The
                                    // distance goes into dMinDistanceEdge, so after the scan it
                                    // becomes the snap distance checked below.
                                    if (AnalysisLineList[nn].ModelType == SteelDefine.ModelType.Column
                                        || AnalysisLineList[nn].ModelType == SteelDefine.ModelType.Post)
                                    {
                                        // 大梁小梁対象は接続する本柱が言わば壁付きの本柱なのでDistace取得をEndから
                                        double dDistance = RvGeom.MmToFeet(ptEnd.DistanceTo(otherPtEnd));
                                        if (RvGeom.CompareDouble(dDistance, dMinDistanceGirder, RvGeom.AlwPnt) <= 0)
                                        {
                                            nIdxClosedOtherInfo = nn;
                                            dMinDistanceEdge = dDistance;
                                            ptClosedOther = RvGeom.MmToFeet(otherPtEnd);
                                            newType = otherModelType;
                                        }
                                    }
                                }
                                // Any direct snap ends the candidate scan immediately, before the
                                // projection search for this candidate.
                                if (nIdxClosedOtherInfo >= 0)
                                {
                                    break;
                                }

                                // Otherwise ptEnd is projected onto the candidate's segment. The
                                // foot must be no farther than the best so far, within dAlwVert
                                // vertically and dAlwHoriz horizontally, and must not coincide
                                // with this line's opposite end.
                                IntersectionResult irOther = Autodesk.Revit.DB.Line.CreateBound(otherPtStart, otherPtEnd).Project(ptEnd);
                                if (irOther == null)
                                {
                                    continue;
                                }

                                double distOther = RvGeom.MmToFeet(irOther.Distance);
                                if (RvGeom.CompareDouble(distOther, dMinDistance) <= 0
                                    && RvGeom.CompareDouble(Math.Abs(irOther.XYZPoint.Z - ptEnd.Z), dAlwVert) <= 0)
                                {
                                    XYZ noZ = new XYZ(irOther.XYZPoint.X, irOther.XYZPoint.Y, 0.0);
                                    XYZ noZ_En = new XYZ(ptEnd.X, ptEnd.Y, 0.0);
                                    if (RvGeom.CompareDouble(noZ.DistanceTo(noZ_En), dAlwHoriz) <= 0
                                        && !RvGeom.IsEqualXYZ(ptEndPoints[(p + 1) % 2], irOther.XYZPoint, RvGeom.AlwPnt))
                                    {
                                        // For a column or post meeting another, the foot must lie
                                        // on the candidate's far half. Moving a start needs the
                                        // foot nearer the candidate's end, and moving an end needs
                                        // it nearer the candidate's start, so stacked members join
                                        // end to start and do not cut into the middle of another.
                                        if ((mdelType == SteelDefine.ModelType.Column
                                            || mdelType == SteelDefine.ModelType.Post)
                                            && (otherModelType == SteelDefine.ModelType.Column
                                            || otherModelType == SteelDefine.ModelType.Post))
                                        {
                                            // 本柱と本柱限定の処理
                                            // 2点間に割り込む通り芯に負付かない
                                            double objToStPoint = otherPtStart.DistanceTo(irOther.XYZPoint);
                                            double objToEdPoint = otherPtEnd.DistanceTo(irOther.XYZPoint);
                                            if (p == (int)SteelCommandFramingGirder.NODE.START)
                                            {
                                                if (RvGeom.CompareDouble(objToStPoint, objToEdPoint) < 0)
                                                {
                                                    // 始端に対し
                                                    // 他部材始点が終点より始端の方が近い
                                                    // 割り込みしているので無視
                                                    continue;
                                                }
                                            }
                                            else
                                            {
                                                if (RvGeom.CompareDouble(objToStPoint, objToEdPoint) > 0)
                                                {
                                                    // 終端に対し
                                                    // 他部材始点が終点より終端の方が近い
                                                    // 割り込みしているので無視
                                                    continue;
                                                }
                                            }

                                        }

                                        // 他部材始点が移動部材終端よりも大きい場合のみなら、判定を止めない
                                        // 要は小さい場合は、やり直し
                                        if (RvGeom.CompareDouble(ptEndPoints[(p + 1) % 2].DistanceTo(irOther.XYZPoint), irOther.Distance) > 0)
                                        {
                                            nIdxClosedAdjInfo = nn;

                                            // 距離は補正前のほうが遠くにあったので、スナップ距離再取得
                                            dMinDistance = RvGeom.MmToFeet(irOther.Distance);

                                            ptClosedNewer = RvGeom.MmToFeet(irOther.XYZPoint);
                                            oldType = otherModelType;
                                            // A column reaching a column stops at the first such
                                            // hit. Other kinds keep scanning for a closer
                                            // projection.
                                            if (mdelType == SteelDefine.ModelType.Column
                                            && oldType == SteelDefine.ModelType.Column)
                                            {
                                                // 貫通先の本柱は無視する
                                                break;
                                            }
                                            else
                                            {
                                                continue;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // A direct snap overrides any projection result, including its distance
                        // and partner.
                        if (nIdxClosedOtherInfo >= 0)
                        {
                            nIdxClosedAdjInfo = nIdxClosedOtherInfo;
                            dMinDistance = dMinDistanceEdge;
                            ptClosedNewer = ptClosedOther;
                            oldType = newType;
                        }

                        // No partner, or a distance of zero because the end already touches,
                        // leaves the end where it is.
                        if (nIdxClosedAdjInfo == -1 || RvGeom.IsZero(dMinDistance))
                        {
                            // 見つからなかった
                            continue;
                        }

                        // Moves the end to the chosen point. If RvGeom refuses, no connection is
                        // recorded and the end counts as not connected.
                        if (!RvGeom.SetAnalyticalMemberLine(DbDoc, analysisElem, selEd, ptClosedNewer))
                        {
                            continue;
                        }

                        if (p == (int)SteelCommandFramingGirder.NODE.START)
                        {
                            AnalysisLineList[n].StartConnectElemId = AnalysisLineList[nIdxClosedAdjInfo].ElemId;
                        }
                        else
                        {
                            AnalysisLineList[n].EndConnectElemId = AnalysisLineList[nIdxClosedAdjInfo].ElemId;
                        }

                        // 相手
                        if (AnalysisLineList[n].ModelType == SteelDefine.ModelType.Column
                            && AnalysisLineList[nIdxClosedAdjInfo].ModelType == SteelDefine.ModelType.Column)
                        {
                            // どの部材でも、移動しない側の本柱は新しく接続した本柱部材なので、接続情報を更新する・・
                            if (p == (int)SteelCommandFramingGirder.NODE.START)
                            {
                                AnalysisLineList[nIdxClosedAdjInfo].EndConnectElemId = AnalysisLineList[n].ElemId;
                            }
                            else
                            {
                                AnalysisLineList[nIdxClosedAdjInfo].StartConnectElemId = AnalysisLineList[n].ElemId;
                            }
                        }

                        nConnected[p] = 1;
                    }

                    // Runs once per line through DbApp, so this method relies on the application
                    // having been passed to the constructor.
                    DbApp.PurgeReleasedAPIObjects();

                    if (nConnected[0] == 1 || nConnected[1] == 1)
                    {
                        ++nCountConnect;
                    }
                }

                tran.Commit();
            }
            catch
            {
                // Any exception rolls back the whole pass. The method still closes the progress
                // bar and returns the count reached before the failure.
                tran.RollBack();
            }
            finally
            {
                if (tran != null)
                {
                    tran.Dispose();
                }
            }

            if (prgBar != null)
            {
                prgBar.StopDummySubProgress();
                prgBar.Close();
            }

            return nCountConnect;
        }

        /// <summary>
        /// Runs the same search as ConnectAnalysisLineList2023, but each snap has its own
        /// transaction and moves the end with RvGeom.SetAnalyticalNodeOffset. The cached
        /// StartPoint, EndPoint and BoundLine of both lines are refreshed from the document around
        /// every snap. Because snaps commit one at a time, a cancel returns -1 and the snaps
        /// already made stay. Returns the number of lines with an end snapped.
        /// </summary>
        public int ConnectAnalysisLineList(
            double dAlwHorizC, double dAlwVertC, double dAlwHorizP, double dAlwVertP
            , double dAlwHorizG, double dAlwVertG, double dAlwHorizB, double dAlwVertB
            , double dAlwHorizV, double dAlwVertV
            , bool bConnectColm, bool bConnectPost, bool bConnectGirder, bool bConnectBeam, bool bConnectBrace
            , double dAlwEdge
            , double dGirderSnapAlw
            , double dGirderParaAng
            , string sTransTitle
            , bool bPrgBar = false
            , RvCommon.RvWindowHandle winHandle = null)
        {
            // An empty list returns 0 before any progress bar is shown.
            if (AnalysisLineList.Count < 1)
            {
                return 0;
            }
            int nCountConnect = 0;


            // The bar steps once per line and shows only the position in the list. Cancel is
            // polled in the candidate loop.
            RvCommon.RvTreadProgressBar prgBar = null;
            if (bPrgBar)
            {
                prgBar = new RvCommon.RvTreadProgressBar();
                prgBar.SetInfo("解析線分 全部材一括接続処理", "接続処理開始...", 0, AnalysisLineList.Count, 0, true);
                prgBar.Show(winHandle);
                prgBar.Message = string.Format("解析線分 接続中 ･･･ (0／{0})", AnalysisLineList.Count);
                prgBar.SetRange(0, AnalysisLineList.Count(), 0);
                prgBar.StartDummySubProgress();
            }

            for (int n = 0; n < AnalysisLineList.Count; n++)
            {
                if (prgBar != null)
                {
                    prgBar.Message = string.Format("解析線分 接続中 ･･･ ({0}／{1})", n + 1, AnalysisLineList.Count);
                    prgBar.Step();
                }

                SteelDefine.ModelType mdelType = AnalysisLineList[n].ModelType;

                // Only Column, Post, Girder and Beam have their own tolerances. Every other kind
                // takes the brace pair and the brace switch.
                double dAlwHoriz, dAlwVert;
                if (mdelType == SteelDefine.ModelType.Column)
                {
                    if (!bConnectColm)
                    {
                        // 接続しないチェックがある場合
                        continue;
                    }
                    dAlwHoriz = dAlwHorizC;
                    dAlwVert = dAlwVertC;
                }
                else if (mdelType == SteelDefine.ModelType.Post)
                {
                    if (!bConnectPost)
                    {
                        continue;
                    }
                    dAlwHoriz = dAlwHorizP;
                    dAlwVert = dAlwVertP;
                }
                else if (mdelType == SteelDefine.ModelType.Girder)
                {
                    if (!bConnectGirder)
                    {
                        continue;
                    }
                    dAlwHoriz = dAlwHorizG;
                    dAlwVert = dAlwVertG;
                }
                else if (mdelType == SteelDefine.ModelType.Beam)
                {
                    if (!bConnectBeam)
                    {
                        continue;
                    }
                    dAlwHoriz = dAlwHorizB;
                    dAlwVert = dAlwVertB;
                }
                else
                {
                    if (!bConnectBrace)
                    {
                        continue;
                    }
                    dAlwHoriz = dAlwHorizV;
                    dAlwVert = dAlwVertV;
                }

                int[] nConnected = new int[(int)SteelCommandFramingGirder.NODE.MAX] { 0, 0 };
                for (int p = 0; p < (int)SteelCommandFramingGirder.NODE.MAX; p++)
                {
                    XYZ pt, ptOpposite;
                    XYZ ptEnAdj, ptStAdj;

                    Autodesk.Revit.DB.Structure.AnalyticalElement analysisElem
                        = DbDoc.GetElement(AnalysisLineList[n].AnalysisId) as Autodesk.Revit.DB.Structure.AnalyticalElement;
                    // The current line's cache is refreshed first. A move made while handling its
                    // start is then visible when its end is handled, and to later lines that use
                    // it as a candidate.
                    if (RvGeom.GetAnalyticalPoint(analysisElem, out ptStAdj, out ptEnAdj))
                    {
                        AnalysisLineList[n].StartPoint = ptStAdj;
                        AnalysisLineList[n].EndPoint = ptEnAdj;
                        if (RvGeom.IsEqualXYZ(ptStAdj, ptEnAdj, RvGeom.AlwPnt))
                        {
                            continue;
                        }
                        AnalysisLineList[n].BoundLine = Autodesk.Revit.DB.Line.CreateBound(ptStAdj, ptEnAdj);
                    }
                    else
                    {
                        continue;
                    }

                    XYZ dirAdj = RvGeom.GetVector(ptStAdj, ptEnAdj);
                    Autodesk.Revit.DB.Structure.AnalyticalElementSelector selEd;
                    if (p == (int)SteelCommandFramingGirder.NODE.START)
                    {
                        if (AnalysisLineList[n].StartConnectElemId != ElementId.InvalidElementId)
                        {
                            continue;
                        }
                        pt = ptStAdj;
                        ptOpposite = ptEnAdj;
                        selEd = Autodesk.Revit.DB.Structure.AnalyticalElementSelector.StartPoint;
                    }
                    else
                    {
                        if (AnalysisLineList[n].EndConnectElemId != ElementId.InvalidElementId)
                        {
                            continue;
                        }
                        pt = ptEnAdj;
                        ptOpposite = ptStAdj;
                        selEd = Autodesk.Revit.DB.Structure.AnalyticalElementSelector.EndPoint;
                    }

                    // snapPoint is the current end position passed through MmToFeet.
                    // SetAnalyticalNodeOffset receives it together with the chosen target point.
                    XYZ snapPoint = RvGeom.MmToFeet(pt);

                    int nIdxClosedAdjInfo = -1;
                    int nIdxClosedOtherInfo = -1;
                    double closestDist = RvGeom.MmToFeet(double.MaxValue);
                    double dMinDistanceEdge = RvGeom.MmToFeet(dAlwEdge);
                    double dMinDistanceGirder = RvGeom.MmToFeet(dGirderSnapAlw);
                    XYZ ptClosedOther = XYZ.Zero;
                    XYZ ptClosedNewer = XYZ.Zero;
                    SteelDefine.ModelType oldType = SteelDefine.ModelType.None;
                    SteelDefine.ModelType newType = SteelDefine.ModelType.None;
                    for (int nn = 0; nn < AnalysisLineList.Count; nn++)
                    {
                        if (prgBar != null && prgBar.Canceled == true)
                        {
                            prgBar.StopDummySubProgress();
                            prgBar.Close();
                            return -1;
                        }

                        if (n == nn)
                        {
                            continue;
                        }
                        SteelDefine.ModelType otherModelType = AnalysisLineList[nn].ModelType;
                        if (!IsConnecModelType(mdelType, otherModelType))
                        {
                            continue;
                        }

                        XYZ otherPtStart, otherPtEnd;
                        // Candidates are refreshed from the document too. If reading fails, the
                        // cached points and BoundLine from the last successful read are used
                        // instead.
                        if (RvGeom.GetAnalyticalPoint(DbDoc.GetElement(AnalysisLineList[nn].AnalysisId)
                            as Autodesk.Revit.DB.Structure.AnalyticalElement, out otherPtStart, out otherPtEnd))
                        {
                            AnalysisLineList[nn].StartPoint = otherPtStart;
                            AnalysisLineList[nn].EndPoint = otherPtEnd;

                            if (RvGeom.IsEqualXYZ(otherPtStart, otherPtEnd, RvGeom.AlwPnt))
                            {
                                continue;
                            }
                            AnalysisLineList[nn].BoundLine = Autodesk.Revit.DB.Line.CreateBound(otherPtStart, otherPtEnd);
                        }
                        otherPtStart = AnalysisLineList[nn].StartPoint;
                        otherPtEnd = AnalysisLineList[nn].EndPoint;

                        // Applies the same box rejection as the other pass, centred on pt, with
                        // this line's kind tolerances.
                        if (RvGeom.CompareDouble(otherPtStart.Z, pt.Z + dAlwVert) > 0
                            && RvGeom.CompareDouble(otherPtEnd.Z, pt.Z + dAlwVert) > 0)
                        {
                            continue;
                        }
                        if (RvGeom.CompareDouble(otherPtStart.Z, pt.Z - dAlwVert) < 0
                            && RvGeom.CompareDouble(otherPtEnd.Z, pt.Z - dAlwVert) < 0)
                        {
                            continue;
                        }
                        if (RvGeom.CompareDouble(otherPtStart.X, pt.X + dAlwHoriz) > 0
                            && RvGeom.CompareDouble(otherPtEnd.X, pt.X + dAlwHoriz) > 0)
                        {
                            continue;
                        }
                        if (RvGeom.CompareDouble(otherPtStart.X, pt.X - dAlwHoriz) < 0
                            && RvGeom.CompareDouble(otherPtEnd.X, pt.X - dAlwHoriz) < 0)
                        {
                            continue;
                        }
                        if (RvGeom.CompareDouble(otherPtStart.Y, pt.Y + dAlwHoriz) > 0
                            && RvGeom.CompareDouble(otherPtEnd.Y, pt.Y + dAlwHoriz) > 0)
                        {
                            continue;
                        }
                        if (RvGeom.CompareDouble(otherPtStart.Y, pt.Y - dAlwHoriz) < 0
                            && RvGeom.CompareDouble(otherPtEnd.Y, pt.Y - dAlwHoriz) < 0)
                        {
                            continue;
                        }
                        XYZ otherDir = RvGeom.GetVector(otherPtStart, otherPtEnd);
                        if (!IsConnectModelVector(mdelType, otherModelType, dirAdj, otherDir, dGirderParaAng))
                        {
                            continue;
                        }

                        // Projects onto the refreshed BoundLine of the current line. A candidate
                        // is kept only if both of its ends are off this line, or if it shares pt.
                        IntersectionResult irStP = AnalysisLineList[n].BoundLine.Project(otherPtStart);
                        IntersectionResult irEdP = AnalysisLineList[n].BoundLine.Project(otherPtEnd);
                        if ((!RvGeom.IsZero(irStP.Distance) && !RvGeom.IsZero(irEdP.Distance))
                            || RvGeom.IsEqualXYZ(pt, otherPtStart, RvGeom.AlwPnt)
                            || RvGeom.IsEqualXYZ(pt, otherPtEnd, RvGeom.AlwPnt))
                        {
                            // Both candidate endpoints are tested, and the later one wins when it
                            // is not farther. For a brace, a candidate's end can therefore replace
                            // its start as the snap target.
                            if (mdelType == SteelDefine.ModelType.Brace)
                            {
                                // スナップ点がBrace通り芯からaewの範囲。

                                // やや甘くなっているのはブレースの端点が通り芯にうまく重ならないことに対応
                                double dDistance = RvGeom.MmToFeet(pt.DistanceTo(otherPtStart));
                                if (RvGeom.CompareDouble(dDistance, dMinDistanceEdge) <= 0)
                                {
                                    nIdxClosedOtherInfo = nn;
                                    dMinDistanceEdge = dDistance;
                                    ptClosedOther = RvGeom.MmToFeet(otherPtStart);
                                    newType = otherModelType;
                                }
                                dDistance = RvGeom.MmToFeet(pt.DistanceTo(otherPtEnd));
                                if (RvGeom.CompareDouble(dDistance, dMinDistanceEdge) <= 0)
                                {
                                    nIdxClosedOtherInfo = nn;
                                    dMinDistanceEdge = dDistance;
                                    ptClosedOther = RvGeom.MmToFeet(otherPtEnd);
                                    newType = otherModelType;
                                }
                            }
                            // For a girder or beam meeting a column or post, only the candidate's
                            // end point is tried, within dMinDistanceGirder.
                            if ((mdelType == SteelDefine.ModelType.Girder
                                || mdelType == SteelDefine.ModelType.Beam)
                                && (AnalysisLineList[nn].ModelType == SteelDefine.ModelType.Column
                                || AnalysisLineList[nn].ModelType == SteelDefine.ModelType.Post))
                            {
                                // 大梁小梁対象
                                // 大梁小梁は移動しない側に本柱があるのみとする・・それ以外は無視
                                double dDistance = RvGeom.MmToFeet(pt.DistanceTo(otherPtEnd));
                                if (RvGeom.CompareDouble(dDistance, dMinDistanceGirder) <= 0)
                                {
                                    nIdxClosedOtherInfo = nn;
                                    dMinDistanceEdge = dDistance;
                                    ptClosedOther = RvGeom.MmToFeet(otherPtEnd);
                                    newType = otherModelType;
                                }
                            }
                            // A direct snap stops the scan; a projection does not unless it is
                            // column to column.
                            if (nIdxClosedOtherInfo >= 0)
                            {
                                break;
                            }

                            // Projects pt onto the candidate's cached segment. The acceptance
                            // tests below match the other pass: no farther than the best, within
                            // both tolerances, and not on the opposite end.
                            IntersectionResult irOther = AnalysisLineList[nn].BoundLine.Project(pt);
                            if (irOther == null)
                            {
                                continue;
                            }

                            double distOther = RvGeom.MmToFeet(irOther.Distance);
                            if (RvGeom.CompareDouble(distOther, closestDist) <= 0
                                && RvGeom.CompareDouble(Math.Abs(irOther.XYZPoint.Z - pt.Z), dAlwVert) <= 0)
                            {
                                XYZ noZ = new XYZ(irOther.XYZPoint.X, irOther.XYZPoint.Y, 0.0);
                                XYZ noZ_En = new XYZ(pt.X, pt.Y, 0.0);
                                if (RvGeom.CompareDouble(noZ.DistanceTo(noZ_En), dAlwHoriz) <= 0
                                    && !RvGeom.IsEqualXYZ(ptOpposite, irOther.XYZPoint, RvGeom.AlwPnt))
                                {
                                    // Applies the same far-half rule for stacked columns and
                                    // posts, using the candidate's refreshed cached endpoints.
                                    if ((mdelType == SteelDefine.ModelType.Column
                                        || mdelType == SteelDefine.ModelType.Post)
                                        && (otherModelType == SteelDefine.ModelType.Column
                                        || otherModelType == SteelDefine.ModelType.Post))
                                    {
                                        // 本柱と本柱限定の処理
                                        // 2点間に割り込む通り芯に負付かない
                                        double objToStPoint = AnalysisLineList[nn].StartPoint.DistanceTo(irOther.XYZPoint);
                                        double objToEdPoint = AnalysisLineList[nn].EndPoint.DistanceTo(irOther.XYZPoint);
                                        if (p == (int)SteelCommandFramingGirder.NODE.START)
                                        {
                                            if (RvGeom.CompareDouble(objToStPoint, objToEdPoint) < 0)
                                            {
                                                // 始端に対し
                                                // 他部材始点が終点より始端の方が近い
                                                // 割り込みしているので無視
                                                continue;
                                            }
                                        }
                                        else
                                        {
                                            if (RvGeom.CompareDouble(objToStPoint, objToEdPoint) > 0)
                                            {
                                                // 終端に対し
                                                // 他部材始点が終点より終端の方が近い
                                                // 割り込みしているので無視
                                                continue;
                                            }
                                        }

                                    }

                                    // 他部材始点が移動部材終端よりも大きい場合のみなら、判定を止めない
                                    // 要は小さい場合は、やり直し
                                    if (RvGeom.CompareDouble(ptOpposite.DistanceTo(irOther.XYZPoint), irOther.Distance) > 0)
                                    {
                                        nIdxClosedAdjInfo = nn;

                                        // 距離は補正前のほうが遠くにあったので、スナップ距離再取得
                                        closestDist = RvGeom.MmToFeet(irOther.Distance);

                                        ptClosedNewer = RvGeom.MmToFeet(irOther.XYZPoint);
                                        oldType = otherModelType;
                                        if (mdelType == SteelDefine.ModelType.Column
                                        && oldType == SteelDefine.ModelType.Column)
                                        {
                                            // 貫通先の本柱は無視する
                                            break;
                                        }
                                        else
                                        {
                                            continue;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // As in the other pass, a direct end snap overrides the projection choice.
                    if (nIdxClosedOtherInfo >= 0)
                    {
                        nIdxClosedAdjInfo = nIdxClosedOtherInfo;
                        closestDist = dMinDistanceEdge;
                        ptClosedNewer = ptClosedOther;
                        oldType = newType;
                    }

                    // Nothing found, or already touching at distance zero, leaves this end
                    // unchanged.
                    if (nIdxClosedAdjInfo == -1 || RvGeom.IsZero(closestDist))
                    {
                        // 見つからなかった
                        continue;
                    }

                    Autodesk.Revit.DB.Structure.AnalyticalElement objAnalisysLine
                        = DbDoc.GetElement(AnalysisLineList[n].AnalysisId) as Autodesk.Revit.DB.Structure.AnalyticalElement;
                    bool bRet = false;
                    // Each snap is its own transaction with a warning swallower attached, so Revit
                    // warnings from the move are handled without stopping it. An exception or a
                    // false return skips this end and records no link.
                    using (Transaction subOffset = new Transaction(DbDoc, sTransTitle))
                    {
                        try
                        {
                            subOffset.Start();
                            RvCommon.RvCommonFuncs.CreateTransactionWarningSwallower(subOffset,
                                1,
                                SteelLogOut.Instance, null);
                            bRet = RvGeom.SetAnalyticalNodeOffset(DbDoc, objAnalisysLine, selEd, snapPoint, ptClosedNewer);
                            subOffset.Commit();
                        }
                        catch
                        {
                            subOffset.RollBack();
                            continue;
                        }
                        if (!bRet)
                        {
                            continue;
                        }
                    }


                    // The moved line is re-read so its cache and recorded partner reflect the
                    // committed geometry. If that read fails, the end is still marked in
                    // nConnected but no partner id is stored.
                    objAnalisysLine
                            = DbDoc.GetElement(AnalysisLineList[n].AnalysisId) as Autodesk.Revit.DB.Structure.AnalyticalElement;
                    if (RvGeom.GetAnalyticalPoint(objAnalisysLine, out ptStAdj, out ptEnAdj))
                    {
                        AnalysisLineList[n].StartPoint = ptStAdj;
                        AnalysisLineList[n].EndPoint = ptEnAdj;
                        if (!RvGeom.IsEqualXYZ(ptStAdj, ptEnAdj, RvGeom.AlwPnt))
                        {
                            AnalysisLineList[n].BoundLine = Autodesk.Revit.DB.Line.CreateBound(ptStAdj, ptEnAdj);
                        }
                        if (p == (int)SteelCommandFramingGirder.NODE.START)
                        {
                            AnalysisLineList[n].StartConnectElemId = AnalysisLineList[nIdxClosedAdjInfo].ElemId;
                        }
                        else
                        {
                            AnalysisLineList[n].EndConnectElemId = AnalysisLineList[nIdxClosedAdjInfo].ElemId;
                        }
                    }

                    // 相手
                    objAnalisysLine
                        = DbDoc.GetElement(AnalysisLineList[nIdxClosedAdjInfo].AnalysisId) as Autodesk.Revit.DB.Structure.AnalyticalElement;
                    // The partner's cache is refreshed as well. For column pairs the reverse link
                    // is stored end to start, as in the other pass.
                    if (RvGeom.GetAnalyticalPoint(objAnalisysLine, out ptStAdj, out ptEnAdj))
                    {
                        AnalysisLineList[nIdxClosedAdjInfo].StartPoint = ptStAdj;
                        AnalysisLineList[nIdxClosedAdjInfo].EndPoint = ptEnAdj;
                        if (!RvGeom.IsEqualXYZ(ptStAdj, ptEnAdj, RvGeom.AlwPnt))
                        {
                            AnalysisLineList[nIdxClosedAdjInfo].BoundLine = Autodesk.Revit.DB.Line.CreateBound(ptStAdj, ptEnAdj);
                        }

                        if (AnalysisLineList[n].ModelType == SteelDefine.ModelType.Column
                            && AnalysisLineList[nIdxClosedAdjInfo].ModelType == SteelDefine.ModelType.Column)
                        {
                            // どの部材でも、移動しない側の本柱は新しく接続した本柱部材なので、接続情報を更新する・・
                            if (p == (int)SteelCommandFramingGirder.NODE.START)
                            {
                                AnalysisLineList[nIdxClosedAdjInfo].EndConnectElemId = AnalysisLineList[n].ElemId;
                            }
                            else
                            {
                                AnalysisLineList[nIdxClosedAdjInfo].StartConnectElemId = AnalysisLineList[n].ElemId;
                            }
                        }
                    }

                    nConnected[p] = 1;
                }


                // A line counts once if either of its ends snapped in this pass.
                if (nConnected[0] == 1 || nConnected[1] == 1)
                {
                    ++nCountConnect;
                }
            }
            if (prgBar != null)
            {
                prgBar.StopDummySubProgress();
                prgBar.Close();
            }

            return nCountConnect;
        }

        /// <summary>
        /// Splits AnalysisLineList by connection state. Lines with both ends open go to the first
        /// list, lines with exactly one end open go to the second, and fully connected lines go to
        /// neither. Both lists hold physical ElemIds. Always returns true, including for an empty
        /// list.
        /// </summary>
        public bool GetUnconnectedAnalysysLine(
              out List<ElementId> unConnectBothEndList
            , out List<ElementId> unConnectOneEndList)
        {
            unConnectBothEndList = new List<ElementId>();    // 部材の始終端が未接続
            unConnectOneEndList = new List<ElementId>(); // 始終端のみ接続
            foreach (var item in AnalysisLineList)
            {
                if (item.StartConnectElemId == ElementId.InvalidElementId || item.EndConnectElemId == ElementId.InvalidElementId)
                {
                    if (item.StartConnectElemId == ElementId.InvalidElementId && item.EndConnectElemId == ElementId.InvalidElementId)
                    {
                        unConnectBothEndList.Add(item.ElemId);
                    }
                    else
                    {
                        unConnectOneEndList.Add(item.ElemId);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Writes a readable dump of every AnalysisLineList entry to a log the caller has already
        /// opened. Each entry gets its index, instance id, kind, sizes, endpoints, partner ids
        /// (NULL for an open end) and level height. Endpoints are printed from the cache as stored,
        /// with at most one decimal and no conversion.
        /// </summary>
        public void LogOutAnalysisLineList(
            RvCommon.RvLogOut logOut
            )
        {
            logOut.Trace(RvCommon.RvLogOut.logOutLevel.Log,
                           LogHeadLevel.Zero,
                           "■■■■ 解析線分 接続状態情報 ■■■■\n");
            logOut.Trace(RvCommon.RvLogOut.logOutLevel.Log,
                LogHeadLevel.Zero, "■■ 解析線分数                                         : {0}",
                AnalysisLineList.Count);
            for (int n = 0; n < AnalysisLineList.Count; n++)
            {
                logOut.Trace(RvCommon.RvLogOut.logOutLevel.Log,
                    LogHeadLevel.Zero,
                    "\n ------------------------------------------------------------------------------------------");


                logOut.Trace(RvCommon.RvLogOut.logOutLevel.Log,
                    LogHeadLevel.Zero, "解析線分インデックス                                   : {0}",
                    n);

                logOut.Trace(RvCommon.RvLogOut.logOutLevel.Log,
                    LogHeadLevel.Zero, "ファミリ要素ＩＤ                                       : {0}",
                    AnalysisLineList[n].ElemId);

                logOut.Trace(RvCommon.RvLogOut.logOutLevel.Log,
                    LogHeadLevel.Zero, "モデルタイプ  (0:無 1:C 2:P 3:G 4:B 5:V)               : {0}",
                    AnalysisLineList[n].ModelType);

                logOut.Trace(RvCommon.RvLogOut.logOutLevel.Log,
                    LogHeadLevel.Zero, "材せい、材幅                                           : {0}, {1}",
                    AnalysisLineList[n].SizeHeight,
                    AnalysisLineList[n].SizeWidth);

                logOut.Trace(RvCommon.RvLogOut.logOutLevel.Log,
                    LogHeadLevel.Zero, "始端座標 (mm)                                          : {0}, {1}, {2}",
                    AnalysisLineList[n].StartPoint.X.ToString("0.#"),
                    AnalysisLineList[n].StartPoint.Y.ToString("0.#"),
                    AnalysisLineList[n].StartPoint.Z.ToString("0.#"));

                logOut.Trace(RvCommon.RvLogOut.logOutLevel.Log,
                    LogHeadLevel.Zero, "終端座標 (mm)                                          : {0}, {1}, {2}",
                    AnalysisLineList[n].EndPoint.X.ToString("0.#"),
                    AnalysisLineList[n].EndPoint.Y.ToString("0.#"),
                    AnalysisLineList[n].EndPoint.Z.ToString("0.#"));

                // An InvalidElementId partner is printed as the literal NULL instead of the id
                // value.
                if (AnalysisLineList[n].StartConnectElemId != ElementId.InvalidElementId)
                {
                    logOut.Trace(RvCommon.RvLogOut.logOutLevel.Log,
                        LogHeadLevel.Zero, "始端接続ファミリ要素ＩＤ                               : {0}",
                        AnalysisLineList[n].StartConnectElemId);
                }
                else
                {
                    logOut.Trace(RvCommon.RvLogOut.logOutLevel.Log,
                        LogHeadLevel.Zero, "始端接続ファミリ要素ＩＤ                               : NULL");
                }

                if (AnalysisLineList[n].EndConnectElemId != ElementId.InvalidElementId)
                {
                    logOut.Trace(RvCommon.RvLogOut.logOutLevel.Log,
                        LogHeadLevel.Zero, "終端接続ファミリ要素ＩＤ                               : {0}",
                        AnalysisLineList[n].EndConnectElemId);
                }
                else
                {
                    logOut.Trace(RvCommon.RvLogOut.logOutLevel.Log,
                        LogHeadLevel.Zero, "終端接続ファミリ要素ＩＤ                               : NULL");
                }

                // ReferenceHeight is printed as stored, already converted with FeetToMm by
                // InitAnalysisLineList.
                logOut.Trace(RvCommon.RvLogOut.logOutLevel.Log,
                    LogHeadLevel.Zero, "参照レベル 高さ (mm)                                   : {0}",
                    AnalysisLineList[n].ReferenceHeight);
            }
        }

        /// <summary>
        /// Creates one analytical member for each instance that has no association yet and a known
        /// kind, all in one transaction, and links it to the instance. Columns and posts run
        /// between their two column faces. Girders, beams and braces use their justification line.
        /// Instances whose geometry cannot be obtained go to failedElemIdList. Returns the count
        /// created, -1 with no document or manager or on cancel (rolled back), and -2 after an
        /// exception, which is shown in a message box and rolled back.
        /// </summary>
        public int CreateAnalysisLine(out List<ElementId> failedElemIdList, List<FamilyInstance> famInstList, string sTransactionName, bool bPrgBar = false, RvCommon.RvWindowHandle winHandle = null)
        {
            int ret = 0;
            failedElemIdList = new List<ElementId>();
            if (DbDoc == null || AnalyticalMgr == null)
            {
                return -1;
            }

            RvCommon.RvTreadProgressBar prgBar = null;
            if (bPrgBar)
            {
                prgBar = new RvCommon.RvTreadProgressBar();
                prgBar.SetInfo("解析 作成処理", "作成処理開始...", 0, famInstList.Count, 0, true);
                prgBar.Show(winHandle);
                prgBar.Message = string.Format("解析モデル作成中 ･･･ (0／{0})", famInstList.Count);
                prgBar.SetRange(0, famInstList.Count(), 0);
                prgBar.StartDummySubProgress();
            }

            Transaction tran = new Transaction(DbDoc, sTransactionName);
            try
            {
                tran.Start();
                int nCountCreate = 0;
                for (int n = 0; n < famInstList.Count; n++)
                {
                    FamilyInstance existInst = famInstList[n];
                    // Already-associated instances are skipped, so repeating the call creates
                    // nothing twice. ResetAnalysisLine removes the associations first to force
                    // recreation.
                    if (AnalyticalMgr.HasAssociation(existInst.Id))
                    {
                        continue;
                    }

                    SteelDefine.ModelType mdelType = SteelDefine.Instance.GetModelType(existInst);

                    // 構造設定以外ならスキップ
                    if (mdelType == SteelDefine.ModelType.None)
                    {
                        continue;
                    }

                    long lId = -1;
                    ElementId eId = existInst.Id;

                    if (prgBar != null)
                    {
                        // Cancelling rolls back the transaction, so nothing created by this call
                        // remains.
                        if (prgBar.Canceled == true)
                        {
                            tran.RollBack();
                            prgBar.StopDummySubProgress();
                            prgBar.Close();
                            return -1;
                        }
                        string strType = "未設定";
                        if (mdelType == SteelDefine.ModelType.Column
                            || mdelType == SteelDefine.ModelType.RCColumn)
                        {
                            strType = "本柱";
                        }
                        else if (mdelType == SteelDefine.ModelType.Post)
                        {
                            strType = "間柱";
                        }
                        else if (mdelType == SteelDefine.ModelType.Girder
                            || mdelType == SteelDefine.ModelType.RCGirder)
                        {
                            strType = "大梁";
                        }
                        else if (mdelType == SteelDefine.ModelType.Beam)
                        {
                            strType = "小梁";
                        }
                        else
                        {
                            strType = "ブレース";
                        }

                        lId = eId.Value;
                        prgBar.Message = string.Format("解析モデル作成中 ･･･ [{0} ID:{1}] ({2}／{3}), 作成数[{4}]",
                            strType, lId, n + 1, famInstList.Count, nCountCreate);
                        prgBar.Step();
                    }

                    RvSteel steelCommon = new RvSteel(existInst);
                    Autodesk.Revit.DB.Structure.ZJustification zAnalyticalJustification
                        = Autodesk.Revit.DB.Structure.ZJustification.Center;
                    Autodesk.Revit.DB.Structure.YJustification yAnalyticalJustification
                        = Autodesk.Revit.DB.Structure.YJustification.Center;
                    XYZ ptStart = XYZ.Zero;
                    XYZ ptEnd = XYZ.Zero;
                    if (mdelType == SteelDefine.ModelType.Column
                        || mdelType == SteelDefine.ModelType.Post
                        || mdelType == SteelDefine.ModelType.RCColumn)
                    {
                        SteelColm existColm = new SteelColm(existInst);
                        // Faces 0 and 1 give the column's two end points. If they coincide no line
                        // can be built, and the instance is reported as failed.
                        existColm.GetColmFace(0, out ptStart);
                        existColm.GetColmFace(1, out ptEnd);
                        if (RvGeom.IsEqualXYZ(ptStart, ptEnd, RvGeom.AlwPnt))
                        {
                            failedElemIdList.Add(eId);
                            continue;
                        }
                    }
                    else
                    {
                        if (mdelType == SteelDefine.ModelType.Girder
                            || mdelType == SteelDefine.ModelType.Beam
                            || mdelType == SteelDefine.ModelType.RCGirder)
                        {
                            // Girders and beams move the analytical line to the top unless the
                            // absolute bend angle equals π/2 or 1.5π. Example: an angle of 0 gives
                            // Top, while π/2 or -π/2 keeps Center.
                            double dDirAngle = steelCommon.GetStructuralBendDirAngle();
                            if (RvGeom.CompareDouble(Math.Abs(dDirAngle), Math.PI / 2.0) != 0
                                && RvGeom.CompareDouble(Math.Abs(dDirAngle), Math.PI * 1.5) != 0)
                            {
                                zAnalyticalJustification = Autodesk.Revit.DB.Structure.ZJustification.Top;
                            }
                        }
                        // A nonzero result from GetJustificationLine means no line was produced.
                        // The instance is listed as failed and skipped.
                        if (steelCommon.GetJustificationLine(out ptStart, out ptEnd,
                            zAnalyticalJustification, yAnalyticalJustification) != 0)
                        {
                            failedElemIdList.Add(eId);
                            continue;
                        }
                    }

                    Autodesk.Revit.DB.Line geomLine = Autodesk.Revit.DB.Line.CreateBound(ptStart, ptEnd);

                    Autodesk.Revit.DB.Structure.AnalyticalMember curvesKeep
                        = Autodesk.Revit.DB.Structure.AnalyticalMember.Create(DbDoc, geomLine);
                    // Roles are assigned as follows: Girder and RCGirder get girder, Beam gets
                    // beam, Brace gets brace, and Column, Post and RCColumn get column. Only other
                    // kinds reach the Unset branch.
                    if (mdelType == SteelDefine.ModelType.Girder
                        || mdelType == SteelDefine.ModelType.RCGirder)
                    {
                        curvesKeep.StructuralRole
                            = Autodesk.Revit.DB.Structure.AnalyticalStructuralRole.StructuralRoleGirder;
                    }
                    else if (mdelType == SteelDefine.ModelType.Beam)
                    {
                        curvesKeep.StructuralRole
                             = Autodesk.Revit.DB.Structure.AnalyticalStructuralRole.StructuralRoleBeam;
                    }
                    else if (mdelType == SteelDefine.ModelType.Brace)
                    {
                        curvesKeep.StructuralRole
                             = Autodesk.Revit.DB.Structure.AnalyticalStructuralRole.StructuralRoleBrace;
                    }
                    else if (mdelType == SteelDefine.ModelType.Column
                        || mdelType == SteelDefine.ModelType.Post
                        || mdelType == SteelDefine.ModelType.RCColumn)
                    {
                        curvesKeep.StructuralRole
                            = Autodesk.Revit.DB.Structure.AnalyticalStructuralRole.StructuralRoleColumn;
                    }
                    else
                    {
                        curvesKeep.StructuralRole
                            = Autodesk.Revit.DB.Structure.AnalyticalStructuralRole.StructuralRoleUnset;
                    }

                    // This association is what HasAssociation and GetAssociatedElementId later
                    // use, here and in the other methods, to find the member from its instance.
                    AnalyticalMgr.AddAssociation(curvesKeep.Id, existInst.Id);
                    ++nCountCreate;
                }

                tran.Commit();
                ret = nCountCreate;
            }
            catch (Exception ex)
            {
                RvCommon.RvMessageBox.Error(string.Format(
                    "[SteelAnalysisManager::CreateAnalysisLine]\n例外:{0}", ex.Message), null);
                ret = -2;
                tran.RollBack();
            }
            finally
            {
                if (tran != null)
                {
                    tran.Dispose();
                }
            }

            if (prgBar != null)
            {
                prgBar.StopDummySubProgress();
                prgBar.Close();
            }

            return ret;
        }

        /// <summary>
        /// Deletes the analytical member associated with each instance, in one transaction.
        /// Instances with no association, or whose associated id no longer resolves to an element,
        /// are skipped. Returns the count removed, -1 with no document or manager, and -2 after an
        /// exception, in which case every removal in the batch is rolled back.
        /// </summary>
        public int RemoveAnalysisLine(List<FamilyInstance> famInstList, string sTransactionName)
        {
            if (DbDoc == null || AnalyticalMgr == null)
            {
                return -1;
            }

            int ret = 0;

            // The transaction starts before the try. Once started, any exception in the loop rolls
            // back all removals together.
            using (Transaction tran = new Transaction(DbDoc, sTransactionName))
            {
                tran.Start();
                try
                {
                    int nCountRemove = 0;
                    foreach (FamilyInstance item in famInstList)
                    {
                        if (!AnalyticalMgr.HasAssociation(item.Id))
                        {
                            continue;
                        }

                        ElementId aEId = AnalyticalMgr.GetAssociatedElementId(item.Id);

                        if (DbDoc.GetElement(aEId) == null)
                        {
                            continue;
                        }

                        // The association is removed before the element is deleted. Both happen in
                        // the same transaction, so a later failure undoes them together.
                        AnalyticalMgr.RemoveAssociation(item.Id);
                        DbDoc.Delete(aEId);
                        ++nCountRemove;
                    }
                    tran.Commit();
                    ret = nCountRemove;
                }
                catch
                {
                    tran.RollBack();
                    ret = -2;
                }
            }
            return ret;
        }

        /// <summary>
        /// Removes and then recreates the analytical members for famInstList, each step in its own
        /// transaction under the same name. Removal must come first because CreateAnalysisLine
        /// skips any instance that still has an association. nRemove and nCreate receive the two
        /// results, which can be their negative codes. The method returns 0 once both have run, -1
        /// with no document or manager, and -2 for an empty list.
        /// </summary>
        public int ResetAnalysisLine(out int nRemove, out int nCreate, out List<ElementId> failedElemIdList
            , List<FamilyInstance> famInstList, string sTransactionName, bool bPrgBar = false, RvCommon.RvWindowHandle winHandle = null)
        {
            nRemove = nCreate = 0;
            failedElemIdList = new List<ElementId>();
            if (DbDoc == null || AnalyticalMgr == null)
            {
                return -1;
            }

            if (famInstList.Count <= 0)
            {
                return -2;
            }

            nRemove = RemoveAnalysisLine(famInstList, sTransactionName);

            List<ElementId> removeElemIdList;
            nCreate = CreateAnalysisLine(out removeElemIdList, famInstList, sTransactionName, bPrgBar, winHandle);

            // failedElemIdList receives Create's failures. With no failures it stays the new empty
            // list.
            if (removeElemIdList.Count > 0)
            {
                failedElemIdList = removeElemIdList;
            }
            return 0;
        }

        /// <summary>
        /// Turns the Type-selected analytical parameter on (1) for every instance whose value is
        /// not already 1, in one transaction, and records those ids in ElementIdList. An instance
        /// missing the parameter reads -1, so it is attempted and recorded too. Returns the count,
        /// 0 for an empty list, -1 with no document, and -2 after an exception with the changes
        /// rolled back.
        /// </summary>
        public int AnalysisModelAllON(List<FamilyInstance> allElems, string sTransactionName)
        {
            ElementIdList.Clear();
            if (DbDoc == null)
            {
                return -1;
            }
            if (allElems.Count <= 0)
            {
                return 0;
            }
            using (Transaction tran = new Transaction(DbDoc, sTransactionName))
            {
                tran.Start();
                try
                {
                    foreach (FamilyInstance inst in allElems)
                    {
                        // 自動で解析モデルを作成
                        ElementId eid = inst.Id;
                        Element existElem = DbDoc.GetElement(eid);
                        // The setter's return value is not checked, so an instance is recorded
                        // whenever its value differed from 1.
                        if (GetParameterValue(existElem) != 1)
                        {
                            SetParameterOnOff(existElem, 1);
                            ElementIdList.Add(eid);
                        }
                    }
                    tran.Commit();
                }
                catch
                {
                    tran.RollBack();
                    return -2;
                }
            }
            return ElementIdList.Count;
        }

        /// <summary>
        /// 条件に合う要素(床等)の解析モデルの有効／無効を切り替える。切り替えた要素のIDはElementIdListに入る
        /// </summary>
        /// <param name="exfilters">対象の要素の条件(いずれかに合う要素が対象)</param>
        /// <param name="targetIds">対象とする要素ID(nullの場合はドキュメント全体)</param>
        /// <param name="excludeIds">対象外とする要素ID(null可)</param>
        /// <param name="nOnOff">1:有効 0:無効</param>
        /// <param name="nMode">1:要素毎にRegenerateする それ以外:途中でRegenerateしない</param>
        /// <param name="prgBar">進捗バー(null可)。キャンセルされた場合は元に戻す</param>
        /// <param name="sTransactionName">トランザクション名</param>
        /// <returns>切り替えた要素数 -1:ドキュメントがない・キャンセル -2:例外</returns>
        public int TurnOff(List<ElementFilter> exfilters, ICollection<ElementId> targetIds, ICollection<ElementId> excludeIds,
            int nOnOff, int nMode, RvCommon.RvTreadProgressBar prgBar, string sTransactionName)
        {
            // Cleared first so that after this call the list holds only the ids changed by this
            // call.
            ElementIdList.Clear();
            if (DbDoc == null)
            {
                return -1;
            }
            // With targetIds null the whole document is searched, otherwise only those ids.
            // Element types are excluded, and an element must pass at least one of exfilters.
            FilteredElementCollector collector = targetIds == null ? new FilteredElementCollector(DbDoc) : new FilteredElementCollector(DbDoc, targetIds);
            collector.WhereElementIsNotElementType().WherePasses(new LogicalOrFilter(exfilters));
            if (excludeIds != null && excludeIds.Count > 0)
            {
                collector.Excluding(excludeIds);
            }
            // Elements are collected before the transaction starts, so the set to toggle is fixed
            // at this point.
            IList<Element> elems = collector.ToElements();
            using (Transaction tran = new Transaction(DbDoc, sTransactionName))
            {
                tran.Start();
                try
                {
                    foreach (Element elem in elems)
                    {
                        // Cancel rolls back every toggle from this call and clears the id list
                        // before returning -1.
                        if (prgBar != null && prgBar.Canceled)
                        {
                            tran.RollBack();
                            ElementIdList.Clear();
                            return -1;
                        }
                        // Elements already at nOnOff, or whose parameter cannot be set, are
                        // neither counted nor recorded.
                        if (GetParameterValue(elem) == nOnOff || !SetParameterOnOff(elem, nOnOff))
                        {
                            continue;
                        }
                        ElementIdList.Add(elem.Id);
                        if (nMode == 1)
                        {
                            // nMode 1 regenerates after each change so the document reflects each
                            // toggle before the next. Other modes leave regeneration to the
                            // commit.
                            DbDoc.Regenerate();
                        }
                    }
                    tran.Commit();
                }
                catch
                {
                    tran.RollBack();
                    ElementIdList.Clear();
                    return -2;
                }
            }
            return ElementIdList.Count;
        }

        /// <summary>
        /// Reports whether the document holds any AnalyticalLink and hands back the collected
        /// links. alinks is set in both cases and is empty when the result is false.
        /// </summary>
        public static bool IsExistAnalyticalLink(Document doc, out IEnumerable<Autodesk.Revit.DB.Structure.AnalyticalLink> alinks)
        {
            bool ret = false;
            FilteredElementCollector fillLink = new FilteredElementCollector(doc);
            fillLink.OfClass(typeof(Autodesk.Revit.DB.Structure.AnalyticalLink));
            alinks = fillLink.ToElements().Cast<Autodesk.Revit.DB.Structure.AnalyticalLink>();
            if (alinks.Count() <= 0)
            {
                return ret;
            }
            ret = true;
            return ret;
        }

        /// <summary>
        /// Prepares the hub maps. SetHubLinks records which hubs are linked. Then the analytical
        /// elements associated with targetInsts are gathered, each once, and SetAmodelHubAll
        /// records which hub each of their ends sits on. The maps are only added to, never cleared,
        /// so repeated calls accumulate entries. Always returns 0.
        /// </summary>
        public int LinkDataInitial(List<FamilyInstance> targetInsts)
        {
            SetHubLinks();

            Dictionary<ElementId, Autodesk.Revit.DB.Structure.AnalyticalElement>
                AModelId_en = new Dictionary<ElementId, Autodesk.Revit.DB.Structure.AnalyticalElement>();

            foreach (FamilyInstance inst in targetInsts)
            {
                ElementId aid = AnalyticalMgr.GetAssociatedElementId(inst.Id);
                // An instance whose associated id does not resolve to an analytical element is
                // skipped. Duplicate ids are skipped next, so each element is matched once.
                if (DbDoc.GetElement(aid) as Autodesk.Revit.DB.Structure.AnalyticalElement == null)
                {
                    continue;
                }

                Autodesk.Revit.DB.Structure.AnalyticalElement analystic_l =
                    DbDoc.GetElement(aid) as Autodesk.Revit.DB.Structure.AnalyticalElement;
                if (AModelId_en.ContainsKey(aid))
                {
                    continue;
                }
                AModelId_en.Add(aid, analystic_l);
            }

            SetAmodelHubAll(AModelId_en);
            return 0;
        }

        /// <summary>
        /// Finds the hub an analytical end sits on and the hubs linked to it. Returns -1 when the
        /// end has no hub. Returns 0 with OutHubId set when exactly one hub is linked and the end's
        /// own hub holds only this end. Returns 1 otherwise. Example: end (A, 0) on hub H1, linked
        /// only to H2, gives H2 and 0; if a second line also ends on H1, it gives H2 and 1.
        /// </summary>
        public int GetLinkHub(ElementId InAmodelId, int nInSE, out ElementId OutHubId)
        {
            OutHubId = null;
            HashSet<ElementId> hashId = new HashSet<ElementId>();

            // Hubを取得する
            AnalyticalLineEndPnt ep = new AnalyticalLineEndPnt(InAmodelId, nInSE);
            // nInSE must match the index SetAmodelHubAll used: 0 for the start and 1 for the end.
            if (!m_EPntHub.ContainsKey(ep))
            {
                return -1;
            }
            ElementId HubKey = EPntHub[ep];
            if (HubKey == null)
            {
                return -1;
            }
            // Hubを接続されたハブで取得する
            if (m_HubLink.ContainsKey(HubKey))
            {
                foreach (ElementId hId in m_HubLink[HubKey])
                {
                    if (!hashId.Contains(hId))
                    {
                        hashId.Add(hId);
                    }
                }
            }
            // 結果を格納する
            if (hashId.Count > 1)
            {
                return 1;
            }
            // With exactly one linked hub, that hub becomes OutHubId. With none the loop never
            // runs, and 1 is returned with OutHubId null.
            foreach (var hid in hashId)
            {
                OutHubId = hid;
                // The hub has an entry here because SetAmodelHubAll creates a hub's m_HubEPnt set
                // before it writes that hub into m_EPntHub.
                if (m_HubEPnt[HubKey].Count > 1)
                {
                    // 結果を格納する
                    return 1;
                }
                return 0;
            }

            return 1;
        }

        /// <summary>
        /// Looks up the hub an analytical end sits on, with nSE 0 for the start and 1 for the end.
        /// Returns -1 with HubId null when LinkDataInitial recorded none, otherwise 0.
        /// </summary>
        public int GetHubId(ElementId AmodelId, int nSE, out ElementId HubId)
        {
            HubId = null;

            // Hubを取得する
            AnalyticalLineEndPnt ep = new AnalyticalLineEndPnt(AmodelId, nSE);
            if (!m_EPntHub.ContainsKey(ep))
            {
                return -1;
            }
            HubId = m_EPntHub[ep];
            return 0;
        }

        /// <summary>
        /// Builds a symmetric adjacency from every AnalyticalLink in the document. Each link adds
        /// its end hub to its start hub's set and the reverse, so a lookup from either hub finds
        /// the other. The sets absorb repeated links.
        /// </summary>
        private int SetHubLinks()
        {
            FilteredElementCollector fillLink = new FilteredElementCollector(DbDoc);
            fillLink.OfClass(typeof(Autodesk.Revit.DB.Structure.AnalyticalLink));
            foreach (Autodesk.Revit.DB.Structure.AnalyticalLink al in fillLink.ToElements().Cast<Autodesk.Revit.DB.Structure.AnalyticalLink>())
            {
                if (!m_HubLink.ContainsKey(al.StartHubId))
                {
                    HashSet<ElementId> hash = new HashSet<ElementId>();
                    m_HubLink.Add(al.StartHubId, hash);
                }
                m_HubLink[al.StartHubId].Add(al.EndHubId);

                if (!m_HubLink.ContainsKey(al.EndHubId))
                {
                    HashSet<ElementId> hash = new HashSet<ElementId>();
                    m_HubLink.Add(al.EndHubId, hash);
                }
                m_HubLink[al.EndHubId].Add(al.StartHubId);
            }

            return 0;
        }

        /// <summary>
        /// For every hub with an origin, follows its connected connectors to their owners and keeps
        /// the owners that are in targetAmodels and are single curves. Each curve end is compared
        /// with the hub origin within AlwPnt. A match adds the end to the hub's m_HubEPnt set and,
        /// the first time that end is seen, maps it to this hub in m_EPntHub. Returns -1 with no
        /// document, otherwise 0.
        /// </summary>
        private int SetAmodelHubAll(Dictionary<ElementId, Autodesk.Revit.DB.Structure.AnalyticalElement> targetAmodels)
        {
            if (DbDoc == null)
            {
                return -1;
            }
            // Every hub in the document is scanned, not only hubs near targetAmodels.
            FilteredElementCollector filHub = new FilteredElementCollector(DbDoc);
            filHub.OfClass(typeof(Autodesk.Revit.DB.Structure.Hub));
            ICollection<Element> hubs = filHub.ToElements();
            if (hubs == null)
            {
                return -1;
            }
            // Hubを一つずつ検索し、接続した解析線を取得する
            foreach (Element e in hubs)
            {
                Autodesk.Revit.DB.Structure.Hub h = e as Autodesk.Revit.DB.Structure.Hub;
                // A hub without an origin has no position to compare ends against, so it is
                // skipped.
                if (!h.HasOrigin())
                {
                    continue;
                }
                // Only connected connectors are followed. AllRefs lists the connectors on the
                // other side of each one.
                foreach (Connector connector in h.GetHubConnectorManager().Connectors)
                {
                    if (!connector.IsConnected)
                    {
                        continue;
                    }
                    ConnectorSetIterator cit = connector.AllRefs.ForwardIterator();
                    while (cit.MoveNext())
                    {
                        Connector t = cit.Current as Connector;
                        if (t == null)
                        {
                            continue;
                        }
                        // t.Owner is the element on the other side. Its id keys targetAmodels, so
                        // only the elements gathered by LinkDataInitial are matched.
                        if (!targetAmodels.ContainsKey(t.Owner.Id))
                        {
                            continue;
                        }
                        // 接続された解析線を取得する
                        Autodesk.Revit.DB.Structure.AnalyticalElement amodel = targetAmodels[t.Owner.Id];
                        if (amodel == null || !amodel.IsSingleCurve())
                        {
                            continue;
                        }
                        // Both ends are tested, so a curve with both ends on the same hub records
                        // both.
                        for (int n = 0; n < 2; n++)
                        {
                            if (!RvGeom.IsEqualXYZ(amodel.GetCurve().GetEndPoint(n), h.GetOrigin(), RvGeom.AlwPnt))
                            {
                                continue;
                            }
                            AnalyticalLineEndPnt aw = new AnalyticalLineEndPnt(amodel.Id, n);
                            if (!m_HubEPnt.ContainsKey(h.Id))
                            {
                                HashSet<AnalyticalLineEndPnt> hash_aw = new HashSet<AnalyticalLineEndPnt>();
                                m_HubEPnt.Add(h.Id, hash_aw);
                            }
                            // If an end is already mapped, the first hub is kept in m_EPntHub and
                            // the clash is logged, but the end is still added to this hub's set
                            // below.
                            if (m_EPntHub.ContainsKey(aw))
                            {
                                //リンク情報は始終点のいずれかにアタッチされる
                                //なので、同じ解析線の始終点両方にアタッチされることはない
                                //しかしながら、実際のモデル作成段階でアタッチされる始終点が同じになることがある
                                SteelCommandBase.LogTrace(true, SteelLogOut.HeaderEtc,
                                    "解析線端点(ID:{0}, 始点=0or終点=1:{1})のハブ取得でエラーが発生しました。解析モデルを表示して確認してください。", amodel.Id, n);
                            }
                            else
                            {
                                m_EPntHub.Add(aw, h.Id);
                            }
                            m_HubEPnt[h.Id].Add(aw);
                        }
                    }
                }
            }

            return 0;
        }

        /* Variable -------------------------------------- */
        private Autodesk.Revit.DB.Structure.AnalyticalToPhysicalAssociationManager m_AnalyticalMgr;

        /// <summary>
        /// Ids changed by the last call to AnalysisModelAllON or TurnOff. Each of those clears it
        /// at the start.
        /// </summary>
        private List<ElementId> m_elemIdList = new List<ElementId>();
        /// <summary>
        /// Fallback section sizes (height, width) used by InitAnalysisLineList for RC members
        /// without a steel section: column 1000 by 1000, girder 800 by 600, beam 600 by 300. They
        /// are static, so every manager shares them.
        /// </summary>
        public static double RCColumnSizeH { get { return m_dRCColumnSizeH; } }
        public static double RCColumnSizeW { get { return m_dRCColumnSizeW; } }
        public static double RCGirderSizeH { get { return m_dRCGirderSizeH; } }
        public static double RCGirderSizeW { get { return m_dRCGirderSizeW; } }
        public static double RCBeamSizeH { get { return m_dRCBeamSizeH; } }
        public static double RCBeamSizeW { get { return m_dRCBeamSizeW; } }
        private static double m_dRCColumnSizeH = 1000.0;
        private static double m_dRCColumnSizeW = 1000.0;
        private static double m_dRCGirderSizeH = 800.0;
        private static double m_dRCGirderSizeW = 600.0;
        private static double m_dRCBeamSizeH = 600.0;
        private static double m_dRCBeamSizeW = 300.0;

        /// <summary>
        /// Working list shared by InitAnalysisLineList, both connect methods,
        /// GetUnconnectedAnalysysLine and LogOutAnalysisLineList. Only InitAnalysisLineList
        /// rebuilds it; the others change or read entries in place.
        /// </summary>
        private List<AnalysisLineInfo> m_AnalysisLineList = new List<AnalysisLineInfo>();

        // KEY:解析線のハブId, VALUE:接続されたハブの集合
        private Dictionary<ElementId, HashSet<ElementId>> m_HubLink = new Dictionary<ElementId, HashSet<ElementId>>();

        // KEY:解析線端点(始=0,終=1), VALUE:ハブId
        private Dictionary<AnalyticalLineEndPnt, ElementId> m_EPntHub = new Dictionary<AnalyticalLineEndPnt, ElementId>();

        // KEY:ハブId, VALUE:ハブに接続された解析線端点(始=0,終=1)
        private Dictionary<ElementId, HashSet<AnalyticalLineEndPnt>> m_HubEPnt = new Dictionary<ElementId, HashSet<AnalyticalLineEndPnt>>();


        /* Proberty -------------------------------------- */
        public Document DbDoc { get; set; }
        /// <summary>
        /// Optional, passed to the constructor. ConnectAnalysisLineList2023 is the only method here
        /// that uses it.
        /// </summary>
        public Autodesk.Revit.ApplicationServices.Application DbApp { get; set; }
        /// <summary>
        /// Set by the constructor and read by GetParameter on every toggle.
        /// </summary>
        public ProsessType Type { get; set; }

        public List<ElementId> ElementIdList
        {
            get { return m_elemIdList; }
            set { m_elemIdList = value; }
        }
        /// <summary>
        /// The setter replaces the backing list itself, so every method that reads the list
        /// afterwards uses the new one.
        /// </summary>
        public List<AnalysisLineInfo> AnalysisLineList
        {
            get { return m_AnalysisLineList; }
            set { m_AnalysisLineList = value; }
        }
        /// <summary>
        /// Read only by IsConnecModelType, for a Girder end meeting a Beam.
        /// </summary>
        public bool IsConnectionFromGirderToBeam { get; set; }
        /// <summary>
        /// The setter replaces m_EPntHub itself, so GetHubId, GetLinkHub and SetAmodelHubAll all
        /// use whatever dictionary was last assigned.
        /// </summary>
        public Dictionary<AnalyticalLineEndPnt, ElementId> EPntHub
        {
            get { return m_EPntHub; }
            set { m_EPntHub = value; }
        }
        /// <summary>
        /// Read-only. It is obtained once from the document in the constructor.
        /// </summary>
        public Autodesk.Revit.DB.Structure.AnalyticalToPhysicalAssociationManager AnalyticalMgr
        {
            get { return m_AnalyticalMgr; }
        }
    }
}
