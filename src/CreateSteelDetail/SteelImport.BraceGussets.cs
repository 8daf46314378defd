/*
 * Draws the gusset joint at each end of a brace from the joint data of an STB section list. For
 * each end (in swapped order when the brace is reversed), it reads the joint ID from the brace's
 * extended properties and looks up the joint. It then copies the joint's sizes, plate and bolt IDs
 * and material codes into local arrays, and the joint kind decides which fields are read. Gusset,
 * hagoita and splice types are built once and kept in member dictionaries keyed by joint ID or
 * type name; they are DirectShape types or family symbols depending on IsDirectShapeMode. After
 * that, the host element of the end is resolved and a GussetRibInfo is filled in. A
 * SteelGussetJoint builds the geometry inside a sub-transaction, which is committed and registered
 * with the assembly manager only when creation returns 0.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using RvCommon;
using RvGeom;
using RvSteel;
using System;
using System.Collections.Generic;
using System.Windows;

namespace CreateSteelDetail
{
    internal partial class SteelImport : SteelCommandBase, IDisposable
    {
        //============================================================================
        // [機　能] ＳＴＢ断面リストからガセットを作図する
        // [引　数] nType(I)：0(H),1(V)
        // [戻り値] 0
        //============================================================================
        public int DetailBraceGussetJoint(int nType, CCalStbBraceCLI stbBrace, SteelBrace steelBrace)
        {
            // チェック
            if (!IsTargetBrace(steelBrace)) return 0;

            // 端部の反転
            bool bReverse = IsBraceReverse(stbBrace, steelBrace);

            // タイプ名の命名書式
            SteelSystemCommon.ParamKey eGusType;

            // Any nType other than 0 selects the V naming key, so only 0 gives the H key. The
            // chosen key names new gusset plate types and is the counter advanced each time a new
            // gusset type is cached.
            if (nType == 0)
                eGusType = SteelSystemCommon.ParamKey.NAMING_BRACE_GPL_H;
            else
                eGusType = SteelSystemCommon.ParamKey.NAMING_BRACE_GPL_V;

            // strError and str0 are filled only when the host steel of an end cannot be found, to
            // build the log message for that end.
            string strError = string.Empty, str0;
            str0 = string.Empty;

            // nBPLExists becomes 1 when the brace carries a BPL_POS extended-property point; only
            // the presence of that point matters, not its value. Later, when the host element of
            // an end is missing, this flag lets the end be drawn against the brace itself instead
            // of being skipped.
            int nBPLExists = 0;
            XYZ stbExtProp = GetExtPropPoint(stbBrace, SteelCommonConst.ExtPropertyKey.BPL_POS);
            if (stbExtProp != null)
            {
                // BPLチェックのみの場合
                nBPLExists = 1;
            }

            // ----- 端部に対してループ
            for (int idx = 0; idx < 2; idx++)
            {
                // With bReverse set, idx 0 maps to nIdx 1 and idx 1 maps to nIdx 0, so the end
                // joint is handled first. nIdx chooses which joint ID property is read and is the
                // end index passed to the joint creators, while idx still chooses the start/end
                // label in the missing-host log.
                int nIdx = idx;
                if (bReverse) nIdx = (idx + 1) % 2;

                // 接合部ＩＤ
                CCalStbExtPropertyCLI stbExtPropertyJoint = null;

                // nIdx 0 reads the start-joint ID property and nIdx 1 reads the end-joint ID
                // property, both under the command's extension identifier.
                if (nIdx == 0)
                {
                    // 始端部ガセット有無チェック
                    stbExtPropertyJoint = stbBrace.GetExtProperty(SteelCommonConst.ExtPropertyKey.ID_GUSJNT_START, SteelCommandBase.m_sStbExtIdentifier);
                }
                else
                {
                    // 終端部ガセット有無チェック
                    stbExtPropertyJoint = stbBrace.GetExtProperty(SteelCommonConst.ExtPropertyKey.ID_GUSJNT_END, SteelCommandBase.m_sStbExtIdentifier);
                }
                // An end without a joint ID property gets no gusset, and the loop moves on to the
                // other end.
                if (stbExtPropertyJoint != null)
                {
                    // 接合部ＩＤ取得
                    int nJntIdx = stbExtPropertyJoint.GetIntValue();
                    // 接合部情報を取得する
                    CCalStbJointCLI stbJoint = GetStbJoint(nJntIdx);

                    // PLT断面タイプ
                    int type = 0;

                    // ------------------------------------------------------------
                    // 項目
                    // ------------------------------------------------------------
                    // ボルト
                    int nBolt1 = -1, nBolt1Num = 0;   //< ボルトの数

                    // ガセット
                    int nCoord = -1, nCoordNum = 0;   //< 座標データ
                    // -1 means there is no splice plate. Only the section steel, CT and PLT kinds
                    // set this value; any other value fills dPlConnect and builds the per-joint
                    // splice plate type further down.
                    int nPlate = -1;                  //< 添接板

                    // ガセット(共通の厚さ)
                    double dGusThickness = 0;        //< 板厚

                    // 座標
                    double dBoltOffset = 0;        //< 最端ボルトピッチ

                    // 山形鋼
                    double[] dLength = new double[4] { 0, 0, 0, 0 };
                                                    // dLength[0] : 溶接長さ
                                                    // dLength[1] : 山形鋼長さ
                                                    // dLength[2] : 溶接-山形鋼の長さ
                                                    // dLength[3] : カット幅
                    double[] dAngle = new double[3] { 0, 0, 0 };   //< 角度（     0:山形鋼の角度
                                                                   //             1:溶接角度
                                                                   //             2:カット角度）

                    // 形鋼・カバープレート
                    double[] dJointSize = new double[5] { 0, 0, 0, 0, 0 };
                    // Only the CT kind sets this value. It is passed into the CT type name and
                    // also as the sixth dimension of the CT shape.
                    double dCoverAtL = 0;           // カバープレートの長さ

                    // ハゴイタ
                    double[] dHgSize = new double[5] { 0, 0, 0, 0, 0 };
                                                    // dHgSize[0] : 板厚
                                                    // dHgSize[1] : 長さ
                                                    // dHgSize[2] : 幅
                                                    // dHgSize[3] : 溶接長さ
                                                    // dHgSize[4] : ガセットからのはみ出し長さ

                    double[] dPGB = { 0, 0 };                                      // ガセット-GPLの添接寸法
                    // GetStbPlateInfo fills this from the splice plate record. Index 0 is used as
                    // the plate thickness (added to the bolt offset and passed as the splice
                    // thickness), index 1 as the width and index 2 as the length of the rectangle
                    // type.
                    double[] dPlConnect = new double[3] { 0, 0, 0 };               // スプライス

                    // An empty strength string means no material is looked up for that part, so
                    // the matching material variable stays null.
                    string strStrengthGPL = string.Empty, strCoverStrength = string.Empty, strHgStrength = string.Empty;
                    // Placement origin of the wrapping part for the CT, PLT and cross-section
                    // kinds; for the other kinds it stays at zero.
                    XYZ xyzOriginWrapping = XYZ.Zero;
                    // Placement offset of the bar-kind hagoita, derived from the hagoita length,
                    // overhang and thickness.
                    XYZ xyzOffsetHG = XYZ.Zero;
                    // Outline of the PLT wrapping plate, read from nWrapping; only the PLT kind
                    // fills it.
                    RvPolygon PolyWrapping = new RvPolygon();

                    // ---------- ガセットスプライスジョイント対応 ----------
                    int nBolt2 = -1, nBolt2Num = 0;   //< ボルトの数
                    // nSplPOS, the two ID arrays, nBGJTYPE, nSowerPlateBSLS, nWbnPT and nGsPT hold
                    // plate IDs that only the cross-section kind reads. -1 marks a plate that was
                    // not set, and that value is still passed to GetStbPlateInfo when the ID list
                    // does not hold exactly two entries.
                    int nSplPOS = -1;
                    // The two hagoita wing plate IDs, taken from the list behind nWrapping. Both
                    // stay -1 unless that list returns exactly two entries.
                    int[] nSowerPlateBSL = new int[2] { -1, -1 };
                    int nBGJTYPE = -1;
                    // The two gusset wing plate IDs, taken from the list behind nGsPT under the
                    // same two-entry rule.
                    int[] nSowerPlateWBN = new int[2] { -1, -1 };
                    int nSowerPlateBSLS = -1, nWbnPT = -1;
                    int nWrapping = -1;
                    int nGsPT = -1;
                    // Sizes of the first cross-section splice plate as written by GetStbPlateInfo.
                    // When the rectangle type is built, index 0 is used as the thickness, 1 as the
                    // length and 2 as the width; the width also feeds dPGB[0].
                    double[] arrSpl = { 0, 0, 0 };
                    // Same layout for the second cross-section splice plate. It becomes the second
                    // splice type, and its width feeds the G dimension in dPGB[1].
                    double[] arrGus = { 0, 0, 0 };
                    // Hagoita widths at index 0 and 1 of the cross-section joint, used only to
                    // derive the two dPGB splice dimensions.
                    double dW1BPL = 0, dW2BPL = 0;
                    // Gap between the joined faces. In the splice branch, half of it becomes
                    // dPGB[0]; for the cross kind it is passed with the second splice plate.
                    double dGusClearance = 0;         //<クリアランス
                    string strSplStrength = string.Empty;

                    // These polygons are outputs of GetStbPlateInfo. The cross kind fills all of
                    // them, while the splice branch fills only BSLSPbAr.
                    RvPolygon BSLSPbAr = new RvPolygon();
                    RvPolygon StiPb = new RvPolygon();
                    RvPolygon BslPbAr = new RvPolygon();
                    RvPolygon WbnPbAr = new RvPolygon();
                    RvPolygon GussCoord = new RvPolygon();
                    RvPolygon GsSpdPbAr = new RvPolygon();
                    RvPolygon GsWbnPbAr = new RvPolygon();

                    // ガセット形状データ
                    string strGIrdtype = stbJoint.GetName();
                    // The kind string decides which joint class the record is cast to and which
                    // fields are read. A kind that matches none of the five branches skips this
                    // end.
                    string strKindGusset = stbJoint.GetKind();
                    if (strKindGusset.CompareTo(CCalStbConstCLI.STB_JOINT_KIND_SECSTEEL_CLI) == 0)
                    {
                        // Section steel kind: reads the common gusset data plus the coordinate,
                        // bolt, splice plate and clearance references.
                        CCalStbJointBraceSecSteelCLI stbJointBrace = (CCalStbJointBraceSecSteelCLI)stbJoint;
                        // ガセット共通情報
                        dGusThickness = stbJointBrace.GetThick();                 //< 板厚
                        // In family mode, dLength and dAngle are handed to the gusset family as
                        // its shape parameters. A cut width above zero in dLength[3] later
                        // switches the family kind to BraceGusset2.
                        dLength[0] = stbJointBrace.GetWeldLength();
                        dLength[1] = stbJointBrace.GetSteelLength();
                        dLength[2] = stbJointBrace.GetWeldSteelLength();
                        dLength[3] = stbJointBrace.GetCutLength();          //< カット幅
                        dAngle[0] = stbJointBrace.GetSteelAngle();
                        dAngle[1] = stbJointBrace.GetWeldAngle();
                        dAngle[2] = stbJointBrace.GetCutAngle();
                        strStrengthGPL = stbJointBrace.GetStrength();       //< 鋼材の材料コード名

                        // ガセット（山形鋼）
                        nCoord = stbJointBrace.GetIdCoord();                //< 座標データ
                        nCoordNum = stbJointBrace.GetIdCoordNum();          //< 座標データの数
                        nBolt1 = stbJointBrace.GetIdBolt();                 //< ボルトデータ
                        nBolt1Num = stbJointBrace.GetIdBoltNum();           //< ボルトの数
                        // The end bolt pitch is passed to the bolt DirectShape type and to
                        // GussetRibInfo; when a splice plate exists, its thickness is added to it.
                        dBoltOffset = stbJointBrace.GetBoltOffset();        //< 最端ボルトピッチ
                        nPlate = stbJointBrace.GetIdPlateSpl();             //< 添接板データ
                        dGusClearance = stbJointBrace.GetGusClear();        //<クリアランス
                    }
                    else if (strKindGusset.CompareTo(CCalStbConstCLI.STB_JOINT_KIND_BAR_CLI) == 0)
                    {
                        // ステクニカルブレース
                        CCalStbJointBraceBarCLI stbJointBrace = (CCalStbJointBraceBarCLI)stbJoint;

                        // ガセット共通情報
                        dGusThickness = stbJointBrace.GetThick();                 //< 板厚
                        // The bar kind reads the same common gusset data as the section steel
                        // kind. It has no splice plate or clearance, but it carries a hagoita
                        // plate.
                        dLength[0] = stbJointBrace.GetWeldLength();
                        dLength[1] = stbJointBrace.GetSteelLength();
                        dLength[2] = stbJointBrace.GetWeldSteelLength();
                        dLength[3] = stbJointBrace.GetCutLength();          //< カット幅
                        dAngle[0] = stbJointBrace.GetSteelAngle();
                        dAngle[1] = stbJointBrace.GetWeldAngle();
                        dAngle[2] = stbJointBrace.GetCutAngle();
                        strStrengthGPL = stbJointBrace.GetStrength();       //< 鋼材の材料コード名

                        // ガセット（ステクニカルブレース）
                        nCoord = stbJointBrace.GetIdCoord();          //< 座標データ
                        nCoordNum = stbJointBrace.GetIdCoordNum();    //< 座標データの数
                        // dHgSize holds the hagoita thickness, length, width, weld length and
                        // overhang from the gusset. The first three name and size the rectangular
                        // hagoita type.
                        dHgSize[0] = stbJointBrace.GetHgThick();              //< ハゴイタの板厚
                        dHgSize[1] = stbJointBrace.GetHgLength();             //< ハゴイタの長さ
                        dHgSize[2] = stbJointBrace.GetHgWidth();              //< ハゴイタの幅
                        dHgSize[3] = stbJointBrace.GetHgWeldLength();
                        dHgSize[4] = stbJointBrace.GetHgGusLength();          //<               ガセットからハゴイタのはみ出し長さ
                        strHgStrength = stbJointBrace.GetHgStrength();          //< ハゴイタ鋼材の材料コード名

                        // X is half the hagoita length minus its overhang, and Z is minus half its
                        // thickness. For example, length 200, overhang 30 and thickness 12 give
                        // (70, 0, -6).
                        xyzOffsetHG = new XYZ(dHgSize[1] / 2 - dHgSize[4], 0, -dHgSize[0] / 2);

                        // ボルト
                        nBolt1 = stbJointBrace.GetIdBolt();             //< ボルトデータ
                        nBolt1Num = stbJointBrace.GetIdBoltNum();       //< ボルトの数
                        dBoltOffset = stbJointBrace.GetBoltOffset();    //< 最端ボルトピッチ
                    }
                    else if (strKindGusset.CompareTo(CCalStbConstCLI.STB_JOINT_KIND_CT_CLI) == 0)
                    {
                        // ガセット（形鋼）
                        CCalStbJointGussetCTCLI stbJointCT = (CCalStbJointGussetCTCLI)stbJoint;
                        // CT kind: dJointSize holds the A, B, TOP edge, TS and BTM edge dimensions
                        // in that order, the same order in which they go to the CT type name and
                        // shape.
                        dJointSize[0] = stbJointCT.GetBtCoverA();             //<A・寸法（mm） 上記の形鋼の寸法
                        dJointSize[1] = stbJointCT.GetBtCoverB();             //<B・寸法（mm） 上記の形鋼の寸法
                        dJointSize[2] = stbJointCT.GetBtEdgeT();              //<TOP・縁端距離（mm） 角座が取り付く鉄骨表面からフランジ端部までの距離を意味する
                        dJointSize[3] = stbJointCT.GetBtCoverT();             //<TS・割増しCT厚（mm） 強軸側割増し形鋼の厚さ
                        dJointSize[4] = stbJointCT.GetBtEdgeB();              //<BTM・縁端距離（mm） TOP縁端距離と同様
                        dCoverAtL = stbJointCT.GetBtEdgeA();            //< カバープレートの長さ
                        // The origin X is moved back by half of dimension A. For example, PosX 100
                        // and A 60 give an origin X of 70.
                        xyzOriginWrapping = new XYZ(stbJointCT.GetPosX() - dJointSize[0] / 2, stbJointCT.GetPosY(), stbJointCT.GetPosZ()); //< 原点
                        dGusThickness = stbJointCT.GetThick();                  //< 板厚

                        // ガセット（CT形鋼）
                        nCoord = stbJointCT.GetIdCoord();               //< 座標データ
                        nCoordNum = stbJointCT.GetIdCoordNum();         //< 座標データの数
                        nPlate = stbJointCT.GetIdPlateSpl();            //< 添接板
                        dGusClearance = stbJointCT.GetGusClear();       //<クリアランス

                        // ボルト
                        nBolt1 = stbJointCT.GetIdBolt();                //< ボルトデータ
                        nBolt1Num = stbJointCT.GetIdBoltNum();          //< ボルトの数
                        dBoltOffset = stbJointCT.GetBoltOffset();       //< 最端ボルトピッチ
                        // The CT kind has separate material codes for the gusset plate and for the
                        // cover section; the cover code drives matCoverPlt.
                        strStrengthGPL = stbJointCT.GetStrengthPl();    //< 鋼材の材料コード名
                        strCoverStrength = stbJointCT.GetStrengthBt();    //< 鋼材の材料コード名
                    }
                    else if (strKindGusset.CompareTo(CCalStbConstCLI.STB_JOINT_KIND_PLT_CLI) == 0)
                    {
                        // PLT型連結板
                        CCalStbJointBracePLTCLI stbJointPLT = (CCalStbJointBracePLTCLI)stbJoint;
                        // The PLT section type; only the value 2 selects the second PLT shape
                        // variant further down.
                        type = stbJointPLT.GetType();
                        // For PLT, the indices hold T, H1 and H2, read from the cover T, B and A
                        // getters respectively. AddSteelPLTType later receives them in the order
                        // H1, H2, T.
                        dJointSize[0] = stbJointPLT.GetBtCoverT();                //<PLT-H1・寸法:T（mm）
                        dJointSize[1] = stbJointPLT.GetBtCoverB();                //<PLT-H2・寸法:H1（mm）
                        dJointSize[2] = stbJointPLT.GetBtCoverA();                //<PLT-H3・寸法:H2（mm）
                        xyzOriginWrapping = new XYZ((stbJointPLT).GetPosX(), (stbJointPLT).GetPosY(), (stbJointPLT).GetPosZ()); //< 原点
                        // Plate ID whose outline and sizes become PolyWrapping and dHgSize[0..2]
                        // in the non-cross branch.
                        nWrapping = stbJointPLT.GetIdPlate();

                        // ガセット
                        dGusThickness = stbJointPLT.GetThick();             //< 板厚
                        nCoord = stbJointPLT.GetIdCoord();                  //< 座標データ
                        nCoordNum = stbJointPLT.GetIdCoordNum();            //< 座標データの数

                        // ボルト
                        nBolt1 = stbJointPLT.GetIdBolt();                   //< ボルトデータ
                        nBolt1Num = stbJointPLT.GetIdBoltNum();             //< ボルトの数
                        dBoltOffset = stbJointPLT.GetBoltOffset();          //< 最端ボルトピッチ
                        nPlate = stbJointPLT.GetIdPlateSpl();               //< 添接板
                        dGusClearance = stbJointPLT.GetGusClear();          //<クリアランス
                        strCoverStrength = stbJointPLT.GetStrengthBt();     //< カバープレート鋼材の材料コード名
                        strStrengthGPL = stbJointPLT.GetStrengthPl();       //< 鋼材の材料コード名
                    }
                    else if (strKindGusset.CompareTo(CCalStbConstCLI.STB_JOINT_KIND_CROSS_CLI) == 0)
                    {
                        // Cross-section kind: reads the cover plate sizes, the hagoita end and
                        // wing plates, the gusset end and wing plates, two splice plates and two
                        // bolt groups.
                        CCalStbJointBraceCrossSectionCLI stbJointPLT = (CCalStbJointBraceCrossSectionCLI)stbJoint;

                        // カバープレート
                        strCoverStrength = stbJointPLT.GetCoverStrength();  //< 鋼材の材料コード名
                        // For this kind, dJointSize is the cover thickness, height and width,
                        // passed in that order to the hagoita shape and its parameter values.
                        dJointSize[0] = stbJointPLT.GetCoverThick();      //< カバー板の厚さ
                        dJointSize[1] = stbJointPLT.GetCoverHeight();     //< カバー板の高さ
                        dJointSize[2] = stbJointPLT.GetCoverWidth();      //< カバー板の幅
                        xyzOriginWrapping = new XYZ(stbJointPLT.GetPosX(), stbJointPLT.GetPosY(), stbJointPLT.GetPosZ()); //< 原点

                        // ハゴイタ
                        List<int> lstBPLIdIndex = new List<int>();
                        // nSplPOS is the hagoita end plate, whose outline is read into StiPb.
                        nSplPOS = stbJointPLT.GetIdPlateHagoEnd();
                        nWrapping = stbJointPLT.GetIdPlateHagoWing();
                        // GetStbPlateIdList is asked for two IDs, and the wing plates are taken
                        // only when exactly two come back.
                        lstBPLIdIndex = GetStbPlateIdList(nWrapping, 2);
                        if (lstBPLIdIndex.Count == 2)
                        {
                            nSowerPlateBSL[0] = lstBPLIdIndex[0];
                            nSowerPlateBSL[1] = lstBPLIdIndex[1];
                        }
                        // Widths 0 and 1 give dPGB[0] and dPGB[1] once the splice plate sizes are
                        // known.
                        dW1BPL = stbJointPLT.GetHagoWidth(0);
                        dW2BPL = stbJointPLT.GetHagoWidth(1);

                        // ガセット
                        nBGJTYPE = stbJointPLT.GetIdPlateGusEnd();
                        // nBGJTYPE is the gusset end plate, read into GussCoord; nGsPT is the list
                        // that holds the two gusset wing plates.
                        nGsPT = stbJointPLT.GetIdPlateGusWing();
                        lstBPLIdIndex = GetStbPlateIdList(nGsPT, 2);
                        if (lstBPLIdIndex.Count == 2)
                        {
                            nSowerPlateWBN[0] = lstBPLIdIndex[0];
                            nSowerPlateWBN[1] = lstBPLIdIndex[1];
                        }

                        // ガセットスプライスプレート
                        nSowerPlateBSLS = stbJointPLT.GetIdPlateSpl(0);
                        // The first splice plate ID fills arrSpl and the second fills arrGus.
                        nWbnPT = stbJointPLT.GetIdPlateSpl(1);

                        // ボルト
                        nBolt1 = stbJointPLT.GetIdBolt(0);           //< ボルトデータ
                        // The first bolt group is the brace-face bolts, which every kind has.
                        // nBolt2 is the web grip joint group, read only for this kind.
                        nBolt1Num = stbJointPLT.GetIdBoltNum(0);     //< ボルトの数

                        // ボルト(腹板-ｸﾞﾘｯﾌﾟｼﾞｮｲﾝﾄの連結高力ﾎﾞﾙﾄ)
                        nBolt2 = stbJointPLT.GetIdBolt(1);           // 腹板-ｸﾞﾘｯﾌﾟｼﾞｮｲﾝﾄの連結高力ﾎﾞﾙﾄ要素 1
                        nBolt2Num = stbJointPLT.GetIdBoltNum(1);     // ボルトの数

                        // クリアランス（添接面間の隙間）
                        dGusClearance = stbJointPLT.GetGusClear();
                    }
                    else
                    {
                        // Unknown joint kind: nothing is drawn for this end.
                        continue;
                    }

                    int nSJTGus = 0;
                    // A cut width above zero, tested through CompareDouble, marks the gusset as
                    // cut. For example, dLength[3] = 0 gives BraceGusset1 and 15 gives
                    // BraceGusset2. The CT and cross kinds ignore this test, and PLT never sets
                    // dLength, so PLT always gets BraceGusset1.
                    if (RvGeom.RvGeomFuncs.CompareDouble(dLength[3], 0) > 0) nSJTGus = 1;

                    SteelDefine.FamilyKind SJTypeGus;
                    if (strKindGusset.CompareTo(CCalStbConstCLI.STB_JOINT_KIND_CT_CLI) == 0)
                    {
                        //形鋼
                        SJTypeGus = SteelDefine.FamilyKind.GussetPlateTypeCT; //形鋼
                    }
                    else if (strKindGusset.CompareTo(CCalStbConstCLI.STB_JOINT_KIND_CROSS_CLI) == 0)
                    {
                        SJTypeGus = SteelDefine.FamilyKind.BraceJointCrsSec;
                    }
                    else if (nSJTGus == 0)
                    {
                        SJTypeGus = SteelDefine.FamilyKind.BraceGusset1; //山形鋼
                    }
                    else
                    {
                        SJTypeGus = SteelDefine.FamilyKind.BraceGusset2; //ステクニカルブレース
                    }

                    // The gusset plate material is looked up unconditionally. The cover and
                    // hagoita materials are looked up only when their code was read above.
                    Material Plmat = GetSteelMaterial(strStrengthGPL);
                    Material matCoverPlt = null, matHagoPlt = null, matWrapPlt = null;
                    if (strCoverStrength != string.Empty) matCoverPlt = GetSteelMaterial(strCoverStrength);
                    if (strHgStrength != string.Empty) matHagoPlt = GetSteelMaterial(strHgStrength);

                    // For the cross kind, every plate ID is resolved here. Each call writes a
                    // polygon, a strength code, a material and three sizes through its ref
                    // arguments, so where calls share an argument, the last call decides what is
                    // kept.
                    if (strKindGusset.CompareTo(CCalStbConstCLI.STB_JOINT_KIND_CROSS_CLI) == 0)
                    {
                        // The three hagoita calls share dHgSize, strHgStrength and matHagoPlt, so
                        // the sizes and material left afterwards come from the end plate nSplPOS,
                        // while each outline is kept in its own polygon.
                        GetStbPlateInfo(ref strHgStrength, ref matHagoPlt, ref BslPbAr, ref dHgSize[0], ref dHgSize[1], ref dHgSize[2], nSowerPlateBSL[0]);
                        GetStbPlateInfo(ref strHgStrength, ref matHagoPlt, ref WbnPbAr, ref dHgSize[0], ref dHgSize[1], ref dHgSize[2], nSowerPlateBSL[1]);
                        GetStbPlateInfo(ref strHgStrength, ref matHagoPlt, ref StiPb, ref dHgSize[0], ref dHgSize[1], ref dHgSize[2], nSplPOS);
                        // The gusset wing and end-plate calls write into dLength and Plmat. The
                        // values left after the nBGJTYPE call are the ones used, and dLength[0] is
                        // later taken as the gusset thickness.
                        GetStbPlateInfo(ref strStrengthGPL, ref Plmat, ref GsSpdPbAr, ref dLength[0], ref dLength[1], ref dLength[2], nSowerPlateWBN[0]);
                        GetStbPlateInfo(ref strStrengthGPL, ref Plmat, ref GsWbnPbAr, ref dLength[0], ref dLength[1], ref dLength[2], nSowerPlateWBN[1]);
                        // arrSpl and arrGus receive the two splice plate sizes. matWrapPlt, the
                        // splice material used from here on, is last written by the nWbnPT call.
                        GetStbPlateInfo(ref strSplStrength, ref matWrapPlt, ref BSLSPbAr, ref arrSpl[0], ref arrSpl[1], ref arrSpl[2], nSowerPlateBSLS);
                        GetStbPlateInfo(ref strSplStrength, ref matWrapPlt, ref BSLSPbAr, ref arrGus[0], ref arrGus[1], ref arrGus[2], nWbnPT);
                        // G dimension: the second hagoita width, minus half the second splice
                        // width, plus half the hagoita thickness. For example, 100 - 80/2 + 12/2 =
                        // 66. It must follow the arrGus and dHgSize reads above.
                        dPGB[1] = dW2BPL - (arrGus[2] / 2) + (dHgSize[0] / 2);  //G寸法[mm]
                        GetStbPlateInfo(ref strSplStrength, ref Plmat, ref GussCoord, ref dLength[0], ref dLength[1], ref dLength[2], nBGJTYPE);
                        // Side clearance of the first splice plate. For example, dW1BPL 200 and
                        // arrSpl[2] 150 give (200 - 150) / 2 = 25 on each side.
                        dPGB[0] = (dW1BPL - arrSpl[2]) / 2.0;   //< ガセット-GPLの添接寸法[mm]（左辺・右辺のクリアランス）
                    }
                    else
                    {
                        // ------------------------------
                        // スプライスプレート
                        // ------------------------------
                        if (nPlate != -1)
                        {
                            // ポリゴン取得
                            GetStbPlateInfo(ref strSplStrength, ref matWrapPlt, ref BSLSPbAr, ref dPlConnect[0], ref dPlConnect[1], ref dPlConnect[2], nPlate);

                            // Without a cross joint, the splice sits at half the clearance on each
                            // side (clearance 10 gives 5) and has no G offset.
                            dPGB[0] = dGusClearance / 2;//< ガセット-GPLの添接寸法[mm]（左辺・右辺のクリアランス）
                            dPGB[1] = 0;
                            // The bolt offset grows by the splice thickness, so 40 + 9 gives 49.
                            // The value later passed to the bolt type and to GussetRibInfo
                            // therefore includes the splice plate.
                            dBoltOffset += dPlConnect[0];   //< ガセットプレート連結材の板厚
                        }

                        // For PLT, the wrapping plate's outline, code, material and sizes are read
                        // into PolyWrapping, strHgStrength, matHagoPlt and dHgSize.
                        if (strKindGusset.CompareTo(CCalStbConstCLI.STB_JOINT_KIND_PLT_CLI) == 0)
                        {
                            // ポリゴン取得
                            GetStbPlateInfo(ref strHgStrength, ref matHagoPlt, ref PolyWrapping, ref dHgSize[0], ref dHgSize[1], ref dHgSize[2], nWrapping);
                        }
                    }

                    // The cross-section type names are filled by GetNamingBraceJointCrossSection
                    // only when a new gusset type is built; otherwise they stay empty, and the
                    // hagoita name is taken from the cached entry.
                    string strFmlNameGus = string.Empty, strCrossSecHagoitTypeName = string.Empty, strCrossSecGusTypeName = string.Empty;
                    string strCrossSecSplTypeName = string.Empty, strCrossSecSplTypeName2 = string.Empty;


                    // FamilySymbol名(ガセット板)
                    this.SteelNaming.GetTypeName(eGusType, ref strFmlNameGus);

                    // ブレースガセットデータ

                    SteelGussetRibPL.FamilySymbolInfo dataGus;
                    // Gusset types are cached per joint ID, so a joint shared by several brace
                    // ends builds its type, and advances the gusset counter, only once. A null
                    // cached entry is treated as missing.
                    if (!DicStbJointBraceGusFamilySymbol.TryGetValue(nJntIdx, out dataGus) || dataGus == null)
                    {
                        // The family kind chosen above is stored in the new entry and is what
                        // GussetRibInfo receives on every later use of this joint.
                        dataGus = new SteelGussetRibPL.FamilySymbolInfo(SJTypeGus);

                        // ------------------------------
                        // タイプ作成
                        // ------------------------------
                        if (this.IsDirectShapeMode)
                        {
                            // DirectShapeタイプを作成する

                            if (strKindGusset.CompareTo(CCalStbConstCLI.STB_JOINT_KIND_CROSS_CLI) == 0)
                            {

                                SteelNaming.GetNamingBraceJointCrossSection(ref strCrossSecHagoitTypeName, ref strCrossSecSplTypeName, ref strCrossSecSplTypeName2, ref strCrossSecGusTypeName, strGIrdtype, nJntIdx);

                                // For the cross kind, the gusset DirectShape type is built from
                                // the end plate outline GussCoord and the two wing outlines, with
                                // dLength[0] passed as thickness.
                                dataGus.DsType = RvShapeLibrary.AddSteelCrossSectionGusset(dLength[0],
                                                                     GussCoord,
                                                                            dLength[0],
                                                                                   GsSpdPbAr,
                                                                                    GsWbnPbAr,
                                                                               strCrossSecGusTypeName,
                                                                                          Plmat,
                                                                                           null,
                                                                             BuiltInCategory.OST_StructConnections);
                                dataGus.FamilyType = strCrossSecGusTypeName;
                                dataGus.PlMaterial = Plmat;
                                // The cross branch never reads a thickness, so the gusset
                                // thickness is set here from dLength[0] of the plate data. It is
                                // then reused for the parameter values and for GussetRibInfo.
                                dataGus.Thick = dGusThickness = dLength[0];
                                // ------------------------------
                                // ハゴイタ
                                // ------------------------------
                                double xOriginHagoita = xyzOriginWrapping.X;
                                // Hagoita types are cached by type name, separately from the
                                // per-joint gusset cache, so joints with the same name share one
                                // type. A failed creation is not cached.
                                DirectShapeType DSTypeX = null;
                                if (!DicCrossSecHagoitaDsTypeFromListName.TryGetValue(strCrossSecHagoitTypeName, out DSTypeX) || DSTypeX == null)
                                {
                                    DSTypeX = RvShapeLibrary.AddSteelCrossSectionHagoita(xOriginHagoita,
                                                                                    dJointSize[0],
                                                                                    dJointSize[1],
                                                                                    dJointSize[2],
                                                                                               dHgSize[0],
                                                                                               StiPb,
                                                                                 dHgSize[0],
                                                                                             BslPbAr,
                                                                                              WbnPbAr,
                                                                                   strCrossSecHagoitTypeName,
                                                                                             matHagoPlt,
                                                                                                      null,
                                                                        BuiltInCategory.OST_StructConnections);
                                    if (DSTypeX != null)
                                        DicCrossSecHagoitaDsTypeFromListName[strCrossSecHagoitTypeName] = DSTypeX;
                                }
                                // A non-null DsType2 is what later routes this joint to the
                                // cross-section or CT creator instead of the plain gusset
                                // creators.
                                dataGus.DsType2 = DSTypeX;
                                dataGus.DsTypeName2 = strCrossSecHagoitTypeName;                                        // タイプ名
                                dataGus.DsParam = RvDirectShape.GetSharedParamValueBraceCrossSecGusset(
                                                                               strStrengthGPL,
                                                                               dataGus.PlMaterial,
                                                                                dGusThickness,
                                                                                dGusThickness);
                                // The hagoita parameter values take the cover thickness, height
                                // and width, plus the first splice plate thickness.
                                dataGus.DsParam2 = RvDirectShape.GetSharedParamValueBraceCrossSecHagoita(
                                                                           strHgStrength,
                                                                             matHagoPlt,
                                                                             dJointSize[0],
                                                                             dJointSize[1],
                                                                             dJointSize[2],
                                                                                arrSpl[0],
                                                                                arrSpl[0]);
                            }
                            else
                            {
                                RvPolygon rPlatePolygon;     // ガセット形状データ
                                // A missing outline or a failed read skips this end before
                                // anything is cached, so the next end that uses the same joint
                                // tries again.
                                if (GetStbCoord(out rPlatePolygon, nCoord, nCoordNum) != 0 || rPlatePolygon == null) continue;

                                dataGus.PlMaterial = Plmat;
                                dataGus.Thick = dGusThickness;
                                // The outline is extruded by the gusset thickness. A null type
                                // also skips the end without caching it.
                                dataGus.DsType = RvShapeLibrary.AddPlatePolygonType(rPlatePolygon, dGusThickness, 0, strFmlNameGus, Plmat, null, BuiltInCategory.OST_StructConnections);   //< タイプ作成
                                if (dataGus.DsType == null) continue;

                                // Parameter values carry the thickness, the material looked up
                                // from the document and the material object.
                                dataGus.DsParam = RvDirectShape.GetSharedParamValuePlatePoly(dGusThickness, SteelCommonFuncs.GetSteelMaterial(DbDoc, dataGus.PlMaterial), dataGus.PlMaterial);
                                dataGus.FamilyType = strFmlNameGus; // タイプ名

                                // The outline is kept in the cached entry along with the type.
                                dataGus.PlatePolygon = rPlatePolygon;
                                string strMark = string.Empty;

                                if (strKindGusset.CompareTo(CCalStbConstCLI.STB_JOINT_KIND_BAR_CLI) == 0)
                                {
                                    // ------------------------------
                                    // ステクニカルブレースハゴイタ
                                    // ------------------------------
                                    string strFmlName4 = string.Empty;
                                    // Hagoita type names encode the thickness, length, width and
                                    // strength, so an existing DirectShape type with the same name
                                    // is reused rather than built again.
                                    this.SteelNaming.GetNamingDirectShapeTypeHagoita(ref strFmlName4, dHgSize[0], dHgSize[1], dHgSize[2], strHgStrength);
                                    dataGus.DsType2 = RvShapeLibrary.GetDirectShapeType(strFmlName4);
                                    if (dataGus.DsType2 == null)
                                    {
                                        dataGus.DsType2 = RvShapeLibrary.AddPlateRectangleType(dHgSize[0],    // タイプ作成
                                                                                                dHgSize[1],
                                                                                                dHgSize[2],
                                                                                                1, strFmlName4, matHagoPlt, RvPolygon.VertexType.POINT, 0, null, BuiltInCategory.OST_StructConnections);
                                    }
                                    this.SteelNaming.GetNaming(SteelSystemCommon.ParamKey.NAMING_HAGOITA, ref strMark);
                                    dataGus.DsParam2 = RvDirectShape.GetSharedParamValuePlateRect(dHgSize[0], dHgSize[1], dHgSize[2],
                                                                                            strHgStrength, matHagoPlt, strMark);// データ設定
                                    dataGus.DsTypeName2 = strFmlName4;                                                   // タイプ名
                                    // The offset derived from the bar joint sizes positions the
                                    // hagoita relative to the gusset.
                                    dataGus.PosInfo = xyzOffsetHG;                                                      // 配置情報を設定する
                                }
                                else if (strKindGusset.CompareTo(CCalStbConstCLI.STB_JOINT_KIND_CT_CLI) == 0)
                                {
                                    // ------------------------------
                                    // 形鋼
                                    // ------------------------------
                                    string strFmlName3 = string.Empty;
                                    // The CT type name encodes all five section dimensions, the
                                    // cover length and the cover strength.
                                    this.SteelNaming.GetNamingDirectShapeTypeCT(ref strFmlName3,
                                                                                                dJointSize[0],
                                                                                                dJointSize[1],
                                                                                                dJointSize[2],
                                                                                                dJointSize[3],
                                                                                                dJointSize[4],
                                                                                                dCoverAtL,
                                                                                                strCoverStrength);

                                    // AddSteelCTType takes the six CT dimensions as a list, in the
                                    // same order as the name.
                                    List<double> arrT = new List<double>();
                                    arrT.Add(dJointSize[0]);
                                    arrT.Add(dJointSize[1]);
                                    arrT.Add(dJointSize[2]);
                                    arrT.Add(dJointSize[3]);
                                    arrT.Add(dJointSize[4]);
                                    arrT.Add(dCoverAtL);
                                    dataGus.DsType2 = RvShapeLibrary.AddSteelCTType(arrT, dCoverAtL, strFmlName3, matCoverPlt, null, BuiltInCategory.OST_StructConnections);
                                    this.SteelNaming.GetNaming(SteelSystemCommon.ParamKey.NAMING_CT, ref strMark);
                                    // The CT parameter values use the mark from the NAMING_CT key
                                    // and the first four section dimensions.
                                    dataGus.DsParam2 = RvDirectShape.GetSharedParamValueSteel(strMark, 
                                                                                        strCoverStrength,
                                                                                               matCoverPlt,
                                                                                             dJointSize[0],
                                                                                             dJointSize[1],
                                                                                             dJointSize[2],
                                                                                             dJointSize[3], 0, 0); // データ設定
                                    dataGus.DsTypeName2 = strFmlName3;                                                   // タイプ名
                                    dataGus.PosInfo = xyzOriginWrapping;                                                 // 配置情報を設定する
                                }
                                else if (strKindGusset.CompareTo(CCalStbConstCLI.STB_JOINT_KIND_PLT_CLI) == 0)
                                {
                                    // ------------------------------
                                    // PLT
                                    // ------------------------------
                                    int nPltType = 0;
                                    // A type of 2 gives variant 1; every other type value gives
                                    // variant 0.
                                    if (type == 2) nPltType = 1;

                                    string strFmlName4 = string.Empty;
                                    this.SteelNaming.GetNamingDirectShapeTypePLT(ref strFmlName4, nPltType, dJointSize[0], dJointSize[1], dJointSize[2], dHgSize[0], strCoverStrength);

                                    // The PLT shape is built at the wrapping origin from H1, H2,
                                    // T, the wrapping plate thickness and its outline.
                                    dataGus.DsType2 = RvShapeLibrary.AddSteelPLTType(nPltType, xyzOriginWrapping, dJointSize[1], dJointSize[2], dJointSize[0], dHgSize[0], PolyWrapping, strFmlName4, matCoverPlt, null, BuiltInCategory.OST_StructConnections); // タイプ作成
                                    this.SteelNaming.GetNaming(SteelSystemCommon.ParamKey.NAMING_PLT, ref strMark);
                                    dataGus.DsParam2 = RvDirectShape.GetSharedParamValuePLT(nPltType, strCoverStrength, matCoverPlt,
                                                                            dJointSize[0], dJointSize[1], dJointSize[2], dHgSize[0]);  // データ設定
                                    dataGus.DsTypeName2 = strFmlName4;  // タイプ名
                                    dataGus.PosInfo = xyzOriginWrapping;                                                 // 配置情報を設定する
                                }
                            }
                        }
                        else
                        {
                            // ファミリシンボルを作成する

                            string strFamilyNameGus;
                            // Family mode: the gusset family and its parameters come from the
                            // family kind, thickness, angles and lengths, and the family name is
                            // returned through the out argument.
                            Dictionary<string, RvCommonFuncs.ParamValue> prmGussetRibPL
                                                        = SteelGussetRibPL.GetFamilyParamValueBraceGusPLShape(out strFamilyNameGus,
                                                                                                    SJTypeGus,
                                                                                                           dGusThickness,
                                                                                                           dAngle,
                                                                                                           dLength);

                            // SymbolMgr finds or creates the symbol under the numbered type name.
                            // On failure, the end is logged and skipped without caching, so a
                            // later end retries.
                            FamilySymbol FamGus = SymbolMgr.GetFamilySymbol(strFamilyNameGus, strFmlNameGus, prmGussetRibPL);
                            if (FamGus == null)
                            {
                                LogTrace(true, SteelLogOut.HeaderGus,
                                         "ブレースガセットファミリのシンボル作成に失敗しました。要素ID[{0}], ファミリ名[{1}], タイプ名[{2}]",
                                         steelBrace.FamilyInstance.Id.ToString(), strFamilyNameGus, strFmlNameGus);
                                continue;
                            }
                            dataGus.FamilySymbol = FamGus;
                        }

                        // 採番
                        this.SteelNaming.CountUp(eGusType);

                        // リストへ保存
                        DicStbJointBraceGusFamilySymbol[nJntIdx] = dataGus;
                    }


                    if (dataGus == null) continue;

                    // ------------------------------
                    // スプライスプレート
                    // ------------------------------
                    SteelFamilySymbolInfo datagd = null;
                    // For the cross kind, splice types are cached by the hagoita type name taken
                    // from the gusset entry, so joints that share that name share both splice
                    // plate types.
                    if (strKindGusset.CompareTo(CCalStbConstCLI.STB_JOINT_KIND_CROSS_CLI) == 0)
                    {
                        strCrossSecHagoitTypeName = dataGus.DsTypeName2;

                        if (!DicCrossSecSplDsTypeFromListName.TryGetValue(strCrossSecHagoitTypeName, out datagd) || datagd == null)
                        {
                            if (!DicCrossSecSplDsTypeFromListName.TryGetValue(dataGus.DsTypeName2, out datagd) || datagd == null)
                            {
                                // Both splice types are built as rectangles from arrSpl and
                                // arrGus, with width, length and thickness in that order. The pair
                                // is cached only when both types were created.
                                datagd = new SteelFamilySymbolInfo(SJTypeGus);
                                // DirectShape情報
                                datagd.DsType = RvShapeLibrary                       // タイプ作成
                                                               .AddPlateRectangleType(arrSpl[2],   // 幅
                                                                                arrSpl[1],   // 長さ
                                                                                arrSpl[0],   // 板厚
                                                                                0, // 加工
                                                                                strCrossSecSplTypeName,  // タイプ名
                                                                                matWrapPlt,  // 材料コード
                                                                                RvPolygon.VertexType.POINT, // 角の加工（POINT）
                                                                                0, null, BuiltInCategory.OST_StructConnections);

                                // 他輪用のスプライスプレート
                                datagd.DsType2 = RvShapeLibrary                        // タイプ作成
                                                               .AddPlateRectangleType(arrGus[2],
                                                                                arrGus[1],
                                                                                arrGus[0],
                                                                                0, // 加工
                                                                                strCrossSecSplTypeName2,  // タイプ名
                                                                                matWrapPlt,  // 材料コード
                                                                                RvPolygon.VertexType.POINT, // 角の加工（POINT）
                                                                                0, null, BuiltInCategory.OST_StructConnections);
                                if (datagd.DsType != null && datagd.DsType2 != null)
                                {
                                    DicCrossSecSplDsTypeFromListName[strCrossSecHagoitTypeName] = datagd;
                                }
                            }

                            // Names and parameter values are set whenever the pair was not found
                            // in the cache, including when it was just built but could not be
                            // cached.
                            datagd.FamilyType = strCrossSecSplTypeName;

                            // 他輪用のスプライスプレート
                            datagd.DsTypeName2 = strCrossSecSplTypeName2;  // タイプ名

                            // DirectShape情報
                            datagd.DsParam = RvDirectShape.                                   // データ設定
                                                             GetSharedParamValuePlatePoly(arrSpl[0],
                                                                                   SteelCommonFuncs.GetSteelMaterial(DbDoc, matWrapPlt),
                                                                                              matWrapPlt);

                            datagd.DsParam2 = RvDirectShape.                                   // データ設定
                                                             GetSharedParamValuePlatePoly(arrGus[0],
                                                                                   SteelCommonFuncs.GetSteelMaterial(DbDoc, matWrapPlt),
                                                                                              matWrapPlt);
                        }

                    }
                    else if (nPlate != -1)
                    {

                        // Other kinds with a splice plate cache one splice type per joint ID. It
                        // is counted and cached only when both the type and its parameter values
                        // exist.
                        if (!DicStbGus2SplFamilySymbolInfo.TryGetValue(nJntIdx, out datagd) || datagd == null)
                        {
                            datagd = new SteelFamilySymbolInfo(SteelDefine.FamilyKind.SplicePlate2);
                            // タイプ名（スプライスプレート）
                            string strFmlNameDs1 = string.Empty;
                            // The splice type name comes from the NAMING_SPL key; that counter is
                            // advanced only when the type is cached.
                            this.SteelNaming.GetTypeName(SteelSystemCommon.ParamKey.NAMING_SPL, ref strFmlNameDs1);

                            // ポリゴン作成
                            datagd.DsType = RvShapeLibrary                           // タイプ作成
                                                               .AddPlateRectangleType(dPlConnect[1],   // 幅
                                                                                dPlConnect[2],   // 長さ
                                                                                dPlConnect[0],   // 板厚
                                                                                0, // 加工
                                                                                strFmlNameDs1,  // タイプ名
                                                                                matWrapPlt,  // 材料コード
                                                                                RvPolygon.VertexType.POINT, // 角の加工（POINT）
                                                                                0, null, BuiltInCategory.OST_StructConnections);

                            // DirectShapeタイプを作成する
                            string strMark = string.Empty;
                            this.SteelNaming.GetNaming(SteelSystemCommon.ParamKey.NAMING_SPL, ref strMark);
                            // The parameter values use the splice thickness, width and length, the
                            // strength code read with the plate, and the splice material.
                            datagd.DsParam = RvDirectShape.                                   // データ設定
                                                             GetSharedParamValuePlateRect(dPlConnect[0],
                                                                                    dPlConnect[1],
                                                                                    dPlConnect[2],
                                                                                       strSplStrength,
                                                                                       matWrapPlt, "");// データ設定
                            if (datagd.DsType != null && datagd.DsParam != null)
                            {
                                datagd.FamilyType = strFmlNameDs1;                                                   // タイプ名

                                // 採番
                                this.SteelNaming.CountUp(SteelSystemCommon.ParamKey.NAMING_SPL);

                                // リストへ保存
                                DicStbGus2SplFamilySymbolInfo[nJntIdx] = datagd;
                            }
                        }
                    }

                    // ------------------------------
                    // ボルト
                    // ------------------------------
                    int dIndex = 0, dBoltGrade = 0, nBolt = 0, nBoltMode = 0;
                    // These ref outputs of GetStbBolt describe the bolt size, grade, force and
                    // material shared by both bolt groups.
                    double dForce2 = 0, dForce3 = 0;
                    string strDsTypeHTB = "", strDsForce2 = "";
                    List<UV> BoltVxl = new List<UV>(), BoltVx2 = new List<UV>();
                    Material matBoltPlt = null;

                    FamilySymbol fs = null;
                    DirectShapeType dst = null;
                    Dictionary<string, string> prmHTB = null;

                    // With the bolt option off, no bolt data is read, BoltVxl stays empty,
                    // nBoltMode stays 0, and fs, dst and prmHTB stay null.
                    if (SteelDetailOption.Instance.JointBolt != SteelDetailOption.enJointBolt.BoltNone)
                    {
                        // 腹板側のボルトを取得する
                        if (strKindGusset.CompareTo(CCalStbConstCLI.STB_JOINT_KIND_CROSS_CLI) == 0
                            && nBolt2 >= 0
                            && nBolt2Num > 0)
                        {
                            // The web grip bolts are read first. The shared ref outputs are
                            // overwritten by the next call, so size, force and material end up as
                            // those of the brace-face bolts.
                            BoltVx2 = GetStbBolt(nBolt2, nBolt2Num, ref dIndex, ref dBoltGrade, ref nBolt, ref dForce2, ref matBoltPlt, ref strDsForce2, ref dForce3);
                        }

                        // ブレース接合面側のボルトを取得する
                        BoltVxl = GetStbBolt(nBolt1, nBolt1Num, ref dIndex, ref dBoltGrade, ref nBolt, ref dForce2, ref matBoltPlt, ref strDsForce2, ref dForce3);

                        // ボルトファミリの場合
                        if (SteelDetailOption.Instance.JointBolt == SteelDetailOption.enJointBolt.BoltFamily)
                        {
                            // Family bolts: the symbol is found or created from the bolt size, and
                            // mode 1 tells GussetRibInfo to use it.
                            fs = GetFamilySymbolBolt(nBolt, SteelDefine.FamilyKind.HTB, 0, null, null);    // FamilySymbol取得(新規も作成)
                            strDsTypeHTB = GetSymbolBoltName(nBolt, SteelDefine.FamilyKind.HTB);                      // FamilySymbol名
                            nBoltMode = 1;
                        }
                        else
                        {
                            // DirectShape
                            if (!this.SteelNaming.GetNamingDirectShapeTypeBOLT(ref strDsTypeHTB, dIndex, nBolt, dForce2, strDsForce2) || strDsTypeHTB.Length <= 0) continue;

                            // DirectShape bolts: an existing type with the same name is reused;
                            // otherwise it is built with the offset, which already includes any
                            // splice thickness.
                            dst = RvShapeLibrary.GetDirectShapeType(strDsTypeHTB);
                            if (dst == null)
                            {
                                dst = RvShapeLibrary.AddHTBType(nBolt, dForce2, dBoltOffset, strDsTypeHTB, matBoltPlt, null, BuiltInCategory.OST_StructConnections); // ボルトタイプ作成
                                // A failed bolt type, like a failed bolt name, skips the whole
                                // end, gusset included, although the gusset type is already
                                // cached.
                                if (dst == null) continue;
                            }

                            prmHTB = RvDirectShape.GetSharedParamValueHTB(nBolt, dForce2, SteelCommonFuncs.GetSteelMaterial(DbDoc, matBoltPlt), dForce3, matBoltPlt);
                            // Mode 2 tells GussetRibInfo to use the DirectShape bolt type and
                            // prmHTB.
                            nBoltMode = 2;
                        }
                    }

                    // ガセット情報
                    long lHost = -1;
                    double dRackPoint1 = 0, dRackPoint2 = 0;
                    XYZ p1 = XYZ.Zero;
                    XYZ[] p = new XYZ[3];
                    XYZ h1 = XYZ.Zero, h2 = XYZ.Zero;
                    // Reads the host element ID, the points p1, p[0..2], h1 and h2, and two rack
                    // points for end nIdx. The rack points are used only in family mode, and the
                    // returned value is replaced by the creation result.
                    int nEnd = GetJointInfoExtProperty(stbBrace, 0, nIdx, ref lHost, ref p1, ref p[0], ref p[1], ref p[2], ref h1, ref h2, ref dRackPoint1, ref dRackPoint2);

                    // The host ID is wrapped into an ElementId to look up the steel member that
                    // the gusset attaches to.
                    ElementId STBId = new ElementId(lHost);

                    // STB存在チェック
                    RvSteel.RvSteel StbSteel = SteelMgr.GetSteel(STBId);
                    // A missing host is tolerated only when the brace has a BPL position, in which
                    // case the brace itself acts as host. Otherwise the end is logged and skipped.
                    if (StbSteel == null || StbSteel.IsInstanceNull())
                    {
                        // BPLチェックのみの場合
                        if (nBPLExists == 1)
                        {
                            StbSteel = steelBrace;
                        }
                        else
                        {
                            // The resource message is filled with the member word, the side label
                            // and the brace element ID.
                            strError = CreateSteelDetail.Properties.Resources.INP_ASSEMBLY_ERR1;
                            // The start/end side label is chosen from idx, the loop position.
                            if (idx == 0)
                            {
                                str0 = "始端側";
                            }
                            else
                            {
                                str0 = "終端側";
                            }
                            // ブレース要素
                            LogTrace(true, SteelLogOut.HeaderGus, strError, "ブレース", str0, steelBrace.FamilyInstance.Id);

                            continue;
                        }
                    }

                    // GussetRibInfo gathers the geometry points, the gusset thickness and
                    // material, the type name, the bolt type name and positions, and the bolt
                    // size, force, offset and mode for the joint builder. The family kind comes
                    // from the cached entry.
                    SteelGussetRibPL.GussetRibInfo gsri = new SteelGussetRibPL.GussetRibInfo(dataGus.FamilyKind,
                                                                                    p1,
                                                                                p[0], p[1], p[2],
                                                                                    h1, h2,
                                                                                dGusThickness,
                                                                      dataGus.PlMaterial,
                                                                             matBoltPlt,
                                                                 dataGus.FamilyType,
                                                                               strDsTypeHTB,
                                                                                     BoltVxl,
                                                                   (double)nBolt, dForce2, dBoltOffset,
                                                                                           nBoltMode);
                    // ブレースのホスト要素IDを書き込む
                    gsri.HostElementId = steelBrace.FamilyInstance.Id;

                    // Each end is built in its own sub-transaction, so a failed end is rolled back
                    // without undoing the other end; in the Revit API this needs a transaction
                    // already open on DbDoc.
                    SteelGussetJoint gj = new SteelGussetJoint();
                    using (SubTransaction subTrans = new SubTransaction(DbDoc))
                    {
                        subTrans.Start();
                        try
                        {
                            if (IsDirectShapeMode)
                            {
                                // The gusset and bolt DirectShape data go in first; dst and prmHTB
                                // are null when bolts are off or in family mode.
                                gsri.SetDsInfoGussetBolt(dataGus.DsType, dst, dataGus.DsParam, prmHTB, 0);

                                // The single splice plate is attached only for non-cross kinds;
                                // the cross kind attaches its two splice plates further down.
                                if (datagd != null && strKindGusset.CompareTo(CCalStbConstCLI.STB_JOINT_KIND_CROSS_CLI) != 0)
                                {
                                    gsri.SetDsInfoSplice(datagd.DsType, datagd.DsParam, dPGB[0], dPGB[1], dPlConnect[0], matWrapPlt, datagd.FamilyType);
                                }

                                // A second type (bar hagoita, CT or PLT section, or cross hagoita)
                                // sends the joint to the cross or CT creator.
                                if (dataGus.DsType2 != null)
                                {
                                    gsri.SetDsInfoHagoita(dataGus.DsType2, dataGus.DsParam2, dataGus.PosInfo, dataGus.DsTypeName2);

                                    // ---------- スプライスジョイント対応 ----------
                                    if (strKindGusset.CompareTo(CCalStbConstCLI.STB_JOINT_KIND_CROSS_CLI) == 0)
                                    {
                                        // For the cross kind, datagd has been set by the splice
                                        // block above, so both splice plates are attached with
                                        // their offsets, thicknesses, the hagoita thickness, the
                                        // clearance and the web grip bolts.
                                        gsri.SetDsInfoSplice(datagd.DsType, datagd.DsParam, dPGB[0], dPGB[1], arrSpl[0], matWrapPlt, datagd.FamilyType);
                                        gsri.SetDsInfoSplice2(datagd.DsType2, datagd.DsParam2, dHgSize[0], dGusClearance, BoltVx2, matWrapPlt, datagd.DsTypeName2);

                                        nEnd = gj.CreateDirectShapeBraceJointCrossSection(DbDoc,
                                                                                                    StbSteel, steelBrace, nIdx, gsri, null);
                                    }
                                    else
                                    {
                                        // Every kind other than cross that carries a second type
                                        // goes through the CT creator with the argument 1.
                                        nEnd = gj.CreateDirectShapeGussetCT(DbDoc,
                                                                                     StbSteel, steelBrace, 1, nIdx, gsri, null);
                                    }
                                }
                                else if (datagd == null)
                                {
                                    // With no second type and no splice plate, the single-gusset
                                    // creator is used.
                                    nEnd = gj.CreateDirectShapeGusset1(DbDoc, StbSteel, steelBrace,
                                                                                                nIdx, gsri, null, null, false);
                                }
                                else
                                {
                                    // With a splice plate but no second type, the second gusset
                                    // creator is used.
                                    nEnd = gj.CreateDirectShapeGusset2(DbDoc,
                                                                                     StbSteel, steelBrace, nIdx, gsri, null, null);
                                }
                            }
                            else
                            {
                                // Family mode passes the gusset symbol, the bolt symbol, the rack
                                // points and the entry's flags, and it uses only the single-gusset
                                // creator.
                                gsri.SetFamilyInfoGussetBolt(dataGus.FamilySymbol, fs, dRackPoint1, dRackPoint2,
                                                             dataGus.KatabaFlg, dataGus.ReversFlg);

                                nEnd = gj.CreateInstanceGusset1(DbDoc, StbSteel, steelBrace, nIdx, gsri, null, false);
                            }

                            // ------------------------------
                            // アセンブリ
                            // ------------------------------
                            if (nEnd == 0)
                            {
                                // The host's model type picks the member code under which the
                                // joint is registered; any model type not listed registers as
                                // NONE.
                                SteelDefine.ModelType model = SteelDefine.Instance.GetModelType(StbSteel.FamilyInstance);
                                SteelAssemblyManager.BUZAI emBuzai = SteelAssemblyManager.BUZAI.NONE;

                                // モデルタイプから部材記号を変換
                                if (model == SteelDefine.ModelType.Column)
                                    emBuzai = SteelAssemblyManager.BUZAI.COLUMN;
                                else if (model == SteelDefine.ModelType.Post)
                                    emBuzai = SteelAssemblyManager.BUZAI.POST;
                                else if (model == SteelDefine.ModelType.Girder)
                                    emBuzai = SteelAssemblyManager.BUZAI.GIRDER;
                                else if (model == SteelDefine.ModelType.Beam)
                                    emBuzai = SteelAssemblyManager.BUZAI.BEAM;
                                else if (model == SteelDefine.ModelType.Brace)
                                    emBuzai = SteelAssemblyManager.BUZAI.BRACE;

                                // Registration and commit happen only when creation returned 0.
                                // Any other result rolls this end back and leaves nothing
                                // registered.
                                AssemblyMgr.AddGusJoint(emBuzai, gj);

                                subTrans.Commit();
                            }
                            else
                            {
                                subTrans.RollBack();
                            }

                        }
                        catch (Exception ex)
                        {
                            // An exception is logged at debug level and rolls back only this end;
                            // the loop continues with the other end.
                            LogTraceDebug(SteelLogOut.HeaderGus, ex.Message);
                            subTrans.RollBack();
                        }
                    }
                }
            }

            // Always returns 0; failed ends show only in the log and as missing geometry.
            return 0;
        }
    }
}
