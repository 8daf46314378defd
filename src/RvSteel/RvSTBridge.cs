/*
 * Reads members of an ST-Bridge model (columns, posts, girders, beams and braces) into plain data
 * objects carrying element kind, node ids, node and edge points, rotation, Revit element id and a
 * list of section entries. GetStbModelInfo is the entry point: it clears a static section cache,
 * then passes each member to a per-kind reader that fills geometry and looks up section data. Each
 * section reader first checks DicSecInfoFromSecId, so members sharing a section id end up holding
 * the same cached list. Readers return 0 on success and a small positive code on failure; only
 * members returning 0 are added to the caller's lists.
 */
using Autodesk.Revit.DB;
using RvGeom;
using System.Collections.Generic;

namespace RvSteel
{
    /// <summary>
    /// Static helper holding the data classes, the shared section cache and the readers; nothing is
    /// instantiated, and all state lives in the static dictionary.
    /// </summary>
    public class RvSTBridge
    {
        /// <summary>
        /// Extension-property group name passed with every extended-property lookup below, both for
        /// the element id and for the edge coordinates.
        /// </summary>
        public static string ExtIdentifier = "PelletoRevitExport";
        public static string ExtPropElementId = "ElementId";
        /// <summary>
        /// Edge key templates: {0} takes "start" or "end" and GetExtPropPoint then appends X, Y or
        /// Z, so "web_edge_{0}_" becomes "web_edge_start_X" and so on.
        /// </summary>
        public static string ExtPropWebEdge = "web_edge_{0}_";
        public static string ExtPropBottomEdge = "bottom_edge_{0}_";
        public static string ExtPropTopEdge = "top_edge_{0}_";
        /// <summary>
        /// Indexed by end number: 0 gives "start", 1 gives "end"; the readers below only index with
        /// 0 and 1.
        /// </summary>
        public static string[] ExtPropEdgeStartEndMid = { "start", "end", "mid" };
        /// <summary>
        /// Implicit values follow COLUMN, so POST is 1, GIRDER 2, BEAM 3 and BRACE 4, while NONE is
        /// set apart at 99.
        /// </summary>
        public enum ElemKind { NONE = 99, COLUMN = 0, POST, GIRDER, BEAM, BRACE }     // Unknown | Colmn | Post | Girder | Beam | Brace
        public class StbSecInfo                     // 断面情報（STB-BridgeBase とは別）
        {
            public string sSecPos;                  // 断面位置（上端、下端、全体、端部）
            /// <summary>
            /// Filled in place by CCalStbSecAbstractCLI.Get for steel sections; for RC sections
            /// only [0] and [1] are set and the rest stay 0.
            /// </summary>
            public double[] dSize = new double[6];  // H-HeightB-WebThick-FlangeThick-FilletR-Radius
            public string sShape;                   // 形状（H-H-B-t1-t2-r など）
            public SEC_STEEL_ENUM_CLI secKind;      // 鉄骨種別情報
            public int nSecSide;                    // ０:なし 1:H 2:BOX
            public string sName;                    // 断面名称（断面積情報とセットで取得）
            public string sSecType;                 // 鉄骨断面形状タイプ (H/BOX/P/L/C/T/XH)
            public string sStrength;                // 鉄骨強度（材質）

            public StbSecInfo()
            {
                sSecPos = string.Empty;
                sShape = string.Empty;
                nSecSide = 0;
                sName = string.Empty;
                sSecType = string.Empty;
                sStrength = string.Empty;
            }

        }
        /// <summary>
        /// Common fields for every member kind; arrays of two are indexed 0 for the start (bottom
        /// for columns) and 1 for the end (top).
        /// </summary>
        public class StbModelBaseInfo               // DataClass
        {
            public ElemKind enKind;                 // 部材種別
            public int nIdSec;                      // 断面ID
            /// <summary>
            /// Only girders and beams fill these joint lengths; columns and braces leave them at 0.
            /// </summary>
            public double[] dJntLeng = new double[2];// ノードからのオフセット
            public double dSecRot;                  // 断面回転角（rad）
            public int[] nIdNode = new int[2];      // ノードID
            public XYZ[] nodePnt = new XYZ[2];      // ノード位置
            public XYZ ofsStart, ofsEnd;            // ノードからのオフセット(offsetX...)
            /// <summary>
            /// Final line end points: node point plus offset by default, possibly replaced by the
            /// extension-property coordinates read afterwards.
            /// </summary>
            public XYZ[] edgePnt = new XYZ[2];      // 線材始終点
            /// <summary>
            /// After a section reader runs this may be replaced by the shared list from the cache,
            /// so editing it on one member changes every member with the same section id.
            /// </summary>
            public List<StbSecInfo> vSecInfo = new List<StbSecInfo>();  // 断面情報
            public int nElemId;                     // 要素ID

            public StbModelBaseInfo()
            {
                nIdSec = 0;
                dSecRot = 0.0;
                dJntLeng[0] = dJntLeng[1] = 0.0;
                nIdNode[0] = nIdNode[1] = 0;
                nodePnt[0] = nodePnt[1] = XYZ.Zero;
                ofsStart = XYZ.Zero;
                ofsEnd = XYZ.Zero;
                edgePnt[0] = edgePnt[1] = XYZ.Zero;
                vSecInfo.Clear();
                nElemId = 0;
            }

        }
        public class StbColumnInfo : StbModelBaseInfo
        {

        }
        /// <summary>
        /// Used for both girders and beams; dOffset and dLevel are the fallback offsets used only
        /// when all six per-end offset components are zero.
        /// </summary>
        public class StbGirderInfo : StbModelBaseInfo
        {
            public double dOffset;                  // 水平方向オフセット
            public double dLevel;                   // 鉛直方向オフセット

            public StbGirderInfo()
            {
                dOffset = 0.0;
                dLevel = 0.0;
            }
        }
        public class StbBraceInfo : StbModelBaseInfo
        {
        }
        // ST-Bridgeの断面ID⇒断面情報への辞書
        public static Dictionary<int, List<StbSecInfo>> DicSecInfoFromSecId
        {
            // Cache from section id to section entries, keyed by id alone across every member
            // kind; the setter lets a caller swap in a whole dictionary.
            get { return m_dicSecInfoFromSecId; }
            set { m_dicSecInfoFromSecId = value; }
        }
        private static Dictionary<int, List<StbSecInfo>> m_dicSecInfoFromSecId = new();

        /// <summary>
        /// 辞書情報クリア
        /// </summary>
        public static void DataClear()
        {
            // Called at the start of GetStbModelInfo so section lists from a previously read model
            // are not reused for a new one.
            DicSecInfoFromSecId.Clear();
        }
        /// <summary>
        /// CCalStbNodeCLI の座標情報を取得
        /// </summary>
        /// <param name="stbModel"></param>
        /// <param name="nIdNode"></param>
        /// <returns></returns>
        public static XYZ? GetStbNodePoint(CCalStbModelCLI stbModel, int nIdNode)
        {
            // Returns a new point every time from the node's X, Y and Z; no null check is made
            // here, so a bad id is handled only by whatever GetNode does.
            CCalStbNodesCLI stbNodes = stbModel.GetNodes();
            CCalStbNodeCLI stbNode = stbNodes.GetNode(nIdNode);
            return new XYZ(stbNode.GetX(), stbNode.GetY(), stbNode.GetZ());
        }
        /// <summary>
        /// 要素に付随する拡張プロパティからXYZ座標を取得
        /// </summary>
        /// <param name="stbElement"></param>
        /// <param name="strKey"></param>
        /// <param name="sStbExtIdentifier"></param>
        /// <returns></returns>
        public static XYZ? GetExtPropPoint(CCalStbElementCLI stbElement, string strKey, string sStbExtIdentifier)
        {
            // Holds the three parsed coordinates; the loop fills [0], [1] and [2] in X, Y, Z
            // order.
            double[] dual = new double[3];     // [0]-[1]-[2]
            char[] c = { 'X', 'Y', 'Z' };
            CCalStbExtPropertyCLI? calStbExtProp;
            for (int i = 0; i < 3; i++)
            {
                // The key gets the axis letter appended, so "top_edge_end_" asks for
                // "top_edge_end_X", then "_Y", then "_Z".
                string sExtPropIdentifier = strKey + c[i];
                calStbExtProp = stbElement.GetExtProperty(sExtPropIdentifier, sStbExtIdentifier);
                // All three components must exist and parse; one missing or non-numeric component
                // returns null and callers keep the point they already computed.
                if (calStbExtProp == null)
                {
                    return null;
                }
                if (!double.TryParse(calStbExtProp.GetValue(), out dual[i]))
                {
                    return null;
                }
            }
            // Reached only when all three properties parsed, e.g. values "100", "200", "3500" give
            // (100, 200, 3500).
            return new XYZ(dual[0], dual[1], dual[2]);
        }

        /// <summary>
        /// ST-Bridgeの部材情報を読み取って、使用されている断面をリスト化。
        /// 要素IDに設定された値が正と仮定して、整理
        /// </summary>
        /// <param name="vStbColmInfo"></param>
        /// <param name="vStbGirderInfo"></param>
        /// <param name="vStbBraceInfo"></param>
        /// <param name="stbModel"></param>
        public static int GetStbModelInfo(
            ref List<StbColumnInfo> vStbColmInfo, ref List<StbGirderInfo> vStbGirderInfo, ref List<StbBraceInfo> vStbBraceInfo,
            CCalStbModelCLI stbModel
        )
        {
            // Per-member return codes are only used to decide whether to keep the member; this
            // method reports 0 whatever happens.
            int nRet;
            // Clearing here makes the section cache live only for one model read.
            DataClear();
            // Column
            foreach (var column in stbModel.GetMembers().GetColumns().GetColumns())
            {
                StbColumnInfo colmInfo = new StbColumnInfo();
                nRet = GetStbColumnInfo(ref colmInfo, stbModel, column, ElemKind.COLUMN);
                // Posts go into the same list as columns and are told apart only by enKind;
                // members returning any non-zero code are silently dropped.
                if (nRet == 0)
                {
                    vStbColmInfo.Add(colmInfo);
                }
            }
            // Post
            foreach (var post in stbModel.GetMembers().GetPosts().GetPosts())
            {
                StbColumnInfo colmInfo = new StbColumnInfo();
                nRet = GetStbColumnInfo(ref colmInfo, stbModel, post, ElemKind.POST);
                if (nRet == 0)
                {
                    vStbColmInfo.Add(colmInfo);
                }
            }
            // Girder
            foreach (var girder in stbModel.GetMembers().GetGirders().GetGirders())
            {
                StbGirderInfo girderInfo = new StbGirderInfo();
                nRet = GetStbGirderInfo(ref girderInfo, stbModel, girder, ElemKind.GIRDER);
                if (nRet == 0)
                {
                    vStbGirderInfo.Add(girderInfo);
                }
            }
            // Beam
            foreach (var beam in stbModel.GetMembers().GetBeams().GetBeams())
            {
                StbGirderInfo girderInfo = new StbGirderInfo();
                nRet = GetStbGirderInfo(ref girderInfo, stbModel, beam, ElemKind.BEAM);
                if (nRet == 0)
                {
                    vStbGirderInfo.Add(girderInfo);
                }
            }
            // Brace
            foreach (var brace in stbModel.GetMembers().GetBraces().GetBraces())
            {
                StbBraceInfo braceInfo = new StbBraceInfo();
                nRet = GetStbBraceInfo(ref braceInfo, stbModel, brace, ElemKind.BRACE);
                if (nRet == 0)
                {
                    vStbBraceInfo.Add(braceInfo);
                }
            }
            // The ref lists are appended to, not cleared, so anything already in them stays ahead
            // of the new members.
            return 0;
        }

        /// <summary>
        /// 柱に使用された断面情報をリスト化 
        /// </summary>
        /// <param name="colmInfo"></param>
        /// <param name="stbModel"></param>
        /// <param name="stbColumn"></param>
        /// <returns></returns>
        public static int GetStbColumnInfo(ref StbColumnInfo colmInfo, CCalStbModelCLI stbModel, CCalStbColumnCLI stbColumn, ElemKind elemKind)
        {
            // Kind and section id are written before any check, so a rejected member still has
            // these set even though it is not added.
            colmInfo.enKind = elemKind;
            colmInfo.nIdSec = stbColumn.GetIdSection();
            // Code 1: section id below 1; code 2: either node id below 1; code 3: no element-id
            // property; code 4: section lookup failed.
            if (colmInfo.nIdSec < 1)
            {
                return 1;
            }
            colmInfo.nIdNode[0] = stbColumn.GetIdNodeBottom();
            colmInfo.nIdNode[1] = stbColumn.GetIdNodeTop();
            if (colmInfo.nIdNode[0] < 1 || colmInfo.nIdNode[1] < 1)
            {
                return 2;
            }
            // Stored in radians via RvGeomFuncs; the raw ST-Bridge value is passed straight in.
            colmInfo.dSecRot = RvGeomFuncs.DegreeToRadian(stbColumn.GetRotate());
            for (int i=0; i<2; i++)
            {
                // Index 0 is the bottom node and 1 the top node, matching the order read above.
                colmInfo.nodePnt[i] = RvSTBridge.GetStbNodePoint(stbModel, colmInfo.nIdNode[i]);
            }
            colmInfo.ofsStart = new XYZ(stbColumn.GetOffsetBottomX(), stbColumn.GetOffsetBottomY(), stbColumn.GetOffsetBottomZ());
            colmInfo.ofsEnd = new XYZ(stbColumn.GetOffsetTopX(), stbColumn.GetOffsetTopY(), stbColumn.GetOffsetTopZ());
            // ST-Bridgeから取得できない場合は、offset の x/y 成分で代用する
            if (RvGeomFuncs.IsZero(colmInfo.ofsStart.X) && RvGeomFuncs.IsZero(colmInfo.ofsStart.Y) 
                && RvGeomFuncs.IsZero(colmInfo.ofsStart.Z) && RvGeomFuncs.IsZero(colmInfo.ofsEnd.X) 
                && RvGeomFuncs.IsZero(colmInfo.ofsEnd.Y) && RvGeomFuncs.IsZero(colmInfo.ofsEnd.Z) )
            {
                // Used only when all six bottom and top offset components are zero; both ends then
                // get the same horizontal shift and no vertical one. Example: offsetX 50, offsetY
                // -25 and bottom node (0, 0, 3000) give bottom edge (50, -25, 3000).
                colmInfo.ofsStart = new XYZ(stbColumn.GetOffsetX(), stbColumn.GetOffsetY(), 0.0);
                colmInfo.ofsEnd = new XYZ(stbColumn.GetOffsetX(), stbColumn.GetOffsetY(), 0.0);
            }
            // Edge points are the node points shifted by the chosen offsets, before any
            // extension-property override.
            colmInfo.edgePnt[0] = new XYZ(colmInfo.nodePnt[0].X + colmInfo.ofsStart.X, colmInfo.nodePnt[0].Y + colmInfo.ofsStart.Y, colmInfo.nodePnt[0].Z + colmInfo.ofsStart.Z);
            colmInfo.edgePnt[1] = new XYZ(colmInfo.nodePnt[1].X + colmInfo.ofsEnd.X, colmInfo.nodePnt[1].Y + colmInfo.ofsEnd.Y, colmInfo.nodePnt[1].Z + colmInfo.ofsEnd.Z);
            for (int i = 0; i < 2; i++)
            {
                string sExtPropKey;
                if (i == 0)
                {
                    // These keys have the "{0}" placeholder filled with the start/end position
                    // name. The names looked up are the formatted strings plus X/Y/Z.
                    sExtPropKey = string.Format(ExtPropBottomEdge, ExtPropEdgeStartEndMid[i]);    // 上フランジ下端位置
                }
                else
                {
                    // For the top end the key is built from the top-edge template and "end",
                    // giving "top_edge_end_" before the axis letter.
                    sExtPropKey = string.Format(ExtPropTopEdge, ExtPropEdgeStartEndMid[i]);       // 下フランジ上端位置
                }
                // A complete X/Y/Z set in the extension properties replaces the computed end
                // point; a partial set leaves it unchanged.
                XYZ? ptEdge = GetExtPropPoint(stbColumn, sExtPropKey, ExtIdentifier);
                if(ptEdge != null)
                {
                    colmInfo.edgePnt[i] = (XYZ)ptEdge;
                }
            }
            // 要素ID
            CCalStbExtPropertyCLI? calStbExtProp = stbColumn.GetExtProperty(ExtPropElementId, ExtIdentifier);
            // Without the element-id property the member is rejected with code 3, even though its
            // geometry is already filled in.
            if (calStbExtProp == null)
            {
                return 3;
            }
            // The parse result is not checked, so a non-numeric value leaves nElemId at 0 because
            // int.TryParse writes 0 on failure.
            int.TryParse(calStbExtProp.GetValue(), out colmInfo.nElemId);

            string sKindStructure = stbColumn.GetKindStructure();
            // Starts at -1 so any structure kind other than "RC", "S" or "CFT" skips both readers
            // and ends in return code 4.
            int nRet = -1;
            if (sKindStructure == "RC")
            {
                nRet = GetStbColumnRcSec(ref colmInfo.vSecInfo, stbModel, colmInfo, colmInfo.nIdSec);
            }
            else if(sKindStructure == "S" || sKindStructure == "CFT")
            {
                nRet = GetStbColumnSec(ref colmInfo.vSecInfo, stbModel, colmInfo, colmInfo.nIdSec);
            }
            // Any non-zero code from the section readers collapses to 4 here.
            if (nRet != 0)
            {
                return 4;
            }
            return 0;
        }

        /// <summary>
        /// StbSecInfo 端部情報追加
        /// </summary>
        /// <param name="vSecInfo"></param>
        /// <param name="stbModel"></param>
        /// <param name="colmInfo"></param>
        /// <param name="nIdSec"></param>
        /// <returns></returns>
        public static int GetStbColumnSec(ref List<StbSecInfo> vSecInfo, CCalStbModelCLI stbModel, StbColumnInfo colmInfo, int nIdSec)
        {
            // A cache hit hands back the list stored for this id, replacing the member's own list
            // through the ref parameter.
            if (DicSecInfoFromSecId.TryGetValue(nIdSec, out List<StbSecInfo>? cachedSecInfo))
            {
                // The member now shares the first reader's list object rather than a copy.
                vSecInfo = cachedSecInfo;
                return 0;
            }
            var stbSecColmS = stbModel.GetSections().GetSecColumnS(nIdSec);
            if (stbSecColmS == null)
            {
                return 1;
            }
            // STB v2.0以降の場合
            CCalStbSecSteelColumnCLI? calStbSecSteelCol = stbSecColmS.FindSecSteelColumn(CCalStbConstCLI.STB_POS_ALL_CLI);
            // Falls back from the all-length position to the bottom position; if neither exists
            // the section is rejected with code 2.
            if (calStbSecSteelCol == null)
            {
                calStbSecSteelCol = stbSecColmS.FindSecSteelColumn(CCalStbConstCLI.STB_POS_BOTTOM_CLI);
            }
            if (calStbSecSteelCol == null)
            {
                return 2;
            }

            // A steel column always ends up with exactly one section entry, taken from the single
            // position found above.
            StbSecInfo stbSecInfo = new StbSecInfo();
            stbSecInfo.sShape = calStbSecSteelCol.GetShape();
            stbSecInfo.sStrength = calStbSecSteelCol.GetStrengthMain();

            // The shape string is the key into the steel catalog; a shape missing from the catalog
            // gives code 3.
            CCalStbSecSteelCLI calStbSecSteel = stbModel.GetSections().GetSecSteel();
            CCalStbSecAbstractCLI calStbSecAbs = calStbSecSteel.FindSecSteel(stbSecInfo.sShape);
            if (calStbSecAbs == null)
            {
                return 3;
            }
            stbSecInfo.secKind = calStbSecAbs.GetKind();
            // Get fills dSize and nSecSide in place and returns the section name stored in sName.
            stbSecInfo.sName = calStbSecAbs.Get(stbSecInfo.sSecType, stbSecInfo.dSize, out stbSecInfo.nSecSide);
            vSecInfo.Add(stbSecInfo);
            // The member's own list is stored, so later columns with this section id receive this
            // same list object.
            DicSecInfoFromSecId[nIdSec] = vSecInfo;
            return 0;
        }
        /// <summary>
        /// StbSecInfo RC断面情報追加
        /// </summary>
        /// <param name="vSecInfo"></param>
        /// <param name="stbModel"></param>
        /// <param name="nIdSec"></param>
        /// <returns></returns>
        public static int GetStbColumnRcSec(ref List<StbSecInfo> vSecInfo, CCalStbModelCLI stbModel, StbColumnInfo colmInfo, int nIdSec)
        {
            // Same cache as the steel readers, so the first list stored for an id is returned
            // whatever kind of section it came from.
            if (DicSecInfoFromSecId.TryGetValue(nIdSec, out List<StbSecInfo>? stbSecInfo))
            {
                vSecInfo = stbSecInfo;
                return 0;
            }
            var stbSecColumnRC = stbModel.GetSections().GetSecColumnRC(nIdSec);
            if (stbSecColumnRC == null)
            {
                return 1;
            }
            var stbSecFigured = stbSecColumnRC.GetSecFigure();
            double[] dSize = new double[4];
            // GetSize reports how many sizes it gave; fewer than two means width and depth are not
            // both available.
            int nSize = stbSecFigured.GetSize(ref dSize[0], ref dSize[1], ref dSize[2], ref dSize[3]); 
            if (nSize < 2)
            {
                return 2;
            }
            // A zero width or depth is rejected with the same code 2 as too few sizes.
            if(RvGeomFuncs.IsZero(dSize[0]) || RvGeomFuncs.IsZero(dSize[1]))
            {
                return 2;
            }
            var secType = stbSecFigured.GetKind();
            StbSecInfo stbSecInfoRc = new StbSecInfo();
            // The "0.#" format drops a trailing .0, so sizes 600 and 800 give "RC-600x800" while
            // 450.5 and 800 give "RC-450.5x800".
            stbSecInfoRc.sShape = $"RC-{dSize[0]:0.#}x{dSize[1]:0.#}";
            stbSecInfoRc.dSize[0] = dSize[0];
            stbSecInfoRc.dSize[1] = dSize[1];
            stbSecInfoRc.sName = stbSecInfoRc.sShape;
            stbSecInfoRc.sStrength = "コンクリート";
            // RC sections have no steel kind, so the invalid steel type marks them; sSecType and
            // nSecSide stay at their defaults.
            stbSecInfoRc.secKind = SEC_STEEL_ENUM_CLI.TSEC_TYPE_INVALID_CLI;
            vSecInfo.Add(stbSecInfoRc);
            // Cached only after a valid size pair was found, so failed lookups are retried for the
            // next member using this id.
            DicSecInfoFromSecId[nIdSec] = vSecInfo;
            return 0;
        }

        /// <summary>
        /// StbSecInfo 梁情報追加 （各部材ごとに整理することは出来ない）
        /// </summary>
        /// <param name="vSecInfo"></param>
        /// <param name="stbModel"></param>
        /// <param name="girderInfo"></param>
        /// <param name="nIdSec"></param>
        /// <returns></returns>
        public static int GetStbGirderInfo(ref StbGirderInfo girderInfo, CCalStbModelCLI stbModel, CCalStbGirderCLI stbGirder, 
                                            ElemKind elemKind)
        {
            // Return codes match GetStbColumnInfo: 1 section id, 2 node ids, 3 element-id
            // property, 4 section lookup.
            girderInfo.enKind = elemKind;
            girderInfo.nIdSec = stbGirder.GetIdSection();
            if (girderInfo.nIdSec < 1)
            {
                return 1;
            }
            girderInfo.nIdNode[0] = stbGirder.GetIdNodeStart();
            girderInfo.nIdNode[1] = stbGirder.GetIdNodeEnd();
            if (girderInfo.nIdNode[0] < 1 || girderInfo.nIdNode[1] < 1)
            {
                return 2;
            }
            // Joint lengths are stored only; edge points computed below do not use them.
            girderInfo.dJntLeng[0] = stbGirder.GetJointStart();
            girderInfo.dJntLeng[1] = stbGirder.GetJointEnd();
            girderInfo.dSecRot = RvGeomFuncs.DegreeToRadian(stbGirder.GetRotate());
            for (int i = 0; i < 2; i++)
            {
                girderInfo.nodePnt[i] = RvSTBridge.GetStbNodePoint(stbModel, girderInfo.nIdNode[i]);
            }
            girderInfo.ofsStart = new XYZ(stbGirder.GetOffsetStartX(), stbGirder.GetOffsetStartY(), stbGirder.GetOffsetStartZ());
            girderInfo.ofsEnd = new XYZ(stbGirder.GetOffsetEndX(), stbGirder.GetOffsetEndY(), stbGirder.GetOffsetEndZ());
            girderInfo.dOffset = stbGirder.GetOffset();
            girderInfo.dLevel = stbGirder.GetLevel();

            // Any non-zero component among the six per-end offsets makes them take priority over
            // dOffset and dLevel.
            if (!RvGeomFuncs.IsZero(girderInfo.ofsStart[0]) || !RvGeomFuncs.IsZero(girderInfo.ofsStart[1])
                || !RvGeomFuncs.IsZero(girderInfo.ofsStart[2]) || !RvGeomFuncs.IsZero(girderInfo.ofsEnd[0])
                || !RvGeomFuncs.IsZero(girderInfo.ofsEnd[1]) || !RvGeomFuncs.IsZero(girderInfo.ofsEnd[2]))    // !=0.0
            {
                // Each end is shifted by its own offset, so start and end may move by different
                // amounts.
                girderInfo.edgePnt[0] = new XYZ(girderInfo.nodePnt[0].X + girderInfo.ofsStart.X, girderInfo.nodePnt[0].Y + girderInfo.ofsStart.Y, girderInfo.nodePnt[0].Z + girderInfo.ofsStart.Z);
                girderInfo.edgePnt[1] = new XYZ(girderInfo.nodePnt[1].X + girderInfo.ofsEnd.X, girderInfo.nodePnt[1].Y + girderInfo.ofsEnd.Y, girderInfo.nodePnt[1].Z + girderInfo.ofsEnd.Z);
            }
            else
            {
                // With no per-end offsets the edges start as copies of the node points.
                for (int i = 0; i < 2; i++)
                {
                    girderInfo.edgePnt[i] = new XYZ(girderInfo.nodePnt[i].X, girderInfo.nodePnt[i].Y, girderInfo.nodePnt[i].Z);
                }
                // Horizontal offset and level are applied only when at least one of them is
                // non-zero; otherwise the edges stay on the nodes.
                if (!RvGeomFuncs.IsZero(girderInfo.dOffset) || !RvGeomFuncs.IsZero(girderInfo.dLevel))
                {
                    // オフセットも入力している場合は、こちらを優先する。
                    XYZ ptLocalZ = new XYZ(0, 0, 1);
                    // Local X runs from the start node toward the end node, using the RvGeom
                    // vector helper.
                    XYZ ptLocalX = RvGeomFuncs.GetVector(girderInfo.nodePnt[0], girderInfo.nodePnt[1]);
                    // Local Y is global Z crossed with local X, giving a horizontal direction at
                    // right angles to the member.
                    XYZ ptLocalY = ptLocalZ.CrossProduct(ptLocalX).Normalize();
                    // Local Z is rebuilt from X and Y so the three axes are mutually
                    // perpendicular; for a sloped member it tilts away from global Z.
                    ptLocalZ = ptLocalX.CrossProduct(ptLocalY).Normalize();
                    Transform trans = RvGeomFuncs.GetTransformFromVector(girderInfo.nodePnt[0], ptLocalX, ptLocalY, ptLocalZ);
                    // The local point (0, dOffset, dLevel) places the start edge sideways by
                    // dOffset along local Y and up by dLevel along local Z from the start node.
                    girderInfo.edgePnt[0] = trans.OfPoint(new XYZ(0, girderInfo.dOffset, girderInfo.dLevel));
                    // At this point edgePnt[1] still equals the end node point, so moving the
                    // origin there applies the same sideways and vertical shift at the end.
                    trans.Origin = girderInfo.edgePnt[1];
                    girderInfo.edgePnt[1] = trans.OfPoint(new XYZ(0, girderInfo.dOffset, girderInfo.dLevel));
                }
            }
            // 拡張プロパティ情報
            for (int i=0; i<2; i++)
            {
                // Girders and beams read the web-edge keys, e.g. "web_edge_start_" for end 0 and
                // "web_edge_end_" for end 1.
                string sExtPropKey = string.Format(ExtPropWebEdge, ExtPropEdgeStartEndMid[i]);
                XYZ? ptEdge = GetExtPropPoint(stbGirder, sExtPropKey, ExtIdentifier);
                if (ptEdge != null)
                {
                    // A full extension-property point overrides whichever of the geometric rules
                    // above was used.
                    girderInfo.edgePnt[i] = (XYZ)ptEdge;
                }
            }
            // Geometry is complete before this check, but a member without the element-id property
            // is still rejected with code 3.
            CCalStbExtPropertyCLI? calStbExtProp = stbGirder.GetExtProperty(ExtPropElementId, ExtIdentifier);
            if (calStbExtProp == null)
            {
                return 3;
            }
            // The parse result is not checked; a non-numeric value leaves nElemId at 0.
            int.TryParse(calStbExtProp.GetValue(), out girderInfo.nElemId);
            // Girders and beams both use the steel beam section reader; there is no RC branch
            // here, so a member without a steel beam section returns 4.
            if (GetStbGirderSec(ref girderInfo.vSecInfo, stbModel, girderInfo, girderInfo.nIdSec) != 0)
            {
                return 4;
            }
            return 0;
        }

        /// <summary>
        /// StbSecInfo 梁断面情報追加
        /// </summary>
        /// <param name="vSecInfo"></param>
        /// <param name="stbModel"></param>
        /// <param name="girderInfo"></param>
        /// <param name="nIdSec"></param>
        /// <returns></returns>
        public static int GetStbGirderSec(ref List<StbSecInfo> vSecInfo, CCalStbModelCLI stbModel, StbGirderInfo girderInfo, int nIdSec)
        {
            // A cache hit shares the stored list with this member and skips the lookups below.
            if (DicSecInfoFromSecId.TryGetValue(nIdSec, out List<StbSecInfo>? cachedSecInfo))
            {
                vSecInfo = cachedSecInfo;
                return 0;
            }
            // Code 1 when no steel beam section has this id.
            var stbSecBeamS = stbModel.GetSections().GetSecBeamS(nIdSec);
            if (stbSecBeamS == null)
            {
                return 1;
            }
            // STB v2.0以降の場合
            string[] strSecPos = { CCalStbConstCLI.STB_POS_ALL_CLI, CCalStbConstCLI.STB_POS_START_CLI 
                                            ,CCalStbConstCLI.STB_POS_CENTER_CLI, CCalStbConstCLI.STB_POS_END_CLI };
            List<CCalStbSecSteelBeamCLI> lstCalStbSecSteelBeam = new();
            // An all-length entry is used alone; without it, the start, center and end entries are
            // collected in that order, giving between zero and three entries.
            CCalStbSecSteelBeamCLI? calStbSecSteelBeam = stbSecBeamS.FindSecSteelBeam(strSecPos[0]);
            if (calStbSecSteelBeam == null)
            {
                // Index i+1 walks strSecPos[1] to strSecPos[3]; positions that are absent are
                // skipped.
                for(int i=0; i<3; i++)
                {
                    calStbSecSteelBeam = stbSecBeamS.FindSecSteelBeam(strSecPos[i+1]);
                    if (calStbSecSteelBeam != null)
                    {
                        lstCalStbSecSteelBeam.Add(calStbSecSteelBeam);
                    }
                }
            }
            else
            {
                lstCalStbSecSteelBeam.Add(calStbSecSteelBeam);
            }
            // Code 2 when neither the all-length entry nor any positional entry exists.
            if (lstCalStbSecSteelBeam.Count <= 0)
            {
                return 2;
            }
            // すべて情報を格納する
            foreach (var secSteelBeam in lstCalStbSecSteelBeam)
            {
                StbSecInfo stbSecInfo = new StbSecInfo();
                stbSecInfo.sShape = secSteelBeam.GetShape();
                stbSecInfo.sStrength = secSteelBeam.GetStrengthMain();

                CCalStbSecSteelCLI calStbSecSteel = stbModel.GetSections().GetSecSteel();
                CCalStbSecAbstractCLI calStbSecAbs = calStbSecSteel.FindSecSteel(stbSecInfo.sShape);
                // Entries whose shape is missing from the steel catalog are skipped rather than
                // failing the member.
                if (calStbSecAbs != null)
                {
                    stbSecInfo.secKind = calStbSecAbs.GetKind();
                    stbSecInfo.sName = calStbSecAbs.Get(stbSecInfo.sSecType, stbSecInfo.dSize, out stbSecInfo.nSecSide);
                    vSecInfo.Add(stbSecInfo);
                }
            }
            // If every shape was missing, the method still returns 0 with an empty list and
            // nothing is cached, so the next member with this id repeats the lookup.
            if (vSecInfo.Count > 0)
            {
                DicSecInfoFromSecId[nIdSec] = vSecInfo;
            }
            return 0;
        }

        /// <summary>
        /// StbSecInfo 筋交情報追加 （各部材ごとに整理することは出来ない）
        /// </summary>
        /// <param name="vSecInfo"></param>
        /// <param name="stbModel"></param>
        /// <param name="girderInfo"></param>
        /// <param name="nIdSec"></param>
        /// <returns></returns>
        public static int GetStbBraceInfo(ref StbBraceInfo braceInfo, CCalStbModelCLI stbModel, CCalStbBraceCLI stbBrace, ElemKind elemKind)
        {
            // Return codes match the other member readers: 1 section id, 2 node ids, 3 element-id
            // property, 4 section lookup.
            braceInfo.enKind = elemKind;
            braceInfo.nIdSec = stbBrace.GetIdSection();
            if (braceInfo.nIdSec < 1)
            {
                return 1;
            }
            braceInfo.nIdNode[0] = stbBrace.GetIdNodeStart();
            braceInfo.nIdNode[1] = stbBrace.GetIdNodeEnd();
            if (braceInfo.nIdNode[0] < 1 || braceInfo.nIdNode[1] < 1)
            {
                return 2;
            }
            for (int i = 0; i < 2; i++)
            {
                braceInfo.nodePnt[i] = RvSTBridge.GetStbNodePoint(stbModel, braceInfo.nIdNode[i]);
            }
            // Braces always use node point plus per-end offset, with no horizontal-offset fallback
            // and no extension-property edge override.
            braceInfo.ofsStart = new XYZ(stbBrace.GetOffsetStartX(), stbBrace.GetOffsetStartY(), stbBrace.GetOffsetStartZ());
            braceInfo.ofsEnd = new XYZ(stbBrace.GetOffsetEndX(), stbBrace.GetOffsetEndY(), stbBrace.GetOffsetEndZ());
            braceInfo.edgePnt[0] = new XYZ(braceInfo.nodePnt[0].X + braceInfo.ofsStart.X, braceInfo.nodePnt[0].Y + braceInfo.ofsStart.Y, braceInfo.nodePnt[0].Z + braceInfo.ofsStart.Z);
            braceInfo.edgePnt[1] = new XYZ(braceInfo.nodePnt[1].X + braceInfo.ofsEnd.X, braceInfo.nodePnt[1].Y + braceInfo.ofsEnd.Y, braceInfo.nodePnt[1].Z + braceInfo.ofsEnd.Z);
            // Missing element-id property rejects the brace with code 3 after its geometry is
            // filled.
            CCalStbExtPropertyCLI? calStbExtProp = stbBrace.GetExtProperty(ExtPropElementId, ExtIdentifier);
            if (calStbExtProp == null)
            {
                return 3;
            }
            int.TryParse(calStbExtProp.GetValue(), out braceInfo.nElemId);

            // Only the steel brace section reader is used, so a brace without a steel brace
            // section returns 4.
            if (GetStbBraceSec(ref braceInfo.vSecInfo, stbModel, braceInfo, braceInfo.nIdSec) != 0)
            {
                return 4;
            }
            return 0;
        }

        /// <summary>
        /// StbSecInfo 筋交断面情報追加
        /// </summary>
        /// <param name="vSecInfo"></param>
        /// <param name="stbModel"></param>
        /// <param name="braceInfo"></param>
        /// <param name="nIdSec"></param>
        /// <returns></returns>
        public static int GetStbBraceSec(ref List<StbSecInfo> vSecInfo, CCalStbModelCLI stbModel, StbBraceInfo braceInfo, int nIdSec)
        {
            // A cache hit shares the stored list with this brace and returns at once.
            if (DicSecInfoFromSecId.TryGetValue(nIdSec, out List<StbSecInfo>? cachedSecInfo))
            {
                vSecInfo = cachedSecInfo;
                return 0;
            }
            var stbSecBraceS = stbModel.GetSections().GetSecBraceS(nIdSec);
            if (stbSecBraceS == null)
            {
                return 1;
            }
            // STB v2.0以降の場合
            string[] strSecPos = { CCalStbConstCLI.STB_POS_ALL_CLI, CCalStbConstCLI.STB_POS_CENTER_CLI
                                        ,CCalStbConstCLI.STB_POS_BOTTOM_CLI, CCalStbConstCLI.STB_POS_TOP_CLI };
            List<CCalStbSecSteelBraceCLI> lstCalStbSecSteelBrace = new();
            CCalStbSecSteelBraceCLI? calStbSecsSteelBrace = null;
            // An all-length entry is used alone; otherwise center, bottom and top entries are
            // gathered in that order.
            calStbSecsSteelBrace = stbSecBraceS.FindSecSteelBrace(strSecPos[0]);
            if (calStbSecsSteelBrace == null)
            {
                // The loop runs from index 1 to the end of strSecPos, so every positional entry
                // after the all-length one is tried.
                for(int i=1; i<strSecPos.Length; i++)
                {
                    calStbSecsSteelBrace = stbSecBraceS.FindSecSteelBrace( strSecPos[i] );
                    if( calStbSecsSteelBrace != null )
                    {
                        lstCalStbSecSteelBrace.Add(calStbSecsSteelBrace);
                    }
                }
            }
            else
            {
                lstCalStbSecSteelBrace.Add(calStbSecsSteelBrace);
            }
            // Code 2 when no position yields a steel brace entry.
            if (lstCalStbSecSteelBrace.Count <= 0)
            {
                return 2;
            }
            // すべて情報を格納する
            foreach (var secSteelBrace in lstCalStbSecSteelBrace)
            {
                StbSecInfo stbSecInfo = new StbSecInfo();
                stbSecInfo.sShape = secSteelBrace.GetShape();
                stbSecInfo.sStrength = secSteelBrace.GetStrengthMain();

                CCalStbSecSteelCLI calStbSecSteel = stbModel.GetSections().GetSecSteel();
                CCalStbSecAbstractCLI calStbSecAbs = calStbSecSteel.FindSecSteel(stbSecInfo.sShape);
                // Shapes absent from the steel catalog are dropped without affecting the return
                // code.
                if (calStbSecAbs != null)
                {
                    stbSecInfo.secKind = calStbSecAbs.GetKind();
                    stbSecInfo.sName = calStbSecAbs.Get(stbSecInfo.sSecType, stbSecInfo.dSize, out stbSecInfo.nSecSide);
                    vSecInfo.Add(stbSecInfo);
                }
            }
            // An empty result is returned as success but not cached, so the lookup is repeated for
            // later braces with this id.
            if (vSecInfo.Count > 0)
            {
                DicSecInfoFromSecId[nIdSec] = vSecInfo;
            }
            return 0;
        }
    }
}
