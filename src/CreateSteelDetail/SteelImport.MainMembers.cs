/*
 * Creates Revit family instances for the columns, posts, girders, beams and braces of a structural
 * model held in m_stbModel. CreateColumns, CreateGirders and CreateBraces each open one
 * Transaction per member group. For each member they register a failure handler, move the progress
 * bar, check for cancellation and call a per-member create method. CreateColumn and CreateGirder
 * check section and node IDs and get a FamilySymbol through a cache keyed by section ID. On a
 * cache miss they build family parameter values from the steel shape's size list. They then work
 * out placement points and levels, create the instance inside a SubTransaction and record its
 * element ID under the member ID.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Reflection;

using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.Creation;
using Autodesk.Revit.DB.Structure;
using RvCommon;
using RvGeom;
using CalStbCLI;
using CreateSteelDetail.Properties;
#endregion
namespace CreateSteelDetail
{
    internal partial class SteelImport : SteelCommandBase, IDisposable
    {
        /// <summary>
        /// 柱作成
        /// </summary>
        /// <returns></returns>
        public int CreateColumns(RvTreadProgressBar prgBar, int nEndPos)
        {
            int nColumnNum;
            int nPostNum;
            CCalStbColumnsCLI stbColms;
            CCalStbPostsCLI stbPosts;
            stbColms = m_stbModel.GetMembers().GetColumns();
            stbPosts = m_stbModel.GetMembers().GetPosts();
            nColumnNum = stbColms.GetColumns().Count;
            nPostNum = stbPosts.GetPosts().Count;
            // With no columns and no posts the method returns before reading the progress bar,
            // which also avoids dividing by zero on the next lines.
            if (nColumnNum == 0 && nPostNum == 0) return 0;
            //プログレスバーの位置
            int nProgStart = prgBar.Value;
            // One interval covers both groups, and nProgLoop is not reset between them. Example:
            // start 20, end 60, 3 columns and 5 posts gives 40/8 = 5, so columns sit at 20, 25, 30
            // and posts continue at 35 through 55.
            double dProgIntvToNext = (double)(nEndPos - nProgStart) / (nColumnNum + nPostNum);
            int nProgLoop = 0;
            String sProgMsg;
            sProgMsg = "本" + Resources.IMP_PROG_CREATE_COLM;

            //柱
            using (Transaction tran = new Transaction(DbDoc, "Create Columns"))
            {
                int nCreate = 0;
                // All columns share this one transaction, so a cancel rolls back every column
                // created so far in it.
                tran.Start();
                foreach (CCalStbColumnCLI stbColCLI in stbColms.GetColumns())
                {
                    // Registers the failure handler with a header that carries this member's ID,
                    // so failures raised while this member is built can be reported against it.
                    RvCommonFuncs.CreateFailureHandler(tran, SteelLogOut.Instance, SteelLogOut.HeaderCreateColumn + " ID[" + stbColCLI.GetId() + "]");
                    // The position is set before nProgLoop is incremented, so the first member
                    // shows at nProgStart.
                    prgBar.SetPos(nProgStart + (int)(nProgLoop * dProgIntvToNext));
                    prgBar.StartDummySubProgress();
                    nProgLoop++;
                    // Cancellation is checked only between members. It discards this group's
                    // uncommitted work, and the posts group is never started.
                    if (prgBar.Canceled)
                    {
                        tran.RollBack();
                        // Returns the same 0 as a normal finish, so callers must check
                        // prgBar.Canceled to tell the two apart.
                        return 0;
                    }
                    // The per-member result code is not checked, so a member that fails with a
                    // nonzero code does not stop the loop or the commit.
                    nCreate = CreateColumn(prgBar, 0, stbColCLI, tran);
                    prgBar.StopDummySubProgress();
                }
                tran.Commit();
            }

            // The post group follows the committed column transaction, so cancelling during posts
            // keeps the columns already committed.
            sProgMsg = "間" + Resources.IMP_PROG_CREATE_COLM;

            //間柱
            using (Transaction tran = new Transaction(DbDoc, "Create Posts"))
            {
                int nCreate = 0;
                tran.Start();
                foreach (CCalStbPostCLI stbPost in stbPosts.GetPosts())
                {
                    RvCommonFuncs.CreateFailureHandler(tran, SteelLogOut.Instance, SteelLogOut.HeaderCreateColumn + " ID[" + stbPost.GetId() + "]");
                    prgBar.SetPos(nProgStart + (int)(nProgLoop * dProgIntvToNext));
                    prgBar.StartDummySubProgress();
                    nProgLoop++;
                    if (prgBar.Canceled)
                    {
                        tran.RollBack();
                        return 0;
                    }
                    // A post is passed as CCalStbColumnCLI with nType 1, which later makes both
                    // support conditions PIN instead of FIX.
                    nCreate = CreateColumn(prgBar, 1, stbPost, tran);
                    prgBar.StopDummySubProgress();
                }
                tran.Commit();
            }
            // The result is 0 whether members succeeded, failed or were cancelled.
            return 0;
        }
        /// <summary>
        /// 柱作成
        /// </summary>
        /// <param name="nType">0:柱、1:間柱</param>
        /// <param name="stbColm"></param>
        /// <returns></returns>
        public int CreateColumn
        (RvTreadProgressBar prgBar, int nType, CCalStbColumnCLI stbColm, Transaction tran = null)
        {
            int[] nIdNode = new int[2];
            string sProgMsg;
            // Holds the caller's message so the member ID can be appended for this member and the
            // message restored after a successful creation.
            sProgMsg = prgBar.Message;
            // Appends the member ID to the progress message while this member is being built.
            prgBar.Message = sProgMsg + string.Format(Resources.ELEMENT_INFO, stbColm.GetId());
            int nIdSec = stbColm.GetIdSection();
            // Result codes: 1 no section ID, 2 bad node ID, 3 no family symbol, 4 no steel column
            // section, 5 instance not created, 6 exception, 0 success.
            if (nIdSec < 1) return 1;
            nIdNode[0] = stbColm.GetIdNodeBottom();
            nIdNode[1] = stbColm.GetIdNodeTop();
            if (nIdNode[0] < 1 || nIdNode[1] < 1) return 2;
            double dInterval = 0d;
            string sFamName = string.Empty;
            string sTypeName = string.Empty;
            double dJointH = 0d;
            // dInterval is 0 here. The family and type names come back through out parameters but
            // are not used further in this method.
            FamilySymbol fSymbol = GetColmFamilySymbol(out sFamName, out sTypeName, out dJointH, stbColm, nIdSec, dInterval, tran);
            if (fSymbol == null) return 3;
            //柱断面があるか
            CCalStbSecColumnSCLI secColmS = m_stbModel.GetSections().GetSecColumnS(nIdSec);
            if (secColmS == null) return 4;
            //取得
            //オフセットで作成。
            XYZ[] pntOffset = new XYZ[2];
            // If any end has its own offset, the bottom and top each get a 3D offset. Otherwise
            // both ends get the same planar offset (GetOffsetX, GetOffsetY, 0), which keeps the
            // column's slope unchanged.
            if (RvGeom.RvGeomFuncs.CompareDouble(stbColm.GetOffsetBottomX(), 0) != 0
                    || RvGeom.RvGeomFuncs.CompareDouble(stbColm.GetOffsetBottomY(), 0) != 0
                    || RvGeom.RvGeomFuncs.CompareDouble(stbColm.GetOffsetBottomZ(), 0) != 0
                    || RvGeom.RvGeomFuncs.CompareDouble(stbColm.GetOffsetTopX(), 0) != 0
                    || RvGeom.RvGeomFuncs.CompareDouble(stbColm.GetOffsetTopY(), 0) != 0
                    || RvGeom.RvGeomFuncs.CompareDouble(stbColm.GetOffsetTopZ(), 0) != 0)
            {
                pntOffset[0] = RvGeom.RvGeomFuncs.GetXYZ(stbColm.GetOffsetBottomX(), stbColm.GetOffsetBottomY(), stbColm.GetOffsetBottomZ());
                pntOffset[1] = RvGeom.RvGeomFuncs.GetXYZ(stbColm.GetOffsetTopX(), stbColm.GetOffsetTopY(), stbColm.GetOffsetTopZ());
            }
            else
            {
                // Example: OffsetX 50 and OffsetY 0 shift both ends by (50, 0, 0), so a vertical
                // column stays vertical.
                pntOffset[0] = RvGeom.RvGeomFuncs.GetXYZ(stbColm.GetOffsetX(), stbColm.GetOffsetY(), (double)0);
                pntOffset[1] = RvGeom.RvGeomFuncs.GetXYZ(stbColm.GetOffsetX(), stbColm.GetOffsetY(), (double)0);
            }
            Level[] level = new Level[2];
            XYZ[] pnt = new XYZ[2];
            double[] dTopOffset = new double[2];
            int nIdx;
            for (nIdx = 0; nIdx < 2; nIdx++)
            {
                // The node point and the offset are added component-wise, so both must be in the
                // same length unit.
                XYZ offsetNode = GetStbNodePoint(nIdNode[nIdx]);
                pnt[nIdx] = RvGeom.RvGeomFuncs.GetXYZ(offsetNode.X + pntOffset[nIdx].X, offsetNode.Y + pntOffset[nIdx].Y, offsetNode.Z + pntOffset[nIdx].Z);
                // stbStory is passed by value, so it is still null after the call; only the
                // returned story height is used.
                CCalStbStoryCLI stbStory = null;
                double dStoryZ = GetStbNodeStory(stbStory, (int)nIdNode[nIdx]);
                // Each end is attached to the level nearest its story height, not to its own Z.
                level[nIdx] = LevelMgr.GetNearLevel(dStoryZ);
                // The end's height above its story becomes that end's level offset. Example: story
                // at 3000 and end Z 3100 gives 100.
                dTopOffset[nIdx] = pnt[nIdx].Z - dStoryZ;
            }
            int nDefineType = 0; // 0:垂直に建てる 1:斜めに建てる。
            // Only X and Y decide whether the column is slanted. Ends at (0,0,0) and (0,0,3000)
            // build vertically; (0,0,0) and (100,0,3000) use the two-point slanted overload.
            if (RvGeom.RvGeomFuncs.CompareDouble(pnt[0].X, pnt[1].X) != 0
                    || RvGeom.RvGeomFuncs.CompareDouble(pnt[0].Y, pnt[1].Y) != 0)
            {
                nDefineType = 1;
            }
            // The rotation is passed on as read. CreateGirder converts degrees to radians, but no
            // conversion is done here.
            double dRotate = stbColm.GetRotate();
            string sSupportStart = stbColm.GetConditionBottom();
            string sSupportEnd = stbColm.GetConditionTop();
            // The conditions just read from the member are overwritten: columns (nType 0) always
            // get FIX at both ends and posts always get PIN.
            if (nType == 0)
            {
                sSupportStart = sSupportEnd = "FIX";
            }
            else
            {
                sSupportStart = sSupportEnd = "PIN";
            }
            SteelColm colm = new SteelColm();
            // The SubTransaction lets one failed column be rolled back while the outer group
            // transaction keeps the other columns.
            using (SubTransaction subTran = new SubTransaction(DbDoc))
            {
                subTran.Start();
                try
                {
                    // The vertical overload takes only the base point. The slanted overload takes
                    // both end points.
                    if (nDefineType == 0) colm.CreateInstance(DbDoc, fSymbol, level[0], level[1], pnt[0],  dTopOffset[0], dTopOffset[1], dRotate, sSupportStart, sSupportEnd);
                    else colm.CreateInstance(DbDoc, fSymbol, level[0], level[1], pnt[0], pnt[1], 1, 1, dTopOffset[0], dTopOffset[1], dRotate, sSupportStart, sSupportEnd);
                    // A null instance is rolled back and reported as code 5 without throwing.
                    if (colm.IsInstanceNull())
                    {
                        subTran.RollBack();
                        return 5;
                    }

                    //ジョイントの追加
                    double dJointHeight = stbColm.GetJointBottom();
                    // A joint height is applied only when it is neither the DBL_MIN "unset" value
                    // nor zero. It is read in millimetres and converted to feet, so 500 mm becomes
                    // about 1.64 ft.
                    if (!CCalStbManagerCLI.IsDBLMIN(dJointHeight) && !RvGeomFuncs.IsZero(dJointHeight))
                    {
                        colm.SetJointHeight(RvGeomFuncs.MmToFeet(dJointHeight));
                    }
                    // The top joint goes through the same checks as the bottom one and uses the
                    // separate up-joint setter.
                    dJointHeight = stbColm.GetJointTop();
                    if (!CCalStbManagerCLI.IsDBLMIN(dJointHeight) && !RvGeomFuncs.IsZero(dJointHeight))
                    {
                        colm.SetJointHeightUp(RvGeomFuncs.MmToFeet(dJointHeight));
                    }
                    subTran.Commit();
                }
                catch (System.Exception e)
                {
                    // Any exception from creation or the joint setters is logged with its message
                    // and the member is skipped with code 6.
                    LogTraceDebug(SteelLogOut.HeaderCreateColumn, e.Message);
                    subTran.RollBack();
                    return 6;
                };
            }
            // Progress is stepped and the message restored only on the success path.
            prgBar.SubStep();
            prgBar.Message = sProgMsg;
            // Member IDs must be unique across columns and posts, because both go into this
            // dictionary and Dictionary.Add throws on a repeated key outside the try block.
            DicColmElemFromStb.Add(stbColm.GetId(), colm.FamilyInstance.Id);
            return 0;
        }
        /// <summary>
        /// ファミリーシンボル取得
        /// </summary>
        /// <param name="sFamName"></param>
        /// <param name="sTypeName"></param>
        /// <param name="dJointH"></param>
        /// <param name="stbColm"></param>
        /// <param name="nIdSec"></param>
        /// <param name="dInterval"></param>
        /// <param name="tran"></param>
        /// <returns></returns>
        public FamilySymbol GetColmFamilySymbol
        (out string sFamName, out string sTypeName, out double dJointH, CCalStbColumnCLI stbColm, int nIdSec, double dInterval = 0f, Transaction tran = null)
        {
            // The out values are set first so that every return path leaves them assigned.
            sFamName = string.Empty;
            sTypeName = string.Empty;
            dJointH = 0;
            // A missing column section gives a null symbol, which CreateColumn turns into code 3.
            CCalStbSecColumnSCLI stbColmS = m_stbModel.GetSections().GetSecColumnS(nIdSec);
            if (stbColmS == null) return null;
            // dJointH is filled before the cache check, so it is set even on a cache hit. The name
            // outputs stay empty on a hit.
            dJointH = stbColm.GetJointBottom();
            FamilySymbol symbol = null;
            // The cache is keyed only by section ID, so every column sharing a section reuses the
            // first symbol built for it.
            if (DicColmSymbolFromSecId.TryGetValue(nIdSec, out symbol)) return symbol;
            Dictionary<string, RvCommonFuncs.ParamValue> paramValueList =
                GetFamilyParamValueFromStbColm(out sFamName, out sTypeName, stbColmS, dInterval);
            // The symbol is resolved from the family name, type name and parameter values inside
            // the caller's transaction.
            symbol = SymbolMgr.GetFamilySymbol(sFamName, sTypeName, paramValueList, tran);
            // The result is stored even if it is null. A later TryGetValue then succeeds and
            // returns that null without retrying.
            m_dicColmSymbolFromSecId.Add(nIdSec, symbol);
            return symbol;
        }
        public Dictionary<string, RvCommonFuncs.ParamValue> GetFamilyParamValueFromStbColm(out string famName,
            out string typeName, CCalStbSecColumnSCLI stbSecColmS, double dInterval = 0f)
        {
            famName = "";
            typeName = "";
            string sName = stbSecColmS.GetName();
            string sFloor = stbSecColmS.GetFloor();
            // The type name is the floor string followed by the section name. For example, "2F"
            // and "C1" give "2FC1".
            typeName = sFloor + sName;
            //鉄骨情報から名前とサイズリストを取得する
            CCalStbSecSteelColumnCLI stbSecS = stbSecColmS.FindSecSteelColumn(CCalStbConstCLI.STB_POS_ALL_CLI);
            if (stbSecS == null)
            {
                stbSecS = stbSecColmS.FindSecSteelColumn(CCalStbConstCLI.STB_POS_BOTTOM_CLI);
            }
            // Missing steel data returns null rather than an empty dictionary.
            if (stbSecS == null) return null;
            string sShape = stbSecS.GetShape();
            CCalStbSecAbstractCLI stbSec = m_stbModel.GetSections().GetSecSteel().FindSecSteel(sShape);
            if (stbSec == null) return null;
            SEC_STEEL_ENUM_CLI kind;
            kind = stbSec.GetKind();
            int nSizeListSize;
            // The size list is fixed at six entries; nSizeListSize reports how many the shape
            // filled.
            double[] dSizeList = new double[6];
            string refName = "";
            // refName is passed by value, so it is still empty when handed to
            // GetFamilyKindFromSTB.
            stbSec.Get(refName, dSizeList, out nSizeListSize);
            // The final 0 is the girder-type argument, fixed for columns. The beam path passes 0
            // or 1 here.
            SteelDefine.FamilyKind familyKind = SteelDefine.Instance.GetFamilyKindFromSTB(SteelDefine.ModelType.Column, kind, refName, nSizeListSize, 0);
            SteelDefine.FamilyDefine familyDef = SteelDefine.Instance.GetFamilyDefine(familyKind);
            if (familyDef == null) return null;
            // This name is the default. Each matched branch below replaces it through its out
            // parameter.
            famName = familyDef.Name;
            Dictionary<string, RvCommonFuncs.ParamValue> paramValueList = new Dictionary<string, RvCommonFuncs.ParamValue>();
            // The stiffener count and the jack and rigid values are passed as zero.
            int nStiffNum = 0;//スティフナー数は不定
            double dJackOffset = 0;
            double dRigidSize = 0;
            double dRigidOffset = 0;
            // Each shape kind reads a different number of leading size entries: box 4, H 5, pipe
            // 2, channel 6, angle 5, lip channel 4. The double variants also take dInterval, and
            // some take the filled count.
            if (familyKind == SteelDefine.FamilyKind.ColumnBox)
            {
                paramValueList = SteelColm.GetFamilyTypeValueColmBox(out famName,
                    (dSizeList[0]), (dSizeList[1]),
                    (dSizeList[2]), (dSizeList[3]),
                    dJackOffset, dRigidSize, dRigidOffset, 0, nStiffNum, SteelDefine.FamilyKind.ColumnBox);
            }
            else if (familyKind == SteelDefine.FamilyKind.ColumnH)
            {
                paramValueList = SteelColm.GetFamilyTypeValueColmH(out famName,
                    (dSizeList[0]), (dSizeList[1]),
                    (dSizeList[2]), (dSizeList[3]),
                    (dSizeList[4]), nStiffNum, SteelDefine.FamilyKind.ColumnH);
            }
            else if (familyKind == SteelDefine.FamilyKind.ColumnPipe)
            {
                paramValueList = SteelColm.GetFamilyTypeValueColmPipe(out famName,
                    (dSizeList[0]), (dSizeList[1]), SteelDefine.FamilyKind.ColumnPipe);
            }
            else if (familyKind == SteelDefine.FamilyKind.ColumnChannel)
            {
                paramValueList = SteelColm.GetFamilyTypeValueColmChannel(out famName,
                    (dSizeList[0]), (dSizeList[1]),
                    (dSizeList[2]), (dSizeList[3]),
                    (dSizeList[4]), (dSizeList[5]), SteelDefine.FamilyKind.ColumnChannel);
            }
            else if (familyKind == SteelDefine.FamilyKind.ColumnChannelDbl)
            {
                // For the double channel, the filled count is passed along with all six sizes and
                // the interval.
                paramValueList = SteelColm.GetFamilyTypeValueColmChannelDbl(out famName,
                    (dSizeList[0]), (dSizeList[1]),
                    (dSizeList[2]), (dSizeList[3]),
                    (dSizeList[4]), (dSizeList[5]),
                    dInterval, nSizeListSize, SteelDefine.FamilyKind.ColumnChannelDbl);
            }
            else if (familyKind == SteelDefine.FamilyKind.ColumnAngle)
            {
                paramValueList = SteelColm.GetFamilyTypeValueColmAngle(out famName,
                    (dSizeList[0]), (dSizeList[1]), (dSizeList[2]), (dSizeList[3]),
                    (dSizeList[4]), SteelDefine.FamilyKind.ColumnAngle);
            }
            else if (familyKind == SteelDefine.FamilyKind.ColumnAngleDbl)
            {
                paramValueList = SteelColm.GetFamilyTypeValueColmAngleDbl(out famName,
                    (dSizeList[0]), (dSizeList[1]), (dSizeList[2]), (dSizeList[3]),
                    (dSizeList[4]), dInterval, SteelDefine.FamilyKind.ColumnAngleDbl);
            }
            else if (familyKind == SteelDefine.FamilyKind.ColumnLipChannel)
            {
                paramValueList = SteelColm.GetFamilyTypeValueColmLipChannel(out famName,
                    (dSizeList[0]), (dSizeList[1]),
                    (dSizeList[2]), (dSizeList[3]), SteelDefine.FamilyKind.ColumnLipChannel);
            }
            else if (familyKind == SteelDefine.FamilyKind.ColumnLipChannelDbl)
            {
                paramValueList = SteelColm.GetFamilyTypeValueColmLipChannelDbl(out famName,
                    (dSizeList[0]), (dSizeList[1]),
                    (dSizeList[2]), (dSizeList[3]),
                    dInterval, nSizeListSize, SteelDefine.FamilyKind.ColumnLipChannelDbl);
            }
            // A family kind not listed above returns an empty dictionary with the definition's
            // name. Missing section data returns null.
            return paramValueList;
        }
        /// <summary>
        /// 梁
        /// </summary>
        /// <returns></returns>
        public int CreateGirders(RvTreadProgressBar prgBar, int nEndPos)
        {
            int nBeamNum;
            int nGirderNum;
            CCalStbGirdersCLI stbGirders;
            CCalStbBeamsCLI stbBeams;
            stbGirders = m_stbModel.GetMembers().GetGirders();
            stbBeams = m_stbModel.GetMembers().GetBeams();
            nGirderNum = stbGirders.GetGirders().Count;
            nBeamNum = stbBeams.GetBeams().Count;
            // With no girders and no beams the method returns before reading the progress bar,
            // which avoids a zero divisor.
            if (nGirderNum == 0 && nBeamNum == 0) return 0;
            //プログレスバーの位置
            int nProgStart = prgBar.Value;
            // Example: start 60, end 90, 4 girders and 2 beams gives 30/6 = 5 per member, shared
            // across both loops.
            double dProgIntvToNext = (double)(nEndPos - nProgStart) / (nGirderNum + nBeamNum);
            int nProgLoop = 0;
            String sProgMsg;//プログレスバー動作用
            sProgMsg = "大" + Resources.IMP_PROG_CREATE_GIRDER;

            //大梁
            using (Transaction tran = new Transaction(DbDoc, "Create Girders"))
            {
                int nCreate = 0;
                // Girders share one transaction, and a cancel rolls back every girder created so
                // far.
                tran.Start();
                foreach (CCalStbGirderCLI stbGirder in stbGirders.GetGirders())
                {
                    RvCommonFuncs.CreateFailureHandler(tran, SteelLogOut.Instance,
                        SteelLogOut.HeaderCreateBeam + " ID[" + stbGirder.GetId() + "]");
                    prgBar.SetPos(nProgStart + (int)(nProgLoop * dProgIntvToNext));
                    prgBar.StartDummySubProgress();
                    nProgLoop++;
                    if (prgBar.Canceled)
                    {
                        tran.RollBack();
                        return 0;
                    }
                    // A nonzero result, including -1 from an exception, is ignored and the loop
                    // goes on to the next girder.
                    nCreate = CreateGirder(prgBar, 0, stbGirder, tran);
                    prgBar.StopDummySubProgress();
                }
                tran.Commit();
            }

            sProgMsg = "小" + Resources.IMP_PROG_CREATE_GIRDER;

            //小梁
            using (Transaction tran = new Transaction(DbDoc, "Create Beams"))
            {
                int nCreate = 0;
                tran.Start();
                // Each beam is passed to CreateGirder with nType 1, which selects the small-beam
                // family type.
                foreach (CCalStbBeamCLI stbGirder in stbBeams.GetBeams())
                {
                    RvCommonFuncs.CreateFailureHandler(tran, SteelLogOut.Instance,
                        SteelLogOut.HeaderCreateBeam + " ID[" + stbGirder.GetId() + "]");
                    prgBar.SetPos(nProgStart + (int)(nProgLoop * dProgIntvToNext));
                    prgBar.StartDummySubProgress();
                    nProgLoop++;
                    if (prgBar.Canceled)
                    {
                        tran.RollBack();
                        // A cancel during beams keeps the girders committed above and discards
                        // only the beams.
                        return 0;
                    }
                    nCreate = CreateGirder(prgBar, 1, stbGirder, tran);
                    prgBar.StopDummySubProgress();
                }
                tran.Commit();
            }
            // The result is 0 whether members succeeded, failed or were cancelled.
            return 0;
        }
        /// <summary>
        /// 梁作成
        /// </summary>
        /// <param name="nType">0:大梁、1:小梁</param>
        /// <param name="stbGirder"></param>
        /// <returns></returns>
        public int CreateGirder
        (RvTreadProgressBar prgBar, int nType, CCalStbGirderCLI stbGirder, Transaction tran = null)
        {
            int idx;
            string sProgMsg;
            sProgMsg = prgBar.Message;
            // The member ID is appended to the progress message and restored only after a
            // successful creation.
            prgBar.Message = sProgMsg + string.Format(Resources.ELEMENT_INFO, stbGirder.GetId());

            int[] nIdNode = new int[2];
            int nIdSec = stbGirder.GetIdSection();
            // Result codes: 1 no section ID, 2 bad node ID, 4 no steel beam section, -1 exception,
            // 0 success.
            if (nIdSec < 1) return 1;
            nIdNode[0] = stbGirder.GetIdNodeStart();
            nIdNode[1] = stbGirder.GetIdNodeEnd();
            if (nIdNode[0] < 1 || nIdNode[1] < 1) return 2;
            CCalStbSecBeamSCLI stbBeamS = m_stbModel.GetSections().GetSecBeamS(nIdSec);
            if (stbBeamS == null) return 4;
            string sFamName = string.Empty;
            string sTypeName = string.Empty;
            // The symbol is resolved before any geometry, through the section-ID cache.
            FamilySymbol fSymbol = GetGirderFamilySymbol(out sFamName, out sTypeName, nIdSec, nType, tran);
            double[] dJointLength = new double[2];
            // Joint lengths are passed to CreateInstance as read, with no unit conversion.
            dJointLength[0] = stbGirder.GetJointStart();
            dJointLength[1] = stbGirder.GetJointEnd();
            int[] nKindJoint = new int[2];
            string sKindJoint;
            for (idx = 0; idx < 2; idx++)
            {
                if (idx == 0) sKindJoint = stbGirder.GetKindJointStart();
                else sKindJoint = stbGirder.GetKindJointEnd();
                // Joint kinds are mapped to integers: weld is 1, web bolt is 2 and anything else
                // is 0.
                if (sKindJoint == CCalStbConstCLI.STB_KIND_JOINT_WELD_CLI) nKindJoint[idx] = 1;
                else if (sKindJoint == CCalStbConstCLI.STB_KIND_JOINT_WBOLT_CLI) nKindJoint[idx] = 2;
                else nKindJoint[idx] = 0;
            }
            // The girder rotation is read in degrees and converted to radians, so 90 becomes about
            // 1.5708.
            double dRotate = RvGeom.RvGeomFuncs.DegreeToRadian(stbGirder.GetRotate());

            XYZ[] pnt = new XYZ[2];
            for (idx = 0; idx < 2; idx++)
            {
                pnt[idx] = GetStbNodePoint(nIdNode[idx]);
            }
            YZJustificationOption justif = YZJustificationOption.Uniform;
            // nCreateType chooses how offsets are applied. Mode 0 adds them to the placement
            // points. The other mode creates at the node points and sets extension and
            // justification parameters afterwards.
            int nCreateType = 0;
            XYZ[] pntOffset = new XYZ[2];
            XYZ[] pntCreate = new XYZ[2];
            // If any end has its own offset, each end gets its own 3D offset. Otherwise a single
            // lateral offset and a level shift are applied to both ends.
            if (RvGeom.RvGeomFuncs.CompareDouble(stbGirder.GetOffsetStartX(), 0) != 0
                    || RvGeom.RvGeomFuncs.CompareDouble(stbGirder.GetOffsetStartY(), 0) != 0
                    || RvGeom.RvGeomFuncs.CompareDouble(stbGirder.GetOffsetStartZ(), 0) != 0
                    || RvGeom.RvGeomFuncs.CompareDouble(stbGirder.GetOffsetEndX(), 0) != 0
                    || RvGeom.RvGeomFuncs.CompareDouble(stbGirder.GetOffsetEndY(), 0) != 0
                    || RvGeom.RvGeomFuncs.CompareDouble(stbGirder.GetOffsetEndZ(), 0) != 0)
            {
                //取得
                if (nCreateType == 0)
                {
                    //梁作成と同時にオフセット付与
                    pntOffset[0] = RvGeom.RvGeomFuncs.GetXYZ(stbGirder.GetOffsetStartX(), stbGirder.GetOffsetStartY(), stbGirder.GetOffsetStartZ());
                    // In mode 0 these per-end offsets are added directly to the node points below.
                    pntOffset[1] = RvGeom.RvGeomFuncs.GetXYZ(stbGirder.GetOffsetEndX(), stbGirder.GetOffsetEndY(), stbGirder.GetOffsetEndZ());
                }
                else
                {
                    justif = YZJustificationOption.Independent;
                    //梁生成後にオフセットを付与
                    XYZ[] pntOffGirder = new XYZ[2];
                    XYZ normVect = RvGeom.RvGeomFuncs.GetNormalVector(pnt[0], pnt[1]);//真値だが取得したいのは方向
                    pntOffGirder[0] = RvGeom.RvGeomFuncs.GetXYZ(pnt[0].X + stbGirder.GetOffsetStartX(), pnt[0].Y + stbGirder.GetOffsetStartY(), pnt[0].Z + stbGirder.GetOffsetStartZ());
                    pntOffGirder[1] = RvGeom.RvGeomFuncs.GetXYZ(pnt[1].X + stbGirder.GetOffsetEndX(), pnt[1].Y + stbGirder.GetOffsetEndY(), pnt[1].Z + stbGirder.GetOffsetEndZ());
                    //beamからのオフセットに変換する
                    //柱が回転変換しなくてよいケース(0 1 0) (0 -1 0) (1 0 0) (-1 0 0)以外ならオフセットを回転する
                    XYZ nVectX = normVect;
                    XYZ nVectY = new XYZ(-normVect.Y, normVect.X, normVect.Z);
                    XYZ nVectZ = XYZ.BasisZ;
                    Transform transFromBeamOffset = Transform.CreateRotation(normVect, -dRotate);
                    nVectX = transFromBeamOffset.OfVector(nVectX);
                    nVectY = transFromBeamOffset.OfVector(nVectY);
                    nVectZ = transFromBeamOffset.OfVector(nVectZ);
                    transFromBeamOffset.set_Basis(0, nVectX);
                    transFromBeamOffset.set_Basis(1, nVectY);
                    transFromBeamOffset.set_Basis(2, nVectZ);
                    //（逆変換するのでIn <- Outで渡す）
                    transFromBeamOffset.Origin = pnt[0];
                    pntOffset[0] = transFromBeamOffset.Inverse.OfPoint(pntOffGirder[0]);
                    transFromBeamOffset.Origin = pnt[1];
                    pntOffset[1] = transFromBeamOffset.Inverse.OfPoint(pntOffGirder[1]);
                    normVect.Negate();
                }
            }
            else
            {
                //オフセットなしで取得
                if (nCreateType == 0)
                {
                    //梁作成と同時にオフセット付与
                    if (RvGeom.RvGeomFuncs.NearAxisXY(RvGeom.RvGeomFuncs.GetNormalVector(pnt[0], pnt[1])[0]) == 0)
                    {
                        // The X component of the span direction is given to NearAxisXY. When it
                        // returns 0 the lateral offset goes into Y, otherwise into X. GetLevel is
                        // always the Z shift, so an offset of 100 and a level of -50 shift both
                        // ends by (0, 100, -50) in the first case.
                        pntOffset[0] = RvGeom.RvGeomFuncs.GetXYZ((double)0, stbGirder.GetOffset(), stbGirder.GetLevel());
                        pntOffset[1] = RvGeom.RvGeomFuncs.GetXYZ((double)0, stbGirder.GetOffset(), stbGirder.GetLevel());
                    }
                    else
                    {
                        pntOffset[0] = RvGeom.RvGeomFuncs.GetXYZ(stbGirder.GetOffset(), (double)0, stbGirder.GetLevel());
                        pntOffset[1] = RvGeom.RvGeomFuncs.GetXYZ(stbGirder.GetOffset(), (double)0, stbGirder.GetLevel());
                    }
                }
                else
                {
                    //梁生成後にオフセットを付与
                    pntOffset[0] = new XYZ((double)0, stbGirder.GetOffset(), stbGirder.GetLevel());
                }

            }
            //配置
            pntCreate = new XYZ[2];
            for (idx = 0; idx < 2; idx++)
            {
                if (nCreateType == 0)
                {
                    // Placement point = node point + offset, component by component, so both must
                    // be in the same unit.
                    pntCreate[idx] = RvGeom.RvGeomFuncs.GetXYZ(pnt[idx].X + pntOffset[idx].X, pnt[idx].Y + pntOffset[idx].Y, pnt[idx].Z + pntOffset[idx].Z);
                }
                else
                {
                    pntCreate[idx] = RvGeom.RvGeomFuncs.GetXYZ(pnt[idx].X, pnt[idx].Y, pnt[idx].Z);
                }
            }
            // Only the start point's Z chooses the reference level, so a sloped girder is hosted
            // on the level nearest its start.
            Level level = LevelMgr.GetNearLevel(pntCreate[0].Z);
            SteelGirder gider = new SteelGirder();
            // The SubTransaction confines a failure to this girder while the group transaction
            // continues.
            using (SubTransaction subTran = new SubTransaction(DbDoc))
            {
                subTran.Start();
                try
                {
                    gider.CreateInstance(DbDoc, fSymbol, level, pntCreate[0], pntCreate[1], 
                        dJointLength[0], dJointLength[1], dRotate);
                    // These parameter settings belong to the mode that creates at the node points;
                    // offsets are converted from millimetres to feet.
                    if (nCreateType == 1)
                    {
                        gider.SetParamStartExtension(RvGeomFuncs.MmToFeet(-1 * pntOffset[0].X));
                        gider.SetParamEndExtension(RvGeomFuncs.MmToFeet(1 * pntOffset[1].X));
                        gider.SetParamYZJustification(justif);
                        if (justif == YZJustificationOption.Independent)
                        {
                            gider.SetParamStartYOffset(RvGeomFuncs.MmToFeet(pntOffset[0].Y));
                            gider.SetParamStartZOffset(RvGeomFuncs.MmToFeet(pntOffset[0].Z));

                            gider.SetParamEndYOffset(RvGeomFuncs.MmToFeet(pntOffset[1].Y));
                            gider.SetParamEndZOffset(RvGeomFuncs.MmToFeet(pntOffset[1].Z));
                        }
                        gider.SetParamYOffset(RvGeomFuncs.MmToFeet(pntOffset[0].Y));
                        gider.SetParamZOffset(RvGeomFuncs.MmToFeet(pntOffset[0].Z));
                    }
                    subTran.Commit();
                }
                catch (System.Exception e)
                {
                    // The exception is logged, the girder is rolled back and -1 is returned so the
                    // caller moves on to the next member.
                    LogTraceDebug(SteelLogOut.HeaderExportBeam, e.Message);
                    subTran.RollBack();
                    //続行
                    return -1;
                };
            }
            // Progress is stepped and the message restored only on the success path.
            prgBar.SubStep();
            prgBar.Message = sProgMsg;
            // Member IDs must be unique across girders and beams, because both go into this
            // dictionary and Add throws on a repeated key.
            DicGirderElemFromStb.Add(stbGirder.GetId(), gider.FamilyInstance.Id);
            return 0;
        }
        /// <summary>
        /// ファミリーシンボル取得
        /// </summary>
        /// <param name="sFamName"></param>
        /// <param name="sTypeName"></param>
        /// <param name="nIdSec"></param>
        /// <param name="nType"></param>
        /// <param name="tran"></param>
        /// <returns></returns>
        public FamilySymbol GetGirderFamilySymbol
        (out string sFamName, out string sTypeName, int nIdSec, int nType, Transaction tran = null)
        {
            sFamName = string.Empty;
            sTypeName = string.Empty;
            CCalStbSecBeamSCLI stbBeamS = m_stbModel.GetSections().GetSecBeamS(nIdSec);
            // A missing beam section returns null before the cache is consulted.
            if (stbBeamS == null) return null;
            FamilySymbol symbol = null;
            // The key is the section ID only, not nType. The first member built with a section
            // decides whether later girders or beams sharing it get the large-beam or small-beam
            // symbol.
            if (DicGirderSymbolFromSecId.TryGetValue(nIdSec, out symbol)) return symbol;
            double dInterval = 0;
            Dictionary<string, RvCommonFuncs.ParamValue> paramValueList =
                GetFamilyParamValueFromStbGirder(out sFamName, out sTypeName, stbBeamS, nType, dInterval);
            // The symbol is resolved inside the caller's transaction from the built name and
            // parameter values.
            symbol = SymbolMgr.GetFamilySymbol(sFamName, sTypeName, paramValueList, tran);
            // The result is stored even if it is null, so later lookups for this section return
            // null without retrying.
            DicGirderSymbolFromSecId.Add(nIdSec, symbol);
            return symbol;
        }
        public Dictionary<string, RvCommonFuncs.ParamValue> GetFamilyParamValueFromStbGirder(out string famName,
            out string typeName, CCalStbSecBeamSCLI stbSecBeamS, int nType, double dInterval = 0f)
        {
            int nIdx;
            string sName;
            famName = "";
            typeName = "";
            string sBeamsecName = stbSecBeamS.GetName();
            string sBeamsecFloor = stbSecBeamS.GetFloor();
            // The type name is the floor string followed by the section name, as for columns.
            typeName = sBeamsecFloor + sBeamsecName;
            CCalStbSecSteelBeamCLI[] stbSecList = new CCalStbSecSteelBeamCLI[3];
            CCalStbSecSteelBeamCLI stbSecMain = null;
            //鉄骨情報から名前とサイズリストを取得する
            CCalStbSecSteelBeamCLI stbSecER;
            // A whole-length section fills all three positions. Otherwise start, center and end
            // are looked up separately.
            stbSecER = stbSecBeamS.FindSecSteelBeam(CCalStbConstCLI.STB_POS_ALL_CLI);
            if (stbSecER == null)
            {
                for (nIdx = 0; nIdx < 3; nIdx++)
                {
                    //左中右で指定
                    if ((nIdx == 0)) sName = CCalStbConstCLI.STB_POS_START_CLI;
                    else if ((nIdx == 1)) sName = CCalStbConstCLI.STB_POS_CENTER_CLI;
                    else sName = CCalStbConstCLI.STB_POS_END_CLI;
                    stbSecList[nIdx] = stbSecBeamS.FindSecSteelBeam(sName);
                    // The first position found, in the order start, center, end, becomes the main
                    // section that defines the shape kind.
                    if (stbSecList[nIdx] != null && stbSecMain == null) stbSecMain = stbSecList[nIdx];
                }
            }
            else
            {
                stbSecMain = stbSecER;
                for (nIdx = 0; nIdx < 3; nIdx++)
                {
                    stbSecList[nIdx] = stbSecER;
                }
            }
            // If no position has a section, the method returns null.
            if (stbSecMain == null) return null;
            string sShape;
            sShape = stbSecMain.GetShape();
            CCalStbSecAbstractCLI stbSec = m_stbModel.GetSections().GetSecSteel().FindSecSteel(sShape);
            if (stbSec == null) return null;
            SEC_STEEL_ENUM_CLI kind;
            kind = stbSec.GetKind();
            int nGirderType = 1;//0は小梁
            // The flag is inverted: nType 0 (girder) passes 1 and nType 1 (beam) passes 0 to
            // GetFamilyKindFromSTB.
            if (nType == 1) nGirderType = 0;

            int nSizeListSize;
            double[] dSizeList = new double[6];
            string refName = "";
            // refName is passed by value and stays empty. Only the shape kind and the filled count
            // feed the family choice.
            stbSec.Get(refName, dSizeList, out nSizeListSize);
            SteelDefine.FamilyKind familyKind = SteelDefine.Instance.GetFamilyKindFromSTB(SteelDefine.ModelType.Beam, kind, refName, nSizeListSize, nGirderType);
            SteelDefine.FamilyDefine familyDef = SteelDefine.Instance.GetFamilyDefine(familyKind);
            if (familyDef == null) return null;
            famName = familyDef.Name;
            Dictionary<string, RvCommonFuncs.ParamValue> paramValueList = new Dictionary<string, RvCommonFuncs.ParamValue>();
            double dJackOffset = 0;
            double dRigidSize = 0;
            double dRigidOffset = 0;
            double[] dSizeListS = new double[6];
            double[] dSizeListC = new double[6];
            double[] dSizeListE = new double[6];
            // The extra two-value list stays all zeros and is passed only to the H family.
            double[] dSizeListOther = new double[2];
            //GirderかBeamで追加取得
            GetFamilyParamValueGirderSize(ref dSizeListS, ref dSizeListC, ref dSizeListE, stbSecList, stbSecMain);
            // Only H and box kinds produce parameters. The box family uses only the start sizes,
            // while H uses all three positions.
            if (familyKind == SteelDefine.FamilyKind.BeamH)
            {
                paramValueList = SteelGirder.GetFamilyTypeValueBeamH(out famName, dSizeListS, dSizeListC, dSizeListE, dSizeListOther, familyKind);
            }
            else if (familyKind == SteelDefine.FamilyKind.BeamBox)
            {
                paramValueList = SteelGirder.GetFamilyTypeValueBeamBox(out famName, dSizeListS[0], dSizeListS[1], dSizeListS[2], dSizeListS[3],
                    dJackOffset, dRigidSize, dRigidOffset, SteelDefine.FamilyKind.BeamBox);
            }
            // Any other kind returns an empty dictionary. Missing section data returns null.
            return paramValueList;
        }

        /// <summary>
        /// 大中小梁のサイズを取得
        /// </summary>
        /// <param name="dSizeS"></param>
        /// <param name="dSizeC"></param>
        /// <param name="dSizeE"></param>
        /// <param name="stbSecList"></param>
        /// <param name="stbSecMain"></param>
        /// <returns></returns>
        public int GetFamilyParamValueGirderSize(ref double[] dSizeS, ref double[] dSizeC, ref double[] dSizeE,
            CCalStbSecSteelBeamCLI[] stbSecList, CCalStbSecSteelBeamCLI stbSecMain)
        {
            int nesting, nSizeListSize;
            double[] dSizeList = new double[6];
            string sShape;
            string refName = "";
            // Index 0 fills the start list, 1 the center list and 2 the end list.
            for (nesting = 0; nesting < 3; nesting++)
            {
                //スタートエンドセンターで鉄骨形状を変えていたら取得
                if (stbSecList[nesting] != null)
                {
                    // A position with its own section uses that shape; an empty position falls
                    // back to the main section's shape.
                    sShape = stbSecList[nesting].GetShape();
                }
                else
                {
                    sShape = stbSecMain.GetShape();
                }
                CCalStbSecAbstractCLI stbSec = m_stbModel.GetSections().GetSecSteel().FindSecSteel(sShape);
                // If the shape is not found, that position's array is left as the caller passed it
                // (zeros from GetFamilyParamValueFromStbGirder).
                if (stbSec != null)
                {
                    SEC_STEEL_ENUM_CLI kind;
                    kind = stbSec.GetKind();
                    stbSec.Get(refName, dSizeList, out nSizeListSize);
                    // CopyTo copies all six entries of the shared buffer into the chosen
                    // position's array.
                    if (nesting == 0) dSizeList.CopyTo(dSizeS, 0);
                    else if (nesting == 1) dSizeList.CopyTo(dSizeC, 0);
                    else dSizeList.CopyTo(dSizeE, 0);
                }
            }
            // The result is always 0, so callers learn nothing about missing shapes from it.
            return 0;
        }
        /// <summary>
        /// 筋交い作成
        /// </summary>
        /// <returns></returns>
        public int CreateBraces(RvTreadProgressBar prgBar, int nEndPos)
        {
            int nBraceNum;
            CCalStbBracesCLI stbBraces;
            stbBraces = m_stbModel.GetMembers().GetBraces();
            nBraceNum = stbBraces.GetBraces().Count;
            // With no braces the method returns before reading the progress bar, which avoids
            // dividing by zero.
            if (nBraceNum == 0) return 0;
            //プログレスバーの位置
            int nProgStart = prgBar.Value;
            // Example: start 90, end 100 and 4 braces gives 2.5 per brace, truncated to positions
            // 90, 92, 95 and 97.
            double dProgIntvToNext = (double)(nEndPos - nProgStart) / (nBraceNum);
            int nProgLoop = 0;
            String sProgMsg;
            sProgMsg = Resources.IMP_PROG_CREATE_BRACE;

            //ブレース
            using (Transaction tran = new Transaction(DbDoc, "Create Braces"))
            {
                int nCreate = 0;
                // All braces share one transaction, so a cancel rolls back every brace created so
                // far.
                tran.Start();
                foreach (CCalStbBraceCLI stbBrace in stbBraces.GetBraces())
                {
                    RvCommonFuncs.CreateFailureHandler(tran, SteelLogOut.Instance,
                        SteelLogOut.HeaderCreateBrace + " ID[" + stbBrace.GetId() + "]");
                    prgBar.SetPos(nProgStart + (int)(nProgLoop * dProgIntvToNext));
                    prgBar.StartDummySubProgress();
                    nProgLoop++;
                    if (prgBar.Canceled)
                    {
                        tran.RollBack();
                        return 0;
                    }
                    // Each brace is built by CreateBrace under the same group transaction. Its
                    // result is not checked.
                    nCreate = CreateBrace(prgBar, stbBrace, tran);
                    prgBar.StopDummySubProgress();
                }
                tran.Commit();
            }
            // The result is 0 whether braces succeeded, failed or were cancelled.
            return 0;
        }
        //-------------------------------------------------------------
    }
}
