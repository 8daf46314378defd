/*
 * Turns one ST-BRIDGE gusset joint into a SteelGussetRibPL.GussetRibInfo that carries the gusset
 * plate, its bolts and any extra part (splice plate, second plate, or BT/CT piece) for later
 * placement. The plate description is built once per joint ID and kept in
 * DicStbGussetFamilySymbolInfo. On a cache miss, the joint kind string picks the plate family kind
 * and sizes. Single-plate joints may reuse an equal cached description; otherwise a DirectShape
 * type or a family symbol is created and the naming counter is advanced. Bolt data is then read
 * per kind and turned into a bolt family symbol or DirectShape type according to
 * SteelDetailOption.Instance.JointBolt, placement points come from GetJointInfoExtProperty, and
 * the kind decides which setters fill the result. A null return means failure, but nErrFlg is set
 * to 1 only for an unsupported kind or a failed family-type creation.
 */
using System;
using System.Collections.Generic;

using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.Exceptions;
using System.Windows.Interop;
using Microsoft.Win32;
using System.Windows.Forms;
using RvCommon;

using static SteelSystemCommon;
using static SteelDefine;
using ParamKey = SteelSystemCommon.ParamKey;

namespace CreateSteelDetail
{
    internal partial class SteelImport : SteelCommandBase, IDisposable
    {
        // ガセット情報作成
        public SteelGussetRibPL.GussetRibInfo CreateGussetJointInfo(ref Int32 nErrFlg, ref Int64 nHostElemId, Int32 nType, ElementId selfElem, CCalStbElementCLI stbElem, ParamKey paramKeyNaming, Int32 nSeFlg, Int32 nStbJntID, CCalStbJointCLI stbJoint, Transaction transObj)
        {
            // Cleared first, so a null return from any path that does not set it leaves 0. Only
            // the unsupported-kind branch and the two family-type creation failures below set it
            // to 1.
            nErrFlg = 0;
            // Bolt data reference and count, filled per joint kind after the plate cache step.
            // They stay -1 and 0 when the kind matches none of the bolt branches.
            Int32 nIdBolt = -1;
            Int32 nIdBoltNum = 0;

            // Outline coordinate reference and count for the plate. The second pair is read only
            // for the two-plate kind, whose second plate has its own outline.
            Int32 nIdCoord = -1;
            Int32 nIdCoordNum = 0;
            Int32 nIdCoord2 = -1;
            Int32 nIdCoordNum2 = 0;

            // Offset returned by GetStbBolt. It feeds the DirectShape bolt shared parameters,
            // while dBoltBaseOffset from the joint feeds the bolt type creation and the result
            // object.
            double dBoltOffset = 0.0;

            // Names are kept beside the resolved Material objects because strBtMaterialName is
            // also passed to the BT/CT type naming and its shared parameters.
            string strPlMaterialName = string.Empty;
            string strSplMaterialName = string.Empty;
            string strBtMaterialName = string.Empty;

            Material plMaterial = null;
            Material splMaterial = null;
            Material btMaterial = null;

            // Stays None until a supported kind is matched; unsupported kinds return before it is
            // used.
            FamilyKind kindGussetPl = FamilyKind.None;

            // The same kind string is compared three times: in the cache-miss build, when reading
            // bolts, and when choosing the result setters. All three stages therefore agree on the
            // kind.
            string strJointKind = stbJoint.GetKind();// ガセット種別

            FamilySymbol fsGussetRib = null;//ファミリシンボル
            // Null after the lookup means this joint ID has no cached description yet, so the
            // build below runs.
            SteelGussetRibPL.FamilySymbolInfo gussetFamilySymbolInfo = null;

            // ガセット情報
            if (!this.DicStbGussetFamilySymbolInfo.TryGetValue(nStbJntID, out gussetFamilySymbolInfo) || gussetFamilySymbolInfo == null)
            {
                if (strJointKind.CompareTo(CCalStbConstCLI.STB_JOINT_KIND_GUS1P_CLI) == 0 || strJointKind.CompareTo(CCalStbConstCLI.STB_JOINT_KIND_GUS1R_CLI) == 0)// ガセット一枚取付け
                {
                    // GUS1P maps to the polygonal family kinds and GUS1R to the rectangular ones.
                    // Each is refined by the slope-edge type read next.
                    CCalStbJointGusset1CLI jointGussetPl = (CCalStbJointGusset1CLI)stbJoint;

                    // 片側傾斜を持つガセットで片刃ファミリがあるか（一方向のブレース）
                    int nKatabaType = 0;
                    // Maps the slope-edge string to 1 for top, 2 for bottom, 3 for both and 0
                    // otherwise, so an unrecognised string counts as no slope.
                    string kataType = jointGussetPl.GetKatabaType();
                    if (kataType.CompareTo(CCalStbConstCLI.STB_GUS_KATABA_TYPE_TOP_CLI) == 0)// 1:上辺, 2:下辺, 3:両方, 0:なし
                    {
                        nKatabaType = 1;
                    }
                    else if (kataType.CompareTo(CCalStbConstCLI.STB_GUS_KATABA_TYPE_BOTTOM_CLI) == 0)
                    {
                        nKatabaType = 2;
                    }
                    else if (kataType.CompareTo(CCalStbConstCLI.STB_GUS_KATABA_TYPE_BOTH_CLI) == 0)
                    {
                        nKatabaType = 3;
                    }
                    else
                    {
                        nKatabaType = 0;
                    }

                    if (strJointKind.CompareTo(CCalStbConstCLI.STB_JOINT_KIND_GUS1P_CLI) == 0)// ガセットＰＬ:一枚
                    {
                        // Top or bottom slope picks the single-edged family, both sides picks the
                        // double-edged family, and no slope picks the plain polygon family.
                        if (nKatabaType == 1 || nKatabaType == 2)
                        {
                            kindGussetPl = FamilyKind.GussetPlatePolySingleEdged;//ガセットＰＬ片刃面風（片側傾斜）
                        }
                        else if (nKatabaType == 3)
                        {
                            kindGussetPl = FamilyKind.GussetPlatePolyDoubleEdged;//ガセットＰＬ割り掛け風（両側傾斜）
                        }
                        else
                        {
                            kindGussetPl = FamilyKind.GussetPlatePoly;//ガセットＰＬ
                        }
                    }
                    else
                    {
                        // Same choice as above, applied to the rectangular family kinds.
                        if (nKatabaType == 1 || nKatabaType == 2)
                        {
                            kindGussetPl = FamilyKind.GussetPlateRectSingleEdged;//ガセットＰＬ片刃面風（片側傾斜）
                        }
                        else if (nKatabaType == 3)
                        {
                            kindGussetPl = FamilyKind.GussetPlateRectDoubleEdged;//ガセットＰＬ割り掛け風（両側傾斜）
                        }
                        else
                        {
                            kindGussetPl = FamilyKind.GussetPlateRect;//ガセットＰＬ
                        }
                    }

                    // All size fields are copied from the joint because the family-parameter call
                    // further down takes thickness, width, height, both angles, the junction
                    // sizes, JncPos and KatabaFlg from this description.
                    gussetFamilySymbolInfo = new (kindGussetPl);
                    gussetFamilySymbolInfo.Thick = jointGussetPl.GetThick();
                    gussetFamilySymbolInfo.Width = jointGussetPl.GetWidth();
                    gussetFamilySymbolInfo.Height = jointGussetPl.GetHeight();
                    gussetFamilySymbolInfo.SlopeAngle = jointGussetPl.GetSlopeAngle();
                    gussetFamilySymbolInfo.EdgeAngle = jointGussetPl.GetEdgeAngle();
                    gussetFamilySymbolInfo.JncWidth = jointGussetPl.GetJunctionWidth();
                    gussetFamilySymbolInfo.JncHeight = jointGussetPl.GetJunctionHeight();
                    gussetFamilySymbolInfo.JncPos = jointGussetPl.GetJunctioPos();
                    gussetFamilySymbolInfo.JncPos2 = jointGussetPl.GetJunctioPos2();

                    nIdCoord = jointGussetPl.GetIdCoord();//座標データリファレンス
                    nIdCoordNum = jointGussetPl.GetIdCoordNum();//座標数

                    // Top slope gives 1 and bottom gives 0. Both "no slope" and "both sides" keep
                    // -1, so for BOTH nKatabaType is 3 and KatabaFlg stays -1 while the
                    // double-edged family kind is used.
                    gussetFamilySymbolInfo.KatabaFlg = -1;// 傾斜がないとき
                    if (nKatabaType == 1)
                    {
                        gussetFamilySymbolInfo.KatabaFlg = 1;
                    }
                    if (nKatabaType == 2)
                    {
                        gussetFamilySymbolInfo.KatabaFlg = 0;
                    }

                    // マテリアル取得
                    strPlMaterialName = jointGussetPl.GetStrengthPl();// PLの強度区分
                    // Plate material is resolved from the strength name here and written to
                    // PlMaterial once after all kind branches.
                    plMaterial = GetSteelMaterial(strPlMaterialName);
                }
                else if (strJointKind.CompareTo(CCalStbConstCLI.STB_JOINT_KIND_GUS2_CLI) == 0)// ガセット手二面せん断
                {
                    // Two-plane shear kind: only thickness, width and height are taken for the
                    // plate. Its splice plate is handled in the last branch of the method.
                    CCalStbJointGusset2CLI jointGussetPl = (CCalStbJointGusset2CLI)stbJoint;
                    kindGussetPl = FamilyKind.GussetPlateTwoPlaneShear;
                    gussetFamilySymbolInfo = new (kindGussetPl);
                    gussetFamilySymbolInfo.Thick = jointGussetPl.GetThick();
                    gussetFamilySymbolInfo.Width = jointGussetPl.GetWidth();
                    gussetFamilySymbolInfo.Height = jointGussetPl.GetHeight();

                    nIdCoord = jointGussetPl.GetIdCoord();//座標データリファレンス
                    nIdCoordNum = jointGussetPl.GetIdCoordNum();//座標数

                    // マテリアル取得
                    strPlMaterialName = jointGussetPl.GetStrengthPl();// PLの強度区分
                    plMaterial = GetSteelMaterial(strPlMaterialName);
                }
                else if (strJointKind.CompareTo(CCalStbConstCLI.STB_JOINT_KIND_BT_CLI) == 0 || strJointKind.CompareTo(CCalStbConstCLI.STB_JOINT_KIND_CT_CLI) == 0)// ガセット心REV形
                {
                    // BT and CT share one joint class, so only the kind string chooses between the
                    // two family kinds.
                    CCalStbJointGussetCTCLI jointGussetPl = (CCalStbJointGussetCTCLI)stbJoint;

                    // 添え板のモデル
                    if (strJointKind.CompareTo(CCalStbConstCLI.STB_JOINT_KIND_BT_CLI) == 0)
                    {
                        kindGussetPl = FamilyKind.GussetPlateTypeBT;
                    }
                    else
                    {
                        kindGussetPl = FamilyKind.GussetPlateTypeCT;
                    }
                    gussetFamilySymbolInfo = new (kindGussetPl);

                    // dTmpSizeA and dTmpSize2 hold specific sizes for the position shift, where X
                    // is moved back by (dTmpSizeA + dTmpSize2) / 2. For CT, dTmpSizeA is CoverA
                    // and dTmpSize2 stays 0, so CoverA 100 turns PosX 500 into 450. For BT they
                    // are EdgeA and CoverT, so 40 and 60 also give 500 − 50 = 450.
                    double dTmpSize = 0.0;
                    double dTmpSize2 = 0.0;
                    double dTmpSizeA = 0.0;

                    // Later code reads SizeInfo by index, so the two orders matter. CT stores
                    // CoverA, CoverB, EdgeT, CoverT, EdgeB, EdgeA, and BT stores CoverA, CoverB,
                    // CoverT, EdgeA, EdgeB, EdgeT.
                    if (kindGussetPl == FamilyKind.GussetPlateTypeCT)// 心REV
                    {
                        dTmpSizeA = jointGussetPl.GetBtCoverA();
                        gussetFamilySymbolInfo.SizeInfo.Add(dTmpSizeA);
                        dTmpSize = jointGussetPl.GetBtCoverB();
                        gussetFamilySymbolInfo.SizeInfo.Add(dTmpSize);
                        dTmpSize = jointGussetPl.GetBtEdgeT();
                        gussetFamilySymbolInfo.SizeInfo.Add(dTmpSize);
                        dTmpSize = jointGussetPl.GetBtCoverT();
                        gussetFamilySymbolInfo.SizeInfo.Add(dTmpSize);
                        dTmpSize = jointGussetPl.GetBtEdgeB();
                        gussetFamilySymbolInfo.SizeInfo.Add(dTmpSize);
                        dTmpSize = jointGussetPl.GetBtEdgeA();
                        gussetFamilySymbolInfo.SizeInfo.Add(dTmpSize);
                    }
                    else// 柱フェース形
                    {
                        dTmpSize = jointGussetPl.GetBtCoverA();
                        gussetFamilySymbolInfo.SizeInfo.Add(dTmpSize);
                        dTmpSize = jointGussetPl.GetBtCoverB();
                        gussetFamilySymbolInfo.SizeInfo.Add(dTmpSize);
                        dTmpSize2 = jointGussetPl.GetBtCoverT();
                        gussetFamilySymbolInfo.SizeInfo.Add(dTmpSize2);
                        dTmpSizeA = jointGussetPl.GetBtEdgeA();
                        gussetFamilySymbolInfo.SizeInfo.Add(dTmpSizeA);
                        dTmpSize = jointGussetPl.GetBtEdgeB();
                        gussetFamilySymbolInfo.SizeInfo.Add(dTmpSize);
                        dTmpSize = jointGussetPl.GetBtEdgeT();
                        gussetFamilySymbolInfo.SizeInfo.Add(dTmpSize);
                    }

                    // 心ＲＥＶの時の位置
                    gussetFamilySymbolInfo.PosInfo = new((jointGussetPl.GetPosX() - (dTmpSizeA + dTmpSize2) / 2.0), jointGussetPl.GetPosY(), jointGussetPl.GetPosZ());

                    // Only thickness is stored for the BT/CT plate; its outline comes from the
                    // coordinate reference read next.
                    gussetFamilySymbolInfo.Thick = jointGussetPl.GetThick();

                    nIdCoord = jointGussetPl.GetIdCoord();//座標データリファレンス
                    nIdCoordNum = jointGussetPl.GetIdCoordNum();//座標数

                    // マテリアル取得
                    strPlMaterialName = jointGussetPl.GetStrengthPl();// PLの強度区分
                    plMaterial = GetSteelMaterial(strPlMaterialName);

                    // The BT/CT piece has its own material, separate from the plate. It is used
                    // for that piece's DirectShape type and shared parameters.
                    strBtMaterialName = jointGussetPl.GetStrengthBt();// RFGの強度区分
                    btMaterial = GetSteelMaterial(strBtMaterialName);
                }
                else if (strJointKind.CompareTo(CCalStbConstCLI.STB_JOINT_KIND_DBL_CLI) == 0)// ガセット二枚取付け
                {
                    // Two-plate kind: SizeInfo[0] receives the plate distance, which is later
                    // passed on as the boundary length.
                    CCalStbJointGussetDoubleCLI jointGussetPl = (CCalStbJointGussetDoubleCLI)stbJoint;

                    // 添え板のモデル
                    kindGussetPl = FamilyKind.GussetPlateTypeDouble;
                    gussetFamilySymbolInfo = new(kindGussetPl);

                    // バウンダリ長さはListに直接追加する
                    double dAdd1 = jointGussetPl.GetPlDist();
                    gussetFamilySymbolInfo.SizeInfo.Add(dAdd1);

                    gussetFamilySymbolInfo.Thick = jointGussetPl.GetThick();

                    nIdCoord = jointGussetPl.GetIdCoord();//座標データリファレンス
                    nIdCoordNum = jointGussetPl.GetIdCoordNum();//座標数
                    // Second outline reference and count, used to build the second plate's
                    // polygon.
                    nIdCoord2 = jointGussetPl.GetIdCoord2();//座標データリファレンス
                    nIdCoordNum2 = jointGussetPl.GetIdCoordNum2();//座標数

                    // マテリアル取得
                    strPlMaterialName = jointGussetPl.GetStrengthPl();// PLの強度区分
                    plMaterial = GetSteelMaterial(strPlMaterialName);
                }
                else
                {
                    // Unsupported kinds are logged and rejected with nErrFlg 1 before anything is
                    // cached, so a later call with the same joint ID tries again.
                    LogTrace(true, SteelLogOut.HeaderGus, "対応できないガセットファミリタイプは除外します。 ファミリ種別[{0}]", strJointKind);

                    nErrFlg = 1;
                    return null;
                }

                gussetFamilySymbolInfo.PlMaterial = plMaterial;// 必須項目

                // NamingPrefix is set only when GetNaming succeeds. A matched clone below replaces
                // the whole description, prefix included.
                string strFullGussetTypeName = string.Empty;
                if (SteelNaming.GetNaming(paramKeyNaming, ref strFullGussetTypeName))
                {
                    gussetFamilySymbolInfo.NamingPrefix = strFullGussetTypeName;
                }

                // Only single-plate kinds search every cached joint for an equal description. The
                // other kinds always create new types on a cache miss.
                if (strJointKind.CompareTo(CCalStbConstCLI.STB_JOINT_KIND_GUS1P_CLI) == 0 || strJointKind.CompareTo(CCalStbConstCLI.STB_JOINT_KIND_GUS1R_CLI) == 0)// ガセット一枚取付け
                {
                    // ガセットの既存ファミリ・シンボル検索
                    foreach (KeyValuePair<Int32, SteelGussetRibPL.FamilySymbolInfo> gussetFamSymbInfo in this.DicStbGussetFamilySymbolInfo)
                    {
                        // IsEqual returns 0 for no match and a non-zero value for a match. A
                        // result of 2 sets ReversFlg to 1, and any other non-zero result sets it
                        // to 0.
                        Int32 nSearchGussetFamily = gussetFamSymbInfo.Value.IsEqual(gussetFamilySymbolInfo);
                        if (nSearchGussetFamily != 0)
                        {
                            // The clone replaces the freshly built description. An entry that
                            // already holds a FamilySymbol or DsType therefore skips creation
                            // below and consumes no naming number.
                            gussetFamilySymbolInfo = gussetFamSymbInfo.Value.InfoClone();
                            gussetFamilySymbolInfo.ReversFlg = 0;
                            if (nSearchGussetFamily == 2)
                            {
                                gussetFamilySymbolInfo.ReversFlg = 1;
                            }
                            break;
                        }
                    }
                }
                // 新規にファミリの作成する場合
                if (gussetFamilySymbolInfo.FamilySymbol == null && gussetFamilySymbolInfo.DsType == null)
                {
                    string strTypeName = string.Empty;
                    // The type name comes from the current naming counter. CountUp at the end
                    // advances it only after creation succeeds, so failed attempts do not use up a
                    // name.
                    this.SteelNaming.GetTypeName(paramKeyNaming, ref strTypeName);// タイプネーム生成

                    Int32 nIsDoubleShear = 0;
                    FamilyKind naningKind = gussetFamilySymbolInfo.FamilyKind;
                    // Two-plane shear plates are built as a rectangular plate with the
                    // double-shear flag set to 1. From here on, naningKind, not FamilyKind, drives
                    // the type creation.
                    if (gussetFamilySymbolInfo.FamilyKind == FamilyKind.GussetPlateTwoPlaneShear)// 二面せんの場合は、別ファミリ（２Ｐｓハ）用で作成
                    {
                        naningKind = FamilyKind.GussetPlateRect;
                        nIsDoubleShear = 1;
                    }

                    // DirectShape path: the plate outline polygon becomes a DirectShape type.
                    // Every failure here returns null with nErrFlg still 0.
                    if (IsDirectShapeMode)
                    {
                        // ポリゴンをガセットプレートに付与
                        RvPolygon? ptsDsPl;
                        // GetStbCoord signals failure with a non-zero result; a null polygon is
                        // treated as a failure too.
                        if (this.GetStbCoord(out ptsDsPl, nIdCoord, nIdCoordNum, strTypeName, (Int32)nHostElemId, (Int32)selfElem.Value) != 0 || ptsDsPl == null)
                        {
                            return null;
                        }

                        // The double-shear flag is passed through, so two-plane shear plates are
                        // typed differently from a plain single plate of the same outline.
                        gussetFamilySymbolInfo.DsType = this.RvShapeLibrary.AddPlatePolygonType((RvPolygon)ptsDsPl, gussetFamilySymbolInfo.Thick, nIsDoubleShear, strTypeName, plMaterial);
                        if (gussetFamilySymbolInfo.DsType == null)
                        {
                            return null;
                        }

                        // 板厚さ、材料は共有パラメータ設定のプロジェクトパラメータ
                        gussetFamilySymbolInfo.DsParam = RvDirectShape.GetSharedParamValuePlatePoly(gussetFamilySymbolInfo.Thick, SteelCommonFuncs.GetSteelMaterial(DbDoc, gussetFamilySymbolInfo.PlMaterial), gussetFamilySymbolInfo.PlMaterial);
                        gussetFamilySymbolInfo.FamilyType = strTypeName;
                        gussetFamilySymbolInfo.PlatePolygon = (RvPolygon)ptsDsPl;

                        string strFullBtTypeName = string.Empty;
                        // BT/CT kinds also need a second DirectShape type for the BT/CT piece. It
                        // is named from the six SizeInfo values and the BT material name.
                        if (naningKind == FamilyKind.GussetPlateTypeCT || naningKind == FamilyKind.GussetPlateTypeBT)// 心RVハチ or 柱フェース形ハチ
                        {
                            Int32 nGussetBt = 0;// ハチ用フラグ
                            if (naningKind == FamilyKind.GussetPlateTypeCT)// 心RVハチ
                            {
                                nGussetBt = 1;// 心RVハチ
                            }

                            // This fallback name is kept when SizeInfo has fewer than six values;
                            // the BT/CT branch above adds six.
                            string strBtTypeName = "サイズ取得エラー";
                            if (gussetFamilySymbolInfo.SizeInfo.Count >= 6)
                            {
                                if (nGussetBt == 1)
                                {
                                    this.SteelNaming.GetNamingDirectShapeTypeCT(ref strBtTypeName, gussetFamilySymbolInfo.SizeInfo[0], gussetFamilySymbolInfo.SizeInfo[1], gussetFamilySymbolInfo.SizeInfo[2], gussetFamilySymbolInfo.SizeInfo[3],
                                                                            gussetFamilySymbolInfo.SizeInfo[4], gussetFamilySymbolInfo.SizeInfo[5], strBtMaterialName);
                                }
                                else
                                {
                                    this.SteelNaming.GetNamingDirectShapeTypeBT(ref strBtTypeName, gussetFamilySymbolInfo.SizeInfo[0], gussetFamilySymbolInfo.SizeInfo[1], gussetFamilySymbolInfo.SizeInfo[2], gussetFamilySymbolInfo.SizeInfo[3],
                                                                            gussetFamilySymbolInfo.SizeInfo[4], gussetFamilySymbolInfo.SizeInfo[5], strBtMaterialName);
                                }
                            }

                            double gussetBtEdgeT = 0.0;
                            double gussetBtEdgeB = 0.0;
                            // CT keeps the NAMING_CT key and passes zero edge values to the shared
                            // parameters. BT switches to NAMING_BT and passes SizeInfo[4] and
                            // SizeInfo[5] in the BT order.
                            ParamKey gussetNamigKey = ParamKey.NAMING_CT;
                            if (nGussetBt == 0) // 柱フェース形ハチ
                            {   
                                gussetFamilySymbolInfo.DsType2 = this.RvShapeLibrary.AddSteelBTType(gussetFamilySymbolInfo.SizeInfo, strBtTypeName, btMaterial);
                                gussetNamigKey = ParamKey.NAMING_BT;
                                gussetBtEdgeT = gussetFamilySymbolInfo.SizeInfo[4];
                                gussetBtEdgeB = gussetFamilySymbolInfo.SizeInfo[5];
                            }
                            else // 心RVハチ
                            {
                                // For CT, index 5 is EdgeA in the CT order built above, and it is
                                // passed on its own as well as inside the size list.
                                double tmpBtEdgeA = gussetFamilySymbolInfo.SizeInfo[5];
                                gussetFamilySymbolInfo.DsType2 = this.RvShapeLibrary.AddSteelCTType(gussetFamilySymbolInfo.SizeInfo, tmpBtEdgeA, strBtTypeName, btMaterial);
                            }
                            if (gussetFamilySymbolInfo.DsType2 == null)
                            {
                                return null;
                            }

                            // 符号・材質・厚さ・長さ１・長さ２・長さ３・長さ４・Ｌａ・Ｌｂ
                            this.SteelNaming.GetNaming(gussetNamigKey, ref strFullBtTypeName);
                            // The shared parameters combine the full BT/CT naming, the BT material
                            // and the first four sizes with the two edge values chosen above.
                            gussetFamilySymbolInfo.DsParam2 = RvDirectShape.GetSharedParamValueSteel(strFullBtTypeName, strBtMaterialName, btMaterial, gussetFamilySymbolInfo.SizeInfo[0], gussetFamilySymbolInfo.SizeInfo[1], gussetFamilySymbolInfo.SizeInfo[2], gussetFamilySymbolInfo.SizeInfo[3], 
                                                                                                gussetBtEdgeT, gussetBtEdgeB);
                            gussetFamilySymbolInfo.DsTypeName2 = strBtTypeName;// ハチ名
                        }
                        else if (naningKind == FamilyKind.GussetPlateTypeDouble)// 二枚取付け
                        {
                            // ポリゴンをガセットプレートに付与
                            if (this.GetStbCoord(out ptsDsPl, nIdCoord2, nIdCoordNum2, strTypeName, (Int32)nHostElemId, (Int32)selfElem.Value) != 0 || ptsDsPl == null)
                            {
                                return null;
                            }
                            // A new type name is requested only when the two outline references
                            // differ. When they are equal, the second plate reuses the first
                            // plate's type name.
                            if (nIdCoord != nIdCoord2)
                            {
                                this.SteelNaming.GetTypeName(paramKeyNaming, ref strTypeName);
                            }

                            // The second plate always has the double-shear flag 0 and takes the
                            // first plate's thickness and material.
                            gussetFamilySymbolInfo.DsType2 = this.RvShapeLibrary.AddPlatePolygonType((RvPolygon)ptsDsPl, gussetFamilySymbolInfo.Thick, 0, strTypeName, plMaterial);
                            if (gussetFamilySymbolInfo.DsType2 == null)
                            {
                                return null;
                            }

                            // 板厚さ、材料は共有パラメータ設定のプロジェクトパラメータ
                            gussetFamilySymbolInfo.DsParam2 = RvDirectShape.GetSharedParamValuePlatePoly(gussetFamilySymbolInfo.Thick, SteelCommonFuncs.GetSteelMaterial(DbDoc, gussetFamilySymbolInfo.PlMaterial), gussetFamilySymbolInfo.PlMaterial);
                            gussetFamilySymbolInfo.DsTypeName2 = strTypeName;
                        }
                    }
                    else
                    {
                        // パラメータとシンボル名称を返す
                        Dictionary<string, RvCommonFuncs.ParamValue> dicParamValue = SteelGussetRibPL.GetFamilyParamValueGussetPL(
                          out string familySymbolName,
                          naningKind,
                          gussetFamilySymbolInfo.Thick, gussetFamilySymbolInfo.Width, gussetFamilySymbolInfo.Height, gussetFamilySymbolInfo.SlopeAngle, gussetFamilySymbolInfo.EdgeAngle, gussetFamilySymbolInfo.JncWidth, gussetFamilySymbolInfo.JncHeight,
                          gussetFamilySymbolInfo.JncPos,
                          gussetFamilySymbolInfo.KatabaFlg);

                        // Family path: a null symbol is a hard failure. Unlike the DirectShape
                        // failures above, it is logged and sets nErrFlg to 1.
                        fsGussetRib = this.SymbolMgr.GetFamilySymbol(familySymbolName, strTypeName, dicParamValue, transObj);// ファミリシンボル名,ファミリタイプ名,ファミリパラメータと一致したファミリを返す
                        if (fsGussetRib == null)
                        {
                            LogTrace(true, SteelLogOut.HeaderGus, "ガセットＰＬファミリタイプの作成に失敗しました。タイプ名[{0}]", strTypeName);

                            nErrFlg = 1;
                            return null;
                        }
                        gussetFamilySymbolInfo.FamilyName = familySymbolName;// ファミリ名称
                        gussetFamilySymbolInfo.FamilyType = strTypeName;// タイプ名称
                        gussetFamilySymbolInfo.FamilySymbol = fsGussetRib;
                    }

                    // Advances the naming counter once per newly created plate description, after
                    // the DirectShape or family type exists.
                    SteelNaming.CountUp(paramKeyNaming);// 符号更新
                }

                // Cached under this joint ID even when the description came from a matched clone,
                // so later calls for the same joint skip the whole build above. Builds that failed
                // returned earlier and are retried on the next call.
                this.DicStbGussetFamilySymbolInfo[nStbJntID] = gussetFamilySymbolInfo;
            }

            //// ガセットプレートボルトの情報取得
            //  ・CCalStbJointGusset1
            //  ・CCalStbJointGusset2
            //  ・CCalStbJointGussetCT
            //  ・CCalStbJointGussetDouble
            Double dBoltBaseOffset = 0.0;
            // Bolt references are read on every call, cached or not, because they are not part of
            // the cached description. The two-plane shear kind has no bolt offset, so
            // dBoltBaseOffset stays 0 for it.
            if (strJointKind.CompareTo(CCalStbConstCLI.STB_JOINT_KIND_GUS1P_CLI) == 0 || strJointKind.CompareTo(CCalStbConstCLI.STB_JOINT_KIND_GUS1R_CLI) == 0)// ガセット一枚取付け
            {
                CCalStbJointGusset1CLI jointGussetPl = (CCalStbJointGusset1CLI)stbJoint;
                nIdBolt = jointGussetPl.GetIdBolt();//端部接合データリファレンス
                nIdBoltNum = jointGussetPl.GetIdBoltNum();//端部接合ボルト数データ本数
                dBoltBaseOffset = jointGussetPl.GetBoltOffset();//ボルトオフセット
            }
            else if (strJointKind.CompareTo(CCalStbConstCLI.STB_JOINT_KIND_GUS2_CLI) == 0)// ガセット手二面せん断
            {
                CCalStbJointGusset2CLI jointGussetPl = (CCalStbJointGusset2CLI)stbJoint;
                nIdBolt = jointGussetPl.GetIdBolt();//端部接合データリファレンス
                nIdBoltNum = jointGussetPl.GetIdBoltNum();//端部接合ボルト数データ本数
            }
            else if (strJointKind.CompareTo(CCalStbConstCLI.STB_JOINT_KIND_BT_CLI) == 0 || strJointKind.CompareTo(CCalStbConstCLI.STB_JOINT_KIND_CT_CLI) == 0)// ガセット心REV形
            {
                CCalStbJointGussetCTCLI jointGussetPl = (CCalStbJointGussetCTCLI)stbJoint;
                nIdBolt = jointGussetPl.GetIdBolt();//端部接合データリファレンス
                nIdBoltNum = jointGussetPl.GetIdBoltNum();//端部接合ボルト数データ本数
                dBoltBaseOffset = jointGussetPl.GetBoltOffset();//ボルトオフセット
            }
            else if (strJointKind.CompareTo(CCalStbConstCLI.STB_JOINT_KIND_DBL_CLI) == 0)// ガセット二枚取付け
            {
                CCalStbJointGussetDoubleCLI jointGussetPl = (CCalStbJointGussetDoubleCLI)stbJoint;
                nIdBolt = jointGussetPl.GetIdBolt();//端部接合データリファレンス
                nIdBoltNum = jointGussetPl.GetIdBoltNum();//端部接合ボルト数データ本数
                dBoltBaseOffset = jointGussetPl.GetBoltOffset();//ボルトオフセット
            }



            // ボルト
            Int32 nStbBoltNum = 0;// ST-BRIDGEのボルト本数
            Int32 dStbBoltDiameter = 0;// ST-BRIDGEのボルト径
            Int32 nStbBoltType = 0;
            Int32 nAddType = 0;
            Double dStbBoltLen = 0.0;
            string strBoltName = string.Empty;
            Material boltMaterial = null;
            string strBoltMaterial = string.Empty;

            // Stays empty when bolts are turned off. In that case nAddType also stays 0, and no
            // bolt symbol, type or shared parameters are set.
            List<UV> listUvBasePosisitons = [];
            //  ボルトファミリシンボル
            FamilySymbol familyBoltSymbol = null;

            //  ボルトダイレクトシェーププロキシ
            DirectShapeType dsBoltType = null;

            Dictionary<string, string> SharedParamBoltType = null;// 共有パラメータ類

            // With BoltNone the bolt lookup is skipped entirely. Otherwise GetStbBolt fills count,
            // type, diameter, length, material name, material and offset, and returns the bolt
            // positions.
            if (SteelDetailOption.Instance.JointBolt != SteelDetailOption.enJointBolt.BoltNone)
            {
                // ボルトの取得
                listUvBasePosisitons = GetStbBolt(nIdBolt, nIdBoltNum, ref nStbBoltNum, ref nStbBoltType, ref dStbBoltDiameter,
                                        ref dStbBoltLen,
                                        ref boltMaterial, ref strBoltMaterial, ref dBoltOffset);
                // ボルト生成
                if (SteelDetailOption.Instance.JointBolt == SteelDetailOption.enJointBolt.BoltFamily)// ボルトファミリで作成
                {
                    // Family mode picks the HTB family symbol and its name by diameter only.
                    familyBoltSymbol = GetFamilySymbolBolt(dStbBoltDiameter, FamilyKind.HTB);
                    strBoltName = GetSymbolBoltName(dStbBoltDiameter, FamilyKind.HTB);

                    nAddType = (Int32)enBoltType.Family;// ボルトファミリ
                }
                else // ダイレクトシェーブで作成
                {
                    // DirectShape mode names the bolt type from count, diameter, length and
                    // material. A failed call or an empty name returns null.
                    if (this.SteelNaming.GetNamingDirectShapeTypeBOLT(ref strBoltName, nStbBoltNum, dStbBoltDiameter, dStbBoltLen, strBoltMaterial) != true || strBoltName.Length <= 0)
                    {
                        return null;
                    }

                    // An existing DirectShape type with the same name is reused, so equal bolt
                    // sets share one type. A type is created only when none exists, using the
                    // joint's base offset.
                    dsBoltType = RvShapeLibrary.GetDirectShapeType(strBoltName);
                    if (dsBoltType == null)
                    {
                        dsBoltType = RvShapeLibrary.AddHTBType(dStbBoltDiameter, dStbBoltLen, dBoltBaseOffset, strBoltName, boltMaterial);
                        if (dsBoltType == null)
                        {
                            return null;
                        }
                    }

                    // Shared bolt parameters are rebuilt on every call in this mode and use the
                    // offset from GetStbBolt rather than the base offset.
                    SharedParamBoltType = RvDirectShape.GetSharedParamValueHTB(dStbBoltDiameter, dStbBoltLen, SteelCommonFuncs.GetSteelMaterial(DbDoc, boltMaterial), dBoltOffset, boltMaterial);

                    nAddType = (Int32)enBoltType.Direct;// ダイレクトシェーブ
                }
            }

            // Filled by GetJointInfoExtProperty and read only by the family-mode setters below.
            Double dTmpBoltJointX = 0.0;
            Double dTmpBoltJointY = 0.0;

            XYZ ptBase = XYZ.Zero;
            XYZ ptPlTopVec = XYZ.Zero; // ガセットプレートの上辺方向
            XYZ ptJointUpVec = XYZ.Zero; // 鉛直かつ向きに依存しない
            XYZ[] arrPtJointBolt = new XYZ[3]; // 取付け[0], 頂点[1]、表裏判定点[2]
            // Computes placement from the element: base point, attach/apex/side points, plate top
            // direction, vertical vector and bolt joint offsets. nHostElemId is passed by
            // reference here, after the polygon lookups above have already used its incoming
            // value.
            GetJointInfoExtProperty(stbElem, 0, nSeFlg, ref nHostElemId, ref ptBase, ref arrPtJointBolt[0], ref arrPtJointBolt[1], ref arrPtJointBolt[2], ref ptPlTopVec, ref ptJointUpVec, ref dTmpBoltJointX, ref dTmpBoltJointY);

            // The result takes its common data from the plate description (kind, thickness,
            // material, type name) and from the bolt data. The kind-specific setters below then
            // add types and parameters.
            SteelGussetRibPL.GussetRibInfo gussetRibPL = new(gussetFamilySymbolInfo.FamilyKind, ptBase, arrPtJointBolt[0], arrPtJointBolt[1], arrPtJointBolt[2], ptPlTopVec, ptJointUpVec,
                                        gussetFamilySymbolInfo.Thick, gussetFamilySymbolInfo.PlMaterial, boltMaterial, gussetFamilySymbolInfo.FamilyType, strBoltName, listUvBasePosisitons, dStbBoltDiameter, dStbBoltLen, dBoltBaseOffset, nAddType);

            // For single-plate kinds, IsDirectShapeMode decides between DirectShape and family
            // setters, matching how the plate type was created.
            if (strJointKind.CompareTo(CCalStbConstCLI.STB_JOINT_KIND_GUS1P_CLI) == 0 || strJointKind.CompareTo(CCalStbConstCLI.STB_JOINT_KIND_GUS1R_CLI) == 0)// ガセット一枚取付け
            {
                if (this.IsDirectShapeMode)// ダイレクトシェイプ
                {
                    gussetRibPL.SetDsInfoGussetBolt(gussetFamilySymbolInfo.DsType, dsBoltType, gussetFamilySymbolInfo.DsParam, SharedParamBoltType, gussetFamilySymbolInfo.ReversFlg);
                }
                else// ファミリ
                {
                    gussetRibPL.SetFamilyInfoGussetBolt(gussetFamilySymbolInfo.FamilySymbol, familyBoltSymbol, dTmpBoltJointX, dTmpBoltJointY, gussetFamilySymbolInfo.KatabaFlg, gussetFamilySymbolInfo.ReversFlg);
                }
            }
            else if (strJointKind.CompareTo(CCalStbConstCLI.STB_JOINT_KIND_BT_CLI) == 0 || strJointKind.CompareTo(CCalStbConstCLI.STB_JOINT_KIND_CT_CLI) == 0)// ガセット心REV形
            {
                // BT/CT results get the plate and bolt DirectShape data plus the BT/CT piece type,
                // its parameters, the shifted position and its name.
                gussetRibPL.SetDsInfoGussetBolt(gussetFamilySymbolInfo.DsType, dsBoltType, gussetFamilySymbolInfo.DsParam, SharedParamBoltType, gussetFamilySymbolInfo.ReversFlg);
                gussetRibPL.SetDsInfoHagoita(gussetFamilySymbolInfo.DsType2, gussetFamilySymbolInfo.DsParam2, gussetFamilySymbolInfo.PosInfo, gussetFamilySymbolInfo.DsTypeName2);
            }
            else if (strJointKind.CompareTo(CCalStbConstCLI.STB_JOINT_KIND_DBL_CLI) == 0)// ガセット二枚取付け
            {
                gussetRibPL.SetDsInfoGussetBolt(gussetFamilySymbolInfo.DsType, dsBoltType, gussetFamilySymbolInfo.DsParam, SharedParamBoltType, gussetFamilySymbolInfo.ReversFlg);
                // The boundary length is the stored plate distance, falling back to the thickness
                // when SizeInfo is empty.
                double decDoubleBoundaryLength = gussetFamilySymbolInfo.Thick;
                if (gussetFamilySymbolInfo.SizeInfo.Count >= 1)
                {
                    decDoubleBoundaryLength = gussetFamilySymbolInfo.SizeInfo[0];
                }
                gussetRibPL.SetDsInfoGussetDouble(gussetFamilySymbolInfo.DsType2, gussetFamilySymbolInfo.DsParam2, decDoubleBoundaryLength, gussetFamilySymbolInfo.DsTypeName2);

            }
            else
            {
                // ガセットプレート２面せん断ボルト
                // スプライスプレートの生成
                FamilyKind SpplicePlateRectMode = FamilyKind.SplicePlate2;// ２面せん断

                // Splice sizes, slope and position are read on every call because only the splice
                // type is cached, not its placement data.
                double dSplicePlateWidthM = 0.0;
                double dSplicePlateThickM = 0.0;
                double dSplicePlateHeightM = 0.0;
                double dSplicePlateSlopeAngle = 0.0;
                double dSplicePlateSplPositionxM = 0.0;
                double dSplicePlateSplPositionyM = 0.0;
                int nLinkedStbIdCoordinate = -1;
                int nIdCoordinateNum = 0;

                CCalStbJointGusset2CLI jointGus2Pl = (CCalStbJointGusset2CLI)stbJoint;
                dSplicePlateWidthM = jointGus2Pl.GetSplWidth();
                dSplicePlateThickM = jointGus2Pl.GetSplThick();
                dSplicePlateHeightM = jointGus2Pl.GetSplHeight();
                dSplicePlateSlopeAngle = jointGus2Pl.GetSlopeAngle();
                dSplicePlateSplPositionxM = jointGus2Pl.GetSplPosX();
                dSplicePlateSplPositionyM = jointGus2Pl.GetSplPosY();
                strSplMaterialName = jointGus2Pl.GetStrengthSpl();
                splMaterial = GetSteelMaterial(strSplMaterialName);
                nLinkedStbIdCoordinate = jointGus2Pl.GetSplIdCoord();
                nIdCoordinateNum = jointGus2Pl.GetSplIdCoordNum();

                SteelFamilySymbolInfo splFamilySymbolInfo = null;
                // Splice descriptions are cached per joint ID in a dictionary separate from the
                // gusset plates, with their own NAMING_SPL counter.
                if (!this.DicStbGus2SplFamilySymbolInfo.TryGetValue(nStbJntID, out splFamilySymbolInfo) || splFamilySymbolInfo == null)// 未検索と判断
                {
                    splFamilySymbolInfo = new (SpplicePlateRectMode);

                    // タイプネーム生成
                    string strTypeName = string.Empty;
                    SteelNaming.GetTypeName(ParamKey.NAMING_SPL, ref strTypeName);

                    if (IsDirectShapeMode)// ダイレクトシェイプ
                    {
                        // ポリゴンをスプライスプレートに付与
                        RvPolygon? ptsDsPl;
                        // Same failure rule as for the plate: a non-zero result or a null polygon
                        // returns null with nErrFlg 0.
                        if (this.GetStbCoord(out ptsDsPl, nLinkedStbIdCoordinate, nIdCoordinateNum, strTypeName, (Int32)nHostElemId, (Int32)selfElem.Value) != 0 || ptsDsPl == null)
                        {
                            return null;
                        }

                        int nIsDoubleShear = 0;
                        // Splice plates are typed without the double-shear flag, using the splice
                        // thickness and material.
                        splFamilySymbolInfo.DsType = RvShapeLibrary.AddPlatePolygonType((RvPolygon)ptsDsPl, dSplicePlateThickM, nIsDoubleShear, strTypeName, splMaterial);
                        if (splFamilySymbolInfo.DsType == null)
                        {
                            return null;
                        }

                        // 板厚さ、材料は共有パラメータ設定のプロジェクトパラメータ
                        splFamilySymbolInfo.DsParam = RvDirectShape.GetSharedParamValuePlatePoly(dSplicePlateThickM, SteelCommonFuncs.GetSteelMaterial(DbDoc, splMaterial), splMaterial);
                        splFamilySymbolInfo.FamilyType = strTypeName;
                        splFamilySymbolInfo.PlatePolygon = (RvPolygon)ptsDsPl;
                    }
                    else// ファミリインスタンス
                    {
                        // Family parameters use the SplicePlate2 kind with thickness, width,
                        // height and slope, and pass zeros for the remaining size arguments.
                        Dictionary<string, RvCommonFuncs.ParamValue> dicSplicePlateParamValue = SteelPlate.GetFamilyParamValue(out string splFamilySymbolName,
                    SpplicePlateRectMode, dSplicePlateThickM, dSplicePlateWidthM, dSplicePlateHeightM, dSplicePlateSlopeAngle, 0.0, 0.0, 0.0);

                        fsGussetRib = this.SymbolMgr.GetFamilySymbol(splFamilySymbolName, strTypeName, dicSplicePlateParamValue, transObj);// ファミリシンボル名,ファミリタイプ名,ファミリパラメータと一致したファミリを返す
                        if (fsGussetRib == null)
                        {
                            LogTrace(true, SteelLogOut.HeaderGus, "２面せん断 スプライスＰＬファミリタイプの作成に失敗しました。タイプ名[{0}]", strTypeName);

                            nErrFlg = 1;
                            return null;
                        }

                        splFamilySymbolInfo.FamilyName = splFamilySymbolName;// ファミリ名称
                        splFamilySymbolInfo.FamilyType = strTypeName;// タイプ名称
                        splFamilySymbolInfo.FamilySymbol = fsGussetRib;
                        // Comparison info is stored only on the family path; the DirectShape path
                        // keeps the polygon instead.
                        splFamilySymbolInfo.SetCompareInfo(dicSplicePlateParamValue, splMaterial);
                    }
                    // The splice counter advances only after the splice type was created
                    // successfully.
                    SteelNaming.CountUp(ParamKey.NAMING_SPL);// 符号更新

                    // Cached only on success, so a failed splice build is retried on the next call
                    // for this joint.
                    this.DicStbGus2SplFamilySymbolInfo[nStbJntID] = splFamilySymbolInfo;
                }

                // Both modes set the gusset with its bolts and then the splice, using the splice
                // offsets, thickness and material read on this call.
                if (IsDirectShapeMode)// ダイレクトシェイプ
                {
                    gussetRibPL.SetDsInfoGussetBolt(gussetFamilySymbolInfo.DsType, dsBoltType, gussetFamilySymbolInfo.DsParam, SharedParamBoltType, gussetFamilySymbolInfo.ReversFlg);
                    gussetRibPL.SetDsInfoSplice(splFamilySymbolInfo.DsType, splFamilySymbolInfo.DsParam, dSplicePlateSplPositionxM, dSplicePlateSplPositionyM, dSplicePlateThickM, splMaterial, splFamilySymbolInfo.FamilyType);
                }
                else// ファミリインスタンス
                {
                    gussetRibPL.SetFamilyInfoGussetBolt(gussetFamilySymbolInfo.FamilySymbol, familyBoltSymbol, dTmpBoltJointX, dTmpBoltJointY, gussetFamilySymbolInfo.KatabaFlg, gussetFamilySymbolInfo.ReversFlg);
                    gussetRibPL.SetFamilyInfoSplice(splFamilySymbolInfo.FamilySymbol, dSplicePlateSlopeAngle, dSplicePlateSplPositionxM, dSplicePlateSplPositionyM, dSplicePlateThickM, splMaterial, splFamilySymbolInfo.FamilyType);
                }
            }

            return gussetRibPL;
        }
    }
}
