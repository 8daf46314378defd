/*
 * Builds the splice-joint description used to place a beam splice: plate sizes and materials from
 * the structural splice record, bolt layouts and bolt types, and the Revit family symbols or
 * DirectShape types for the flange and web splice plates. CreateSpliceJointInfo drives the flow
 * and gets its plate types from GetSpliceJointFamilySymbolInfo. That method caches results per
 * joint ID in DicStbJointSplSymbolInfo, reuses equal plates already cached under other joints, and
 * calls CreateSpliceFamilySymbol only for plates still missing. IsDirectShapeMode decides, at
 * every level, whether plates become family symbols or DirectShape types, and the JointBolt option
 * decides whether bolts become family symbols, DirectShape types or neither. Types may be created
 * along the way, so the caller's transaction is passed down.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;

using System;
using System.Collections.Generic;
using System.Windows;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.DB.ExtensibleStorage;
using System.Net.Http.Headers;
using RvCommon;
using RvGeom;

namespace CreateSteelDetail
{
    partial class SteelImport : SteelCommandBase, IDisposable
    {
        // 継手詳細情報取得
        public SteelSpliceJoint.SpliceJointInfo CreateSpliceJointInfo( ref int nErrFlg, int nJntCnt, int nSeFlg, int nStbJntID, string sHostName, double dHostSizeH, double[] dsBoltLeng,
                                                  CCalStbJointCLI stbJoint, Transaction transObj = null )
        {
            // Only splice joints are handled; any other joint kind sets nErrFlg to -1 and returns
            // null. The later null returns for bolt symbol failures leave nErrFlg untouched, so
            // callers can tell the two cases apart only by the flag.
            if( stbJoint.GetKind().CompareTo( CCalStbConstCLI.STB_JOINT_KIND_SPL_CLI ) != 0 ) {
                nErrFlg = -1;// 継手ではない
                return null;
            }
            var splJoint = (CCalStbJointSpliceCLI)stbJoint;
            // Index 0 and 1 hold the two flange plate sizes; both share one plate length and one
            // material.
            var flnPlThick = new double[2];
            var flnPlWidth = new double[2];
            flnPlThick[0] = splJoint.GetFlangePlT1();
            flnPlThick[1] = splJoint.GetFlangePlT2();
            flnPlWidth[0] = splJoint.GetFlangePlW1();
            flnPlWidth[1] = splJoint.GetFlangePlW2();
            double flnPlLeng = splJoint.GetFlangePlL();
            double webPlThick = splJoint.GetWebPlT();
            double webPlWidth = splJoint.GetWebPlW();
            double webPlHigh = splJoint.GetWebPlL();
            string flnPlStrength = string.Empty; // フランジPL強度
            string webPlStrength = string.Empty; // ウェブPL強度
            flnPlStrength = splJoint.GetStrengthFlangePl();
            webPlStrength = splJoint.GetStrengthWebPl();
            // PL材料を求める
            Material mateFlnPL = null;
            // An empty strength leaves the material null, and that null is passed on as-is to the
            // plate lookup and the joint info.
            if (flnPlStrength != "") {
                mateFlnPL = GetSteelMaterial( flnPlStrength );
            }
            Material mateWebPL = null;
            if (webPlStrength != "") {
                mateWebPL = GetSteelMaterial( webPlStrength );
            }
            // Plate types are cached per nStbJntID, so a second call with the same ID gets the
            // first call's plates even if the sizes passed differ.
            var spSymbolInfo = GetSpliceJointFamilySymbolInfo( nStbJntID, flnPlThick, flnPlWidth, flnPlLeng, mateFlnPL, webPlThick, webPlWidth, webPlHigh, mateWebPL, transObj );
            int nCnntType = -1;
            int nDevKind = -1;
            int nBoltKind = 0;
            // Kind and tension arrays are indexed 0 = top flange, 1 = bottom flange, 2 = web;
            // material, user name and shear use slot 0 for both flanges and slot 1 for the web.
            int[] bolt_kind = new int[3];
            string[] family_type = new string[2];
            string[] family_user_name = new string[2];
            double[] dsBoltMatlTension = new double[3];
            double[] dsBoltMatlShear = new double[3];
            Material[] dsBoltMaterial = new Material[2];
            List<UV> ListFlnBoltUV1 = new List<UV>();//継手デザイン－フランジ側ボルトの情報（本数1）
            List<UV> ListFlnBoltUV2 = new List<UV>();//継手デザイン－フランジ側ボルトの情報（本数2）
            List<UV> ListWebBoltUV = new List<UV>();//継手デザイン－ウェブ側ボルトの情報
            FamilySymbol fsInfoFlnBolt = null;
            FamilySymbol fsInfoWebBolt = null;
            DirectShapeType[] dsType = new DirectShapeType[2];
            Dictionary<string, string>[] dicCustomerInfo = new Dictionary<string, string>[2];
            // With CurveBolt selected this block is skipped: the UV lists stay empty, every bolt
            // kind is 0 and nBoltKind stays 0.
            if( SteelDetailOption.Instance.JointBolt != SteelDetailOption.enJointBolt.CurveBolt ) {
                // GetStbBolt returns the bolt positions and fills the ref outputs; the
                // bottom-flange call writes into the same material, user name and shear slots as
                // the top-flange call.
                ListFlnBoltUV1 = GetStbBolt( splJoint.GetIdTopFlangeBolt(), splJoint.GetIdTopFlangeBoltNum(), ref nCnntType, ref nDevKind, ref bolt_kind[0], ref dsBoltMatlTension[0], ref dsBoltMaterial[0], ref family_user_name[0], ref dsBoltMatlShear[0] );
                ListFlnBoltUV2 = GetStbBolt( splJoint.GetIdBottomFlangeBolt(), splJoint.GetIdBottomFlangeBoltNum(), ref nCnntType, ref nDevKind, ref bolt_kind[1], ref dsBoltMatlTension[1], ref dsBoltMaterial[0], ref family_user_name[0], ref dsBoltMatlShear[0] );
                ListWebBoltUV = GetStbBolt( splJoint.GetIdWebBolt(), splJoint.GetIdWebBoltNum(), ref nCnntType, ref nDevKind, ref bolt_kind[2], ref dsBoltMatlTension[2], ref dsBoltMaterial[1], ref family_user_name[1], ref dsBoltMatlShear[1] );
                if( SteelDetailOption.Instance.JointBolt == SteelDetailOption.enJointBolt.BoltFamily ) { // ボルトファミリシンボル使用時
                    // Only the top-flange bolt diameter is used for the flange bolt symbol;
                    // bolt_kind[1] is not consulted here.
                    fsInfoFlnBolt = GetFamilySymbolBolt( bolt_kind[0], SteelDefine.FamilyKind.HTB, 0, null, transObj );
                    if( fsInfoFlnBolt == null ) {
                        LogTrace( true, SteelLogOut.HeaderSplice, "フランジ側ボルトのファミリシンボル取得に失敗しました。ボルト径：{0}", bolt_kind[0] );
                        // Returning null here abandons the whole joint, not just its bolts.
                        return null;
                    }
                    fsInfoWebBolt = GetFamilySymbolBolt( bolt_kind[2], SteelDefine.FamilyKind.HTB, 0, null, transObj );
                    if( fsInfoWebBolt == null ) {
                        LogTrace( true, SteelLogOut.HeaderSplice, "ウェブ側ボルトのファミリシンボル取得に失敗しました。ボルト径：{0}", bolt_kind[2] );
                        return null;
                    }
                    nBoltKind = 1; // ボルトファミリシンボルを生成
                }
                else {
                    // In DirectShape bolt mode the tension slots are overwritten with bolt
                    // lengths: the plate thicknesses plus the extra length from dsBoltLeng.
                    // Example: flange plates 9 and 12 with dsBoltLeng[0] = 30 give 51; web plate 9
                    // with dsBoltLeng[2] = 25 gives 9*2+25 = 43. dsBoltLeng must therefore hold at
                    // least three entries.
                    dsBoltMatlTension[0] = flnPlThick[0] + flnPlThick[1] + dsBoltLeng[0];
                    dsBoltMatlTension[1] = flnPlThick[0] + flnPlThick[1] + dsBoltLeng[1];
                    dsBoltMatlTension[2] = webPlThick * 2 + dsBoltLeng[2];
                    // i = 0 maps to the top flange (bolt_kind[0]) and i = 1 to the web
                    // (bolt_kind[2]); results go to family_type[i], dsType[i] and
                    // dicCustomerInfo[i].
                    for( int i = 0; i < 2; ++i ) {
                        // A negative bolt kind means no diameter, so that index is skipped and its
                        // type name, DirectShape type and customer info stay null.
                        if( bolt_kind[i * 2] >= 0 ) { //ボルト径あり
                            if( SteelNaming.GetNamingDirectShapeTypeBOLT( ref family_type[i], 0, bolt_kind[i * 2], dsBoltMatlTension[i * 2], family_user_name[i] ) ) {
                                if( family_type[i].Length > 0 ) {
                                    // An existing DirectShape type with the generated name is
                                    // reused; a new HTB type is added only when none exists.
                                    dsType[i] = RvShapeLibrary.GetDirectShapeType( family_type[i] );
                                    if( dsType[i] == null ) {
                                        dsType[i] = RvShapeLibrary.AddHTBType( bolt_kind[i * 2], dsBoltMatlTension[i * 2], 0, family_type[i], dsBoltMaterial[i], null, BuiltInCategory.OST_StructConnections );
                                        // If type creation fails, the shared parameter values are
                                        // skipped for that index as well, leaving
                                        // dicCustomerInfo[i] null.
                                        if( dsType[i] == null )
                                            continue;
                                    }
                                    dicCustomerInfo[i] = RvDirectShape.GetSharedParamValueHTB( bolt_kind[i * 2], dsBoltMatlTension[i * 2], SteelCommonFuncs.GetSteelMaterial( DbDoc, dsBoltMaterial[i] ), dsBoltMatlShear[i], dsBoltMaterial[i] );
                                }
                            }
                        }
                    }
                    // nBoltKind is 2 even when one or both types above were skipped.
                    nBoltKind = 2; // ボルトディレクトシェイプを生成
                }
            }
            // Plate type names default to empty when a plate has no info, as for a zero-thickness
            // plate.
            var strTypeFlange = string.Empty;
            if( spSymbolInfo.FlnOutPL != null )
                strTypeFlange = spSymbolInfo.FlnOutPL.FamilyType;
            var strTypeInFlange = string.Empty;
            if( spSymbolInfo.FlnInPL != null )
                strTypeInFlange = spSymbolInfo.FlnInPL.FamilyType;
            var strTypeWeb = string.Empty;
            if( spSymbolInfo.WebPL != null )
                strTypeWeb = spSymbolInfo.WebPL.FamilyType;
            // A host depth in (0, 250] puts the inner flange bolt nut outside; anything else,
            // including 0 or a negative value, keeps it inside. Example: 200 gives FLANGE_OUTSIDE,
            // while 300 or 0 gives FLANGE_INSIDE. The other two nut positions are fixed in the
            // constructor call.
            var bolt_position = SteelSpliceJoint.SpliceJointInfo.BoltNutPos.FLANGE_INSIDE;
            if( RvGeomFuncs.CompareDouble( dHostSizeH, 0.0 ) > 0 && RvGeomFuncs.CompareDouble( dHostSizeH, 250.0 ) <= 0 )
                bolt_position = SteelSpliceJoint.SpliceJointInfo.BoltNutPos.FLANGE_OUTSIDE;
            // The flange plate kind string maps NONE, BOTTOM and TOP to their enum values; any
            // other string, including empty, means BOTH.
            var enMarkFlnPL = SteelSpliceJoint.SpliceJointInfo.FlangePLKind.BOTH;
            var flnPlKind = splJoint.GetFlangePlKind();
            if( flnPlKind == "NONE" )
                enMarkFlnPL = SteelSpliceJoint.SpliceJointInfo.FlangePLKind.NONE;
            else if( flnPlKind == "BOTTOM" )
                enMarkFlnPL = SteelSpliceJoint.SpliceJointInfo.FlangePLKind.BOTTOM;
            else if( flnPlKind == "TOP" )
                enMarkFlnPL = SteelSpliceJoint.SpliceJointInfo.FlangePLKind.TOP;
            var spliceJntInfo = new SteelSpliceJoint.SpliceJointInfo(
                          nJntCnt, enMarkFlnPL,
                          flnPlThick[0], flnPlThick[1], flnPlWidth[0], flnPlWidth[1],
                          flnPlLeng, webPlThick, webPlWidth, webPlHigh,
                          SteelSpliceJoint.SpliceJointInfo.BoltNutPos.FLANGE_OUTSIDE, bolt_position, SteelSpliceJoint.SpliceJointInfo.BoltNutPos.GIRDER_RIGHT,
                          ListFlnBoltUV1, ListFlnBoltUV2, ListWebBoltUV,
                          dsBoltMatlTension, mateFlnPL, mateWebPL, dsBoltMaterial[0], dsBoltMaterial[1],
                          sHostName,
                          strTypeFlange, strTypeInFlange, strTypeWeb, nBoltKind, bolt_kind[0], bolt_kind[2],
                          family_type[0], family_type[1]
                      );
            // Only the payload for the current mode is attached: DirectShape types with their
            // shared parameter dictionaries, or family symbols. Plates without info pass null
            // types and empty dictionaries.
            if( IsDirectShapeMode ) {
                DirectShapeType dsTypeFlnOut = null;
                DirectShapeType dsTypeInFlnOut = null;
                DirectShapeType dsTypeWeb = null;
                var dicFlnOut = new Dictionary<string, string>();
                var dicFlnIn = new Dictionary<string, string>();
                var dicWeb = new Dictionary<string, string>();
                if( spSymbolInfo.FlnOutPL != null ) {
                    dsTypeFlnOut = spSymbolInfo.FlnOutPL.DsType;
                    dicFlnOut = spSymbolInfo.FlnOutPL.DsParam;
                }
                if( spSymbolInfo.FlnInPL != null ) {
                    dsTypeInFlnOut = spSymbolInfo.FlnInPL.DsType;
                    dicFlnIn = spSymbolInfo.FlnInPL.DsParam;
                }
                if( spSymbolInfo.WebPL != null ) {
                    dsTypeWeb = spSymbolInfo.WebPL.DsType;
                    dicWeb = spSymbolInfo.WebPL.DsParam;
                }
                spliceJntInfo.SetDirectShapeInfo( dsTypeFlnOut, dsTypeInFlnOut, dsTypeWeb, dsType[0], dsType[1], dicFlnOut, dicFlnIn, dicWeb, dicCustomerInfo[0], dicCustomerInfo[1] );
            }
            else {
                FamilySymbol fsFlnOut = null;
                FamilySymbol fsFlnInOut = null;
                FamilySymbol fsWebInOut = null;
                if( spSymbolInfo.FlnOutPL != null )
                    fsFlnOut = spSymbolInfo.FlnOutPL.FamilySymbol;
                if( spSymbolInfo.FlnInPL != null )
                    fsFlnInOut = spSymbolInfo.FlnInPL.FamilySymbol;
                if( spSymbolInfo.WebPL != null )
                    fsWebInOut = spSymbolInfo.WebPL.FamilySymbol;
                // In family mode the bolt symbols are null unless the BoltFamily option was
                // active.
                spliceJntInfo.SetFamilyInfo( fsFlnOut, fsFlnInOut, fsWebInOut, fsInfoFlnBolt, fsInfoWebBolt );
            }
            return spliceJntInfo;
        }
        //-----------------------------------------------------------------------------
        public SteelSpliceJoint.FamilySymbolInfo GetSpliceJointFamilySymbolInfo(
                                      int nStbJntID, double[] flnPlThick, double[] flnPlWidth, double flnPlLeng, Material mateFlnPL,
                                      double webPlThick, double webPlWidth, double webPlHigh, Material mateWebPL, Transaction transObj = null )
        {
            // The cache is keyed by joint ID; a hit returns the stored info without using the size
            // arguments or touching the document.
            SteelSpliceJoint.FamilySymbolInfo spliceInfo = null;
            if( !DicStbJointSplSymbolInfo.TryGetValue( nStbJntID, out spliceInfo ) ) {
                spliceInfo = new SteelSpliceJoint.FamilySymbolInfo();
                string strFamilyPL = string.Empty;
                // Three candidate plate descriptions are built with the same plate family kind.
                // Each gets its family name and parameter values from
                // SteelPlate.GetFamilyParamValue, and these values are what the later search
                // compares to find reusable plates.
                SteelFamilySymbolInfo stbFSInfoFlnOut1 = new SteelFamilySymbolInfo( SteelDefine.FamilyKind.SplicePlate1 );
                stbFSInfoFlnOut1.FamilyParam = SteelPlate.GetFamilyParamValue( out strFamilyPL, SteelDefine.FamilyKind.SplicePlate1, flnPlThick[0], flnPlWidth[0], flnPlLeng );
                stbFSInfoFlnOut1.FamilyName = strFamilyPL;
                stbFSInfoFlnOut1.PlMaterial = mateFlnPL;
                SteelFamilySymbolInfo stbFSInfoFlnOut2 = new SteelFamilySymbolInfo( SteelDefine.FamilyKind.SplicePlate1 );
                stbFSInfoFlnOut2.FamilyParam = SteelPlate.GetFamilyParamValue( out strFamilyPL, SteelDefine.FamilyKind.SplicePlate1, flnPlThick[1], flnPlWidth[1], flnPlLeng );
                stbFSInfoFlnOut2.FamilyName = strFamilyPL;
                stbFSInfoFlnOut2.PlMaterial = mateFlnPL;
                SteelFamilySymbolInfo stbFSInfoWeb = new SteelFamilySymbolInfo( SteelDefine.FamilyKind.SplicePlate1 );
                stbFSInfoWeb.FamilyParam = SteelPlate.GetFamilyParamValue( out strFamilyPL, SteelDefine.FamilyKind.SplicePlate1, webPlThick, webPlWidth, webPlHigh );
                stbFSInfoWeb.FamilyName = strFamilyPL;
                stbFSInfoWeb.PlMaterial = mateWebPL;
                // フランジ厚、ウェブ厚を求める
                var frgThickFlg = new int[3];
                // A plate is wanted only if its thickness is positive under CompareDouble;
                // zero-thickness plates are neither searched for nor created and end up null.
                if( RvGeomFuncs.CompareDouble( flnPlThick[0], 0 ) > 0 )
                    frgThickFlg[0] = 1;
                if( RvGeomFuncs.CompareDouble( flnPlThick[1], 0 ) > 0 )
                    frgThickFlg[1] = 1;
                if( RvGeomFuncs.CompareDouble( webPlThick, 0 ) > 0 )
                    frgThickFlg[2] = 1;

                SteelFamilySymbolInfo copyFlnOut1PllInfo = null;
                SteelFamilySymbolInfo copyFlnOut2PllInfo = null;
                SteelFamilySymbolInfo copyWebInfo = null;
                // Scans plates cached under other joint IDs and takes the first equal one for each
                // wanted slot, so joints with identical plates share one type.
                foreach( var stJntInfo in DicStbJointSplSymbolInfo ) {
                    // Stops the scan as soon as every wanted plate has a match; plates that are
                    // not wanted count as matched.
                    if( frgThickFlg[0] == 0 || copyFlnOut1PllInfo != null ) {
                        if( frgThickFlg[1] == 0 || copyFlnOut2PllInfo != null ) {
                            if( frgThickFlg[2] == 0 )
                                break;
                            else if( copyWebInfo != null )
                                break;
                        }
                    }
                    if( copyFlnOut1PllInfo == null && frgThickFlg[0] == 1 )
                        copyFlnOut1PllInfo = stJntInfo.Value.GetEqualInfo( stbFSInfoFlnOut1 );
                    if( copyFlnOut2PllInfo == null && frgThickFlg[1] == 1 )
                        copyFlnOut2PllInfo = stJntInfo.Value.GetEqualInfo( stbFSInfoFlnOut2 );
                    if( copyWebInfo == null && frgThickFlg[2] == 1 )
                        copyWebInfo = stJntInfo.Value.GetEqualInfo( stbFSInfoWeb );
                }
                // フランジPL、ウェブPLのファミリシンボルを作成する
                if( copyFlnOut1PllInfo == null || copyFlnOut2PllInfo == null || copyWebInfo == null ) {
                    // ファミリシンボル作成
                    if( copyFlnOut1PllInfo == null && frgThickFlg[0] == 1 ) {
                        // The candidate object itself becomes the stored plate and is filled in
                        // place by CreateSpliceFamilySymbol, so later joints can match against it.
                        copyFlnOut1PllInfo = stbFSInfoFlnOut1;
                        CreateSpliceFamilySymbol( ref copyFlnOut1PllInfo, flnPlThick[0], flnPlWidth[0], flnPlLeng, transObj );
                    }
                    if( copyFlnOut2PllInfo == null && frgThickFlg[1] == 1 ) {
                        copyFlnOut2PllInfo = stbFSInfoFlnOut2;
                        CreateSpliceFamilySymbol( ref copyFlnOut2PllInfo, flnPlThick[1], flnPlWidth[1], flnPlLeng, transObj );
                    }
                    if( copyWebInfo == null && frgThickFlg[2] == 1 ) {
                        copyWebInfo = stbFSInfoWeb;
                        CreateSpliceFamilySymbol( ref copyWebInfo, webPlThick, webPlWidth, webPlHigh, transObj );
                    }
                }
                spliceInfo.SetSplList( copyFlnOut1PllInfo, copyFlnOut2PllInfo, copyWebInfo );   //フランジPL,ウェブPLを保存
                // Stored even when some plates are null, so later calls for the same ID return
                // this result unchanged.
                DicStbJointSplSymbolInfo[nStbJntID] = spliceInfo;   //継手IDに対する情報をフィールドに保存
            }
            return spliceInfo;
        }
        //-----------------------------------------------------------------------------
        public bool CreateSpliceFamilySymbol( ref SteelFamilySymbolInfo plInfo, double dThick, double dWidth, double dLeng, Transaction transObj )
        {
            // The type name comes from the splice naming rule; the counter advances only after a
            // type is made, so a failed creation leaves the next name unchanged.
            var strSpliseName = string.Empty;
            SteelNaming.GetTypeName( SteelSystemCommon.ParamKey.NAMING_SPL, ref strSpliseName );
            if( !IsDirectShapeMode ) {
                // In family mode the symbol is looked up or created from the family name, type
                // name and parameter values; FamilyType is not set on this path.
                var fsInfo = SymbolMgr.GetFamilySymbol( plInfo.FamilyName, strSpliseName, plInfo.FamilyParam, transObj );
                if( fsInfo == null )
                    return false;
                plInfo.FamilySymbol = fsInfo;
            }
            else {
                // In DirectShape mode a rectangular plate type is built from width, length and
                // thickness with the plate material, and its shared parameters and type name are
                // stored on plInfo.
                plInfo.DsType = RvShapeLibrary.AddPlateRectangleType( dWidth, dLeng, dThick, 0, strSpliseName, plInfo.PlMaterial, RvPolygon.VertexType.POINT, 0, null, BuiltInCategory.OST_StructConnections );
                if( plInfo.DsType == null )
                    return false;
                plInfo.DsParam = RvDirectShape.GetSharedParamValuePlateRect( dThick, dWidth, dLeng, SteelCommonFuncs.GetSteelMaterial( DbDoc, plInfo.PlMaterial ), plInfo.PlMaterial, "" );
                plInfo.FamilyType = strSpliseName;
            }
            // Reached only after success, since both failure paths return false before this point.
            SteelNaming.CountUp( SteelSystemCommon.ParamKey.NAMING_SPL );
            return true;
        }
    }
}
