/*
 * Turns structural-model (stb) brace records into Revit brace family instances and drives the
 * later stages: main-member editing, assembly of joints, and per-member detail creation.
 * CreateBrace checks the section and node ids and gets a family symbol from GetBraceFamilySymbol.
 * That method caches one symbol per section id in DicBraceSymbolFromSecId and builds new ones from
 * the parameter sets made by GetFamilyParamValueFromStbBrace and GetFamilyParamValueBraceSize.
 * Each brace is placed inside a SubTransaction, so a transaction must already be open on DbDoc,
 * and its element id is recorded in DicBraceElemFromStb. EditMain, CreateDetailAssembly and
 * CreateDetailElement each walk the member kinds in a fixed order, split a progress-bar range
 * across them, and stop early on cancel or when LogTraceDateAndMemory returns false.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Eventing.Reader;
using System.Linq;
using System.Windows.Documents;

using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;


using RvCommon;
using RvGeom;

using System.Reflection;

using System.Windows.Markup;
using System.Security.AccessControl;

namespace CreateSteelDetail
{
    /// <summary>
    /// 取込の本体的な処理
    /// </summary>
    internal partial class SteelImport : SteelCommandBase, IDisposable
    {
        /// <summary>
        /// CST（stb）からブレースを作成してInstanceを返す
        /// </summary>
        /// <param name="prgBar">プログレスバー</param>
        /// <param name="stbBrace"></param>
        /// <param name="tran"></param>
        /// <remarks></remarks>
        /// <returns>
        /// 0 成功
        /// 1 断面IDが1未満
        /// 2 節点IDが1未満
        /// 3 ファミリシンボル「nullまたは無効
        /// -1 例外
        /// </returns>
        public int CreateBrace(RvTreadProgressBar prgBar, CCalStbBraceCLI stbBrace, Transaction tran = null)
        {
            int ii;
            // The bar message is saved so the per-element suffix added below can be removed again.
            // Only the success path at the end puts it back; each early return (codes 1, 2, 3, 7
            // and -1) leaves the suffix on the bar.
            String sStepMessageSave = prgBar.Message;

            prgBar.Message = sStepMessageSave +
                                String.Format(Properties.Resources.ELEMENT_INFO, stbBrace.GetId());

            // The section id is checked first, before any node or family lookup. Any id below
            // Define.MIN_SECTION_ID ends the call with code 1, and nothing is created or cached.
            int nIdSec = stbBrace.GetIdSection();
            if (nIdSec < Define.MIN_SECTION_ID)
            {
                return 1;
            }
            // The start and end node ids are stored at INDEX_NODE_1ST and INDEX_NODE_2ND, and that
            // order is kept through the offsets and the placement below. If either id is below
            // Define.MIN_NODE_ID the call returns 2.
            int[] nIdNode = new int[Define.NUM_BRACE_NODE]
            {
                stbBrace.GetIdNodeStart(),
                stbBrace.GetIdNodeEnd ()
            };
            if( nIdNode[Define.INDEX_NODE_1ST] < Define.MIN_NODE_ID ||
                nIdNode[Define.INDEX_NODE_2ND] < Define.MIN_NODE_ID)
            {
                return 2;
            }
            // dInterval stays 0.0 on this path, so the double-member kinds (2L, 2[, double lip
            // channel) get zero spacing when their symbol is first built from CreateBrace. The
            // family and type names come back as out values but are not used here.
            double dInterval = 0.0;
            String sFamName;
            String sTypeName;
            // A null symbol means the section is not a steel brace section, no position entry or
            // steel shape matched, or no family definition fits the steel kind. All of these are
            // reported as code 3.
            FamilySymbol fsBrace = GetBraceFamilySymbol ( out sFamName, out sTypeName,
                                                    nIdSec, dInterval, tran);
            if( fsBrace == null)
            {
                return 3;
            }
            // Each end has its own offset from the stb record. Each offset is added to its node's
            // point component by component in the loop below.
            XYZ[] xyzNodeOffset = new XYZ[Define.NUM_BRACE_NODE]
            {
                RvGeomFuncs.GetXYZ( stbBrace.GetOffsetStartX(),
                                    stbBrace.GetOffsetStartY(),
                                    stbBrace.GetOffsetStartZ()),
                RvGeomFuncs.GetXYZ( stbBrace.GetOffsetEndX  (),
                                    stbBrace.GetOffsetEndY  (),
                                    stbBrace.GetOffsetEndZ  ())
            };

            XYZ[] xyzNode = new XYZ[Define.NUM_BRACE_NODE];
            CCalStbStoryCLI stbStory = null;
            double dZ = 0.0;

            // Each end is the node point plus its offset. For example, a node at (10, 0, 3) with
            // an offset of (0, 0.5, -0.1) gives an end at (10, 0.5, 2.9), in whatever units
            // GetStbNodePoint and RvGeomFuncs.GetXYZ return.
            for ( ii = Define.INDEX_NODE_1ST; ii < Define.NUM_BRACE_NODE; ii ++ )
            {
                XYZ xyzTmp = GetStbNodePoint(nIdNode[ii]);
                xyzNode[ii]
                    = RvGeomFuncs.GetXYZ  ( xyzTmp.X + xyzNodeOffset[ii].X,
                                            xyzTmp.Y + xyzNodeOffset[ii].Y,
                                            xyzTmp.Z + xyzNodeOffset[ii].Z);
            }

            // 回転は、stbの階情報を入力する必要があるため
            dZ = GetStbNodeStory(stbStory, nIdNode[Define.INDEX_NODE_1ST]);
            // The reference level is the one nearest to the story height of the start node only.
            // The end node's story is not looked at, so a brace that spans floors is hosted by the
            // level of its start.
            Level level = LevelMgr.GetNearLevel(dZ);

            // The wrapper holds the created instance. Its FamilyInstance id is read after the
            // commit to fill DicBraceElemFromStb.
            SteelBrace sbTmp = new SteelBrace();

            // A SubTransaction lets one failed brace be rolled back on its own. The outer
            // transaction, and every brace already placed in it, is kept.
            using (SubTransaction tranSub = new SubTransaction ( DbDoc))
            {
                tranSub.Start();
                try
                {
                    // The instance is placed along the straight line between the two offset node
                    // points, on the level chosen above.
                    sbTmp.CreateInstance(DbDoc, fsBrace, level,
                                    xyzNode[Define.INDEX_NODE_1ST], xyzNode[Define.INDEX_NODE_2ND]);

                    //作成不正時
                    if (sbTmp.IsInstanceNull() == true)
                    {
                        // A null instance after creation rolls back the sub-transaction and
                        // returns 7. Nothing is added to DicBraceElemFromStb and the bar is not
                        // stepped.
                        tranSub.RollBack();
                        return 7;
                    }

                    //ブレースのための設定を追加
                    sbTmp.SetParamYJustification(YJustification.Origin);
                    // Both justifications are set to Origin, so the section's family origin, not
                    // one of its faces, sits on the node-to-node line. The rotation below then
                    // turns the section about that line.
                    sbTmp.SetParamZJustification(ZJustification.Origin);

                    // The stb rotation is given in degrees and converted to radians before it is
                    // used.
                    double dRadian = RvGeomFuncs.DegreeToRadian(stbBrace.GetRotate());

                    // The angle is reversed in direction and wrapped into the range 0 to less than
                    // 2π. For example, 30° gives 0.5236 and then (6.2832 − 0.5236) % 6.2832 =
                    // 5.7596 (330°). 0° gives 6.2832 % 6.2832 = 0, so there is no turn rather than
                    // a full turn. −30° gives 6.8068 % 6.2832 = 0.5236.
                    var dR = (Math .PI * 2 -dRadian) % (Math.PI * 2);
                    // A failed rotation rolls back the whole brace, including the instance just
                    // created. It returns 3, the same code as a missing family symbol, so callers
                    // cannot tell the two apart from the result.
                    if (!sbTmp.SetRotate(dR))
                    {
                        tranSub.RollBack();
                        return 3;
                    }

                    // The brace is committed into the enclosing transaction only after creation
                    // and rotation have both succeeded.
                    tranSub.Commit();
                }
                catch (Exception ex)
                {
                    // Any exception from creation or parameter setting is logged under
                    // HeaderCreateBrace. The brace is then rolled back, and -1 is returned without
                    // touching the element map.
                    LogTraceDebug(SteelLogOut.HeaderCreateBrace, ex.Message);
                    tranSub.RollBack();
                    return -1 ;
                }
            }
            // The bar advances one sub-step only for a brace that was committed.
            prgBar.SubStep();
            prgBar.Message = sStepMessageSave;

            // The map links each stb brace id to its new element id for the later editing and
            // detailing steps. Dictionary.Add throws on a key that is already present, and this
            // call is outside the try block. Importing the same stb id twice therefore throws to
            // the caller after the second brace has already been committed.
            DicBraceElemFromStb.Add(
                key: stbBrace.GetId(),
                value: sbTmp.FamilyInstance.Id);
            return 0;
        }
        /// <summary>
        /// CST（stb）からブレース断面のfamilySymbolを返す
        /// </summary>
        /// <param name="sFamName">ファミリ名</param>
        /// <param name="sTypeName">ファミリタイプ名</param>
        /// <param name="nIdSec">CST（stb）部材断面リストのId</param>
        /// <param name="dInterval">ダブル部材の間隔</param>
        /// <param name="tran"></param>
        /// <remarks></remarks>
        /// <returns>
        /// FamilySymbol ファミリシンボル
        /// </returns>
        public Autodesk.Revit.DB.FamilySymbol GetBraceFamilySymbol(out String sFamName,
            out String sTypeName, int nIdSec, double dInterval = 0.0, Transaction tran = null)
        {
            // Both names start empty so they are assigned on every return path. On a cache hit
            // they stay empty even though a symbol is returned.
            sFamName = string.Empty;
            sTypeName = string.Empty;

            //管理クラスにあれば、そちらを返す
            // stb から　断面情報をもらう
            CCalStbSecBraceSCLI secBraceS = m_stbModel.GetSections().GetSecBraceS(nIdSec);
            if( secBraceS == null)
            {
                return null;
            }
            FamilySymbol fSymbol = null;
            // The cache is keyed by section id alone. The dInterval of the first call that builds
            // a symbol for a section decides that symbol, and later calls with another interval
            // get the cached one.
            if (DicBraceSymbolFromSecId.TryGetValue(nIdSec, out fSymbol))
            {
                return fSymbol;
            }

            //ファミリパラメータを作ってくれる
            Dictionary<String, RvCommonFuncs.ParamValue> fDic = GetFamilyParamValueFromStbBrace(
                                        out sFamName, out sTypeName, secBraceS, dInterval);

            // A null parameter set means the section could not be mapped to a brace family kind.
            // Nothing is cached, so the same section is tried again on its next call.
            if (fDic == null)
            {
                return null;
            }
            // SymbolMgr finds or makes the type for these names and values. It is given the
            // caller's transaction.
            fSymbol = SymbolMgr.GetFamilySymbol(sFamName, sTypeName, fDic, tran);

            // Whatever SymbolMgr returns is cached under the section id, so later braces with this
            // section skip both the parameter building and SymbolMgr. Add cannot meet a duplicate
            // here because TryGetValue has just missed.
            DicBraceSymbolFromSecId.Add (nIdSec, fSymbol);

            return fSymbol;
        }
        /// <summary>
        ///  CST（stb）部材断面情報（Id指定）から
        ///  鉄骨ファミリ作成用パラメータセットを返す
        /// </summary>
        /// <param name="famName">取込鉄骨ファミリ名</param>
        /// <param name="typeName">取込鉄骨ファミリタイプ名</param>
        /// <param name="stbSecBraceS">CST（stb）部材断面リストオブジェクト</param>
        /// <param name="dInterval">ダブル部材の間隔</param>
        /// <remarks></remarks>
        /// <returns>
        /// Dictionary(String, ParamValue)は
        /// Dictionary所属の指定の引数名, 引数値
        /// 本関数終了した段階では、ファミリ名
        /// </returns>
        public Dictionary<string, RvCommonFuncs.ParamValue> GetFamilyParamValueFromStbBrace(
                            out String famName, out String typeName,
                            CCalStbSecBraceSCLI stbSecBraceS, double dInterval = 0.0)
        {
            // stbの鋼材断面を、
            // 指定のファミリ定義ファイル（SteelDefine.csに登録）の
            // ファミリタイプ規格の各プロパティ値として取得する
            int ii = 0;
            // sPos holds the stb position key (bottom, center or top) for the slot being filled in
            // the loop below.
            String sPos = "";

            // Both names start empty. typeName is set from the section next; famName is set from
            // the family definition and then replaced by each kind's helper.
            famName = "";
            typeName = "";

            //ファミリタイプ名
            var sStbSecBraceName = stbSecBraceS.GetName();
            // The type name is the stb section name unchanged, so every section gets its own type
            // name.
            typeName = sStbSecBraceName;

            // Slots are indexed by Define.INDEX_BRACE_BOTTOM, INDEX_BRACE_CENTER and
            // INDEX_BRACE_TOP. A slot stays null when the section has no entry for that position.
            var stbSecList = new CCalStbSecSteelBraceCLI[Define.STB_SEC_BRACE_S_COUNT];

            // stbSecMain is the entry whose steel shape decides the family kind and the main
            // dimensions. It is either the ALL entry or the first position entry found.
            CCalStbSecSteelBraceCLI stbSecMain = null;
            // ブレース部材断面リスト（STB_SEC_BRACE_S）を取得
            // STB_SEC_BRACE_Sの鋼材断面をSTB_SEC_STEEL_BRACEの
            // 規格を取得し、rc断面情報で「STB_POS_ALL」が
            // 設定されているか、確認する
            CCalStbSecSteelBraceCLI stbSecSteelBraceAll
                = stbSecBraceS.FindSecSteelBrace(CCalStbConstCLI.STB_POS_ALL_CLI);
            // 設定されて「いない」場合は、呼び出しブレース断面情報の
            // 上、中、下段のうち設定がある場所のデータを使用
            if( stbSecSteelBraceAll == null)
            {
                // Without an ALL entry, each position is looked up in index order starting at the
                // bottom, and the first one found becomes main. For example, a section with only
                // center and top entries has center as main, and its bottom slot stays null.
                for (ii = Define.INDEX_BRACE_BOTTOM;
                    ii < Define.STB_SEC_BRACE_S_COUNT;  ii ++)
                {
                    // The switch turns the slot index into the stb position key for that slot.
                    switch( ii)
                    {
                        case Define.INDEX_BRACE_BOTTOM:
                            sPos = CCalStbConstCLI.STB_POS_BOTTOM_CLI;
                            break;
                        case Define.INDEX_BRACE_CENTER:
                            sPos = CCalStbConstCLI.STB_POS_CENTER_CLI;
                            break;
                        case Define.INDEX_BRACE_TOP:
                            sPos = CCalStbConstCLI.STB_POS_TOP_CLI;
                            break;
                    }
                    // The lookup result goes into its slot even when null. Null slots are later
                    // filled from the main shape by GetFamilyParamValueBraceSize.
                    var tmp =stbSecBraceS.FindSecSteelBrace(sPos);
                    stbSecList[ii] = tmp; // bot,cen,top
                    // Only the first non-null entry is kept as main. Later positions fill their
                    // slots but never replace it.
                    if( stbSecMain == null)
                    {
                        stbSecMain = tmp; // bot,cen,top のうち、セットがあるものを
                    }
                }
            }
            else
            {
                // 取得済みの「all設定」を使用
                stbSecMain = stbSecSteelBraceAll;
                // With an ALL entry, every slot points at that same entry, so the bottom, center
                // and top sizes come out identical.
                for ( ii = Define.INDEX_BRACE_BOTTOM;
                      ii< Define.STB_SEC_BRACE_S_COUNT; ii ++)
                {
                    stbSecList[ii] = stbSecSteelBraceAll; // bot,cen,top
                }
            }

            // No ALL entry and no position entry means there is nothing to build from. The null
            // result makes GetBraceFamilySymbol return null and CreateBrace return 3.
            if (stbSecMain is null)
            {
                return null;
            }

            // 種別は main から取りだす
            String sSteelShape = stbSecMain.GetShape();
            // The main shape name is resolved against the model's steel definitions. If the name
            // is not listed, the method returns null.
            CCalStbSecAbstractCLI stbSteel =
                m_stbModel.GetSections().GetSecSteel().FindSecSteel(sSteelShape);
            if (stbSteel == null)
            {
                return null;
            }
            // The stb steel kind is used twice: to choose the family kind, and again in the box
            // branch to decide whether C and D are compared.
            var sec_steel_stb = stbSteel.GetKind();
            // The box mode is changed only in the SEC_STEEL_BOX path of the BraceBox branch, where
            // it becomes 1 when C and D differ. Every other path leaves it at 0.
            int nStbBoxMode = 0; // 正方形:0
            //                      矩形    :1
            double[] aryMetaSize = new double[Define.MAX_STEEL_SIZE];
            double[] aryMetaSizeS = new double[Define.MAX_STEEL_SIZE];
            double[] aryMetaSizeE = new double[Define.MAX_STEEL_SIZE];
            string sMemo = "";
            int nSize;
            // This fills aryMetaSize with the main shape's dimensions and nSize with a count. That
            // count is used both to pick the family kind and by the double-member helpers.
            stbSteel.Get(sMemo, aryMetaSize, out nSize);

            // STB断面定義からファミリ用の定義を取得
            var familyKind = SteelDefine.Instance.GetFamilyKindFromSTB(
                SteelDefine.ModelType.Brace, sec_steel_stb, sMemo, nSize, 0);
            // The family kind maps to a registered family definition. A kind with no definition
            // returns null, so no symbol is made.
            var def = SteelDefine.Instance.GetFamilyDefine(familyKind);
            if (def == null)
            {
                return null;
            }
            // ファミリ名は定義から取得
            famName = def.Name;

            // 引数とセットするデータは、＜＞もほかと同じ形式
            // で目指すと決めたので、以降、小さめの関数に分けて
            // はない
            double[] aryPipeDiaWall = new double[2];
            // パラメータ値を算出する
            GetFamilyParamValueBraceSize(
                ref aryMetaSizeS, ref aryMetaSize, ref aryMetaSizeE, stbSecList, stbSecMain);

            // By this point GetFamilyParamValueBraceSize has overwritten aryMetaSize with the
            // center slot's dimensions (the main shape's when center is empty) and filled S and E
            // from the bottom and top slots. The empty dictionary is replaced by whichever branch
            // matches the family kind.
            Dictionary<String, RvCommonFuncs.ParamValue> dicResult
                        = new Dictionary<String, RvCommonFuncs.ParamValue>();
            // 種別が丸太・単管パイプ・杭・鉄筋丸棒の場合
            if (familyKind == SteelDefine.FamilyKind.BraceReBar)
            {
                // Each branch hands famName to its SteelBrace helper as an out value, so the
                // helper's name replaces the definition name set above. The rebar kind uses only
                // dimension A.
                dicResult = SteelBrace.GetFamilyTypeValueBraceReBar(
                                        out famName,
                                        aryMetaSize[Define.STEEL_INDEX_A],
                                        SteelDefine.FamilyKind.BraceReBar);
            }
            // 種別がＬ型鋼の場合
            else if ( familyKind == SteelDefine.FamilyKind.BraceAngle)
            {
                // The single angle uses A, B, C, E and F. D is not passed to this helper.
                dicResult = SteelBrace.GetFamilyTypeValueBraceAngle(
                            out famName,
                            aryMetaSize[Define.STEEL_INDEX_A],
                            aryMetaSize[Define.STEEL_INDEX_B],
                            aryMetaSize[Define.STEEL_INDEX_C],
                            aryMetaSize[Define.STEEL_INDEX_E],
                            aryMetaSize[Define.STEEL_INDEX_F],
                            SteelDefine.FamilyKind.BraceAngle);
            }

            // 種別が２Ｌ型鋼の場合
            else if (familyKind == SteelDefine.FamilyKind.BraceAngleDbl)
            {
                // The double angle adds the member interval and nSize to the single-angle
                // dimensions. The spacing is therefore whatever the first caller for this section
                // passed.
                dicResult = SteelBrace.GetFamilyTypeValueBraceAngleDbl(
                            out famName,
                            aryMetaSize[Define.STEEL_INDEX_A],
                            aryMetaSize[Define.STEEL_INDEX_B],
                            aryMetaSize[Define.STEEL_INDEX_C],
                            aryMetaSize[Define.STEEL_INDEX_E],
                            aryMetaSize[Define.STEEL_INDEX_F],
                            dInterval, nSize,
                            SteelDefine.FamilyKind.BraceAngleDbl);
            }
            // 種別が [型鋼の場合
            else if (familyKind == SteelDefine.FamilyKind.BraceChannel)
            {
                // The channel is the only single-member kind that passes all six dimensions, A to
                // F.
                dicResult = SteelBrace.GetFamilyTypeValueBraceChannel(
                            out famName,
                            aryMetaSize[Define.STEEL_INDEX_A],
                            aryMetaSize[Define.STEEL_INDEX_B],
                            aryMetaSize[Define.STEEL_INDEX_C],
                            aryMetaSize[Define.STEEL_INDEX_D],
                            aryMetaSize[Define.STEEL_INDEX_E],
                            aryMetaSize[Define.STEEL_INDEX_F],
                            SteelDefine.FamilyKind.BraceChannel);
            }
            // 種別が2[型鋼の場合
            else if (familyKind == SteelDefine.FamilyKind.BraceChannelDbl)
            {
                // The double channel passes all six dimensions plus the interval and nSize, the
                // same as the double angle.
                dicResult = SteelBrace.GetFamilyTypeValueBraceChannelDbl(
                            out famName,
                            aryMetaSize[Define.STEEL_INDEX_A],
                            aryMetaSize[Define.STEEL_INDEX_B],
                            aryMetaSize[Define.STEEL_INDEX_C],
                            aryMetaSize[Define.STEEL_INDEX_D],
                            aryMetaSize[Define.STEEL_INDEX_E],
                            aryMetaSize[Define.STEEL_INDEX_F],
                            dInterval, nSize,
                            SteelDefine.FamilyKind.BraceChannelDbl);
            }
            // 種別がリップミゾ形鋼の場合
            else if (familyKind == SteelDefine.FamilyKind.BraceLipChannel)
            {
                // The lip channel uses A to D only.
                dicResult = SteelBrace.GetFamilyTypeValueBraceLipChannel(
                            out famName,
                            aryMetaSize[Define.STEEL_INDEX_A],
                            aryMetaSize[Define.STEEL_INDEX_B],
                            aryMetaSize[Define.STEEL_INDEX_C],
                            aryMetaSize[Define.STEEL_INDEX_D],
                            SteelDefine.FamilyKind.BraceLipChannel);
            }
            // 種別が2リップミゾ形鋼の場合
            else if (familyKind == SteelDefine.FamilyKind.BraceLipChannelDbl)
            {
                // The double lip channel adds the interval and nSize to its four dimensions.
                dicResult = SteelBrace.GetFamilyTypeValueBraceLipChannelDbl(
                            out famName,
                            aryMetaSize[Define.STEEL_INDEX_A],
                            aryMetaSize[Define.STEEL_INDEX_B],
                            aryMetaSize[Define.STEEL_INDEX_C],
                            aryMetaSize[Define.STEEL_INDEX_D],
                            dInterval, nSize,
                            SteelDefine.FamilyKind.BraceLipChannelDbl);
            }
            // 種別がフラットバーの場合
            else if (familyKind == SteelDefine.FamilyKind.BraceFB)
            {
                // The flat bar uses A and B only.
                dicResult = SteelBrace.GetFamilyTypeValueBraceFB(
                            out famName,
                            aryMetaSize[Define.STEEL_INDEX_A],
                            aryMetaSize[Define.STEEL_INDEX_B],
                            SteelDefine.FamilyKind.BraceFB);
            }
            // 種別が角型鋼管の場合
            else if (familyKind == SteelDefine.FamilyKind.BraceBox)
            {

                // For an stb box steel, C and D are compared. For example, C = 6 and D = 6 compare
                // as 0 and keep mode 0, while C = 6 and D = 9 set mode 1. The fourth size argument
                // is fixed at 0.0.
                if (sec_steel_stb == SEC_STEEL_ENUM_CLI.SEC_STEEL_BOX)
                {
                    if(RvGeomFuncs.CompareDouble(aryMetaSize[Define.STEEL_INDEX_C],
                                                 aryMetaSize[Define.STEEL_INDEX_D]) != 0)
                    {
                        nStbBoxMode = 1;
                    }
                    dicResult = SteelBrace.GetFamilyTypeValueBraceBox(
                        out famName,
                        aryMetaSize[Define.STEEL_INDEX_A],
                        aryMetaSize[Define.STEEL_INDEX_B],
                        aryMetaSize[Define.STEEL_INDEX_C],
                        0.0, nStbBoxMode,
                        aryMetaSize[Define.STEEL_INDEX_C],
                        aryMetaSize[Define.STEEL_INDEX_D],
                        SteelDefine.FamilyKind.BraceBox);
                }
                else
                {
                    // For other stb kinds mapped to a box family, D is passed as the fourth size
                    // and the mode stays 0. C and D are still passed again as the last two sizes.
                    dicResult = SteelBrace.GetFamilyTypeValueBraceBox(
                        out famName,
                        aryMetaSize[Define.STEEL_INDEX_A],
                        aryMetaSize[Define.STEEL_INDEX_B],
                        aryMetaSize[Define.STEEL_INDEX_C],
                        aryMetaSize[Define.STEEL_INDEX_D],
                        nStbBoxMode,
                        aryMetaSize[Define.STEEL_INDEX_C],
                        aryMetaSize[Define.STEEL_INDEX_D],
                        SteelDefine.FamilyKind.BraceBox);
                }
            }
            // 種別がパイプの場合
            else if (familyKind == SteelDefine.FamilyKind.BracePipe)
            {
                // The pipe uses A and B only.
                dicResult = SteelBrace.GetFamilyTypeValueBracePipe(
                    out famName,
                    aryMetaSize[Define.STEEL_INDEX_A],
                    aryMetaSize[Define.STEEL_INDEX_B],
                    SteelDefine.FamilyKind.BracePipe);
            }
            // 種別がＨ形鋼の場合
            else if ( familyKind == SteelDefine.FamilyKind.BraceH)
            {
                // The H section is the only kind that gets the full arrays, including the separate
                // bottom and top sizes. aryPipeDiaWall is passed as a two-element array of zeros.
                dicResult = SteelBrace.GetFamilyTypeValueBraceH(
                            out famName, aryMetaSize, aryMetaSizeS, aryMetaSizeE,
                            aryPipeDiaWall,
                            SteelDefine.FamilyKind.BraceH);
            }
            else
            {
                // 処理対象外
                dicResult = null;
            }

            // A family kind not covered above returns null, which CreateBrace reports as code 3.
            return dicResult;
        }
        /// <summary>
        ///  CST（stb）部材断面情報（Id指定）から
        ///  取得し、鉄骨ファミリ作成用寸法（ブレース）を返す。
        /// </summary>
        /// <param name="dSizeS"></param>
        /// <param name="dSizeC"></param>
        /// <param name="dSizeE"></param>
        /// <param name="stbSecList"></param>
        /// <param name="stbSecMain"></param>
        /// <remarks></remarks>
        /// <returns>
        /// 常に0
        /// </returns>
        public int GetFamilyParamValueBraceSize(
            ref double[] dSizeS, ref double[] dSizeC, ref double[] dSizeE,
            CCalStbSecSteelBraceCLI[] stbSecList, CCalStbSecSteelBraceCLI stbSecMain)
        {
            int ii, nSize;
            // One scratch buffer is reused for every slot and copied out each time. The caller's
            // arrays therefore never share storage with it or with each other.
            double[] dSize = new double[Define.MAX_STEEL_SIZE];
            String sShape;
            String sMemo = "";
            // Each slot uses its own shape when it has an entry and the main entry's shape
            // otherwise. For example, a section with only a center entry gives the same size to
            // all three arrays.
            for (ii = Define.INDEX_BRACE_BOTTOM; ii < Define.STB_SEC_BRACE_S_COUNT; ii ++)
            {
                // ブレースのbot,cen,topを求める
                if (stbSecList[ii] != null)
                {
                    sShape = stbSecList[ii].GetShape();
                }
                else
                {
                    sShape = stbSecMain.GetShape();
                }

                // A shape name not found in the steel list leaves that slot's destination array
                // unchanged. For the S and E arrays from GetFamilyParamValueFromStbBrace, that
                // means all zeros.
                CCalStbSecAbstractCLI stbSteel =
                    m_stbModel.GetSections().GetSecSteel().FindSecSteel(sShape);

                if (stbSteel != null)
                {
                    SEC_STEEL_ENUM_CLI sec_steel_stb = stbSteel.GetKind();
                    // The buffer is filled with the slot's dimensions, then copied whole into the
                    // destination.
                    stbSteel.Get(sMemo, dSize, out nSize);
                    // The slot index chooses the destination. Bottom goes to dSizeS, center to
                    // dSizeC, and any other index to dSizeE.
                    if (ii == Define.INDEX_BRACE_BOTTOM)
                    {
                        // CopyTo needs each destination to hold at least Define.MAX_STEEL_SIZE
                        // values. The caller allocates its arrays at that size.
                        dSize.CopyTo(dSizeS, 0);
                    }
                    else if (ii == Define.INDEX_BRACE_CENTER)
                    {
                        dSize.CopyTo(dSizeC, 0);
                    }
                    else
                    {
                        dSize.CopyTo(dSizeE, 0);
                    }
                }
            }
            // The result is 0 on every path. The work is done entirely through the filled arrays.
            return 0;
        }
        /// <summary>
        /// 主要部材編集処理。（柱→（aryColmJointId更新）→大梁→ブレース）
        /// </summary>
        /// <param name="prgBar">プログレスバー</param>
        /// <param name="nEndPos">主要部材モデル作成終了プログレスバーの値</param>
        public int EditMain(RvTreadProgressBar prgBar, int nEndPos)
        {
            // The counts of created columns, girders and braces split the bar range between the
            // three editing steps.
            int nColmCount = DicColmElemFromStb.Count;
            int nGirderCount = DicGirderElemFromStb.Count;
            // Braces get one extra share, which also keeps the divisor above zero when nothing was
            // created. For example, going from 40 to 100 with 10 columns, 5 girders and 4 braces
            // gives a rate of 60 / 20 = 3. Columns then end at 70, girders at 85, and braces run
            // to 100.
            int nBraceCount = DicBraceElemFromStb.Count +1;
            int nPosValue = prgBar.Value;

            double subPosRate = (double)(nEndPos - nPosValue) / (nColmCount + nGirderCount + nBraceCount);
            // nValue is the bar position where the column step should end.
            int nValue = nPosValue + (int)(subPosRate * nColmCount);

            //柱
            EditColumns(prgBar, nValue, true);

            //ブレース編集のための収集
            List<FamilyInstance> aryRListFamilyInstance = new List<FamilyInstance> ();
            // The brace instances are collected after the columns are edited and before the
            // girders are. The list is then handed to EditBraces at the end.
            EditBracesCollect(null, null, aryRListFamilyInstance);

            // スプライス継手処理の設置対象の大梁部材の
            // 非対象にしておきたい継手要素を選定し
            // スプライス設置要素の取得に、渡しておく
            SteelFrameAllowJoint allowJointChk = new SteelFrameAllowJoint(DbDoc);

            //大梁編集（大梁と通し梁のこと）
            nValue = nValue + (int)(subPosRate * nGirderCount);
            // The girder step ends at its share past the column end. The brace step always ends at
            // nEndPos.
            EditGirders(prgBar, nValue);

            //ブレース編集
            EditBraces(prgBar, nEndPos, allowJointChk, aryRListFamilyInstance );

            // The result is 0 on every path.
            return 0;
        }

        /// <summary>
        /// アセンブリ（アダプティブン部材）の編集処理。
        /// </summary>
        /// <param name="prgBar">プログレスバー</param>
        /// <param name="bAssembly">アセンブリ使用フラグ</param>
        private ErrorCode CreateDetailAssembly(RvTreadProgressBar prgBar, bool bAssembly)
        {
            int ii;
            // These two arrays are parallel. The Japanese name at each index labels the log line
            // for the member kind at the same index, and there are five kinds.
            string[] sBuzaiNameList = new string[] { "本柱", "間柱", "大梁", "小梁", "ブレース"};
            SteelAssemblyManager.BUZAI[] eBuzaiTypeList = new SteelAssemblyManager.BUZAI[]{
                SteelAssemblyManager.BUZAI.COLUMN, SteelAssemblyManager.BUZAI.POST,
                SteelAssemblyManager.BUZAI.GIRDER, SteelAssemblyManager.BUZAI.BEAM, SteelAssemblyManager.BUZAI.BRACE};

            // A false result from the log trace returns Cancel before any transaction is opened.
            if (LogTraceDateAndMemory(true, "▽▽▽アセンブリ開始▽▽▽") == false)
            {
                return ErrorCode.Cancel;
            }

            // One transaction holds all joint creation for the member kinds. The same Transaction
            // object is started again later for naming.
            using (Transaction tranAssembly = new Transaction(DbDoc, "CreateDetailAssembly"))
            {
                tranAssembly.Start();
                // The failure handler sends Revit failure messages raised in this transaction to
                // the log under HeaderAssembly.
                RvCommonFuncs.CreateFailureHandler(tranAssembly, SteelLogOut.Instance, SteelLogOut.HeaderAssembly);
                // sTmpLog names the current stage so the exception log can say where the failure
                // happened.
                String sTmpLog = "処理開始";
                // 例外が発生した場合は、スキップしてトレース
                try
                {
                    // №の初期化（ユーザの配置なしで読み込ませるための設定に）
                    AssemblyMgr.SetAssemblyNameCount();

                    // スプライス継手のアセンブリ作成
                    sTmpLog = "アセンブリ作成-スプライス継手";
                    // Splice joints are made for each member kind in array order, with one log
                    // line and one sub-step per kind.
                    for (ii = 0; ii < eBuzaiTypeList.Length; ii++)
                    {
                        AssemblyMgr.CreateSplJoint(eBuzaiTypeList[ii], bAssembly);
                        LogTraceDebug(SteelLogOut.HeaderAssembly, sTmpLog + "-" + sBuzaiNameList[ii]);
                        if (prgBar.Canceled)
                        {
                            // Cancelling commits the joints made so far rather than discarding
                            // them. It then returns the code of the stage that was running.
                            tranAssembly.Commit();
                            return ErrorCode.CreateSplJointAssembly;
                        }
                        prgBar.SubStep();
                    }

                    // The helper commits before a stop, so stopping here also keeps the splice
                    // joints already made.
                    if(!CreateDetailAssemblyLogTrace(tranAssembly, "スプライス継手 個作成完了"))
                    {
                        return ErrorCode.CreateSplJointAssembly;
                    }

                    // ガセット継手処理
                    sTmpLog = "アセンブリ作成-ガセット継手";
                    // Gusset joints follow the same pattern per member kind, after all splice
                    // joints exist.
                    for ( ii = 0; ii < eBuzaiTypeList.Length; ii ++)
                    {
                        AssemblyMgr.CreateGusJoint(eBuzaiTypeList[ii], bAssembly);
                        LogTraceDebug(SteelLogOut.HeaderAssembly, sTmpLog + "-" + sBuzaiNameList[ii]);
                        if (prgBar.Canceled)
                        {
                            tranAssembly.Commit();
                            return ErrorCode.CreateBeamGusJointAssembly;
                        }
                        prgBar.SubStep();
                    }

                    if (!CreateDetailAssemblyLogTrace(tranAssembly, "ガセット継手 作成完了"))
                    {
                        return ErrorCode.CreateBeamGusJointAssembly;
                    }

                    // 仕口処理
                    sTmpLog = "アセンブリ作成-仕口";
                    // Panel zones are made in one call for all member kinds, not per kind.
                    AssemblyMgr.CreatePanelZone ( bAssembly);
                    if (prgBar.Canceled)
                    {
                        tranAssembly.Commit();
                        return ErrorCode.CreatePanelZoneAssembly;
                    }
                    prgBar.SubStep();

                    if (!CreateDetailAssemblyLogTrace(tranAssembly, "仕口 作成完了"))
                    {
                        return ErrorCode.CreatePanelZoneAssembly;
                    }

                    // ベース処理
                    sTmpLog = "アセンブリ作成-ベース";
                    // Bases are the last joint stage. Their cancel and log-trace stops also commit
                    // the work done so far.
                    AssemblyMgr.CreateBase(bAssembly);
                    if (prgBar.Canceled)
                    {
                        tranAssembly.Commit();
                        return ErrorCode.CreateBaseAssembly;
                    }
                    prgBar.SubStep();

                    if (!CreateDetailAssemblyLogTrace(tranAssembly, "ベース 作成完了"))
                    {
                        return ErrorCode.CreateBaseAssembly;
                    }

                    // アセンブリ処理で実行しているトランザクションを閉じる
                    if (tranAssembly != null)
                    {
                        // The commit is skipped if a stop has already committed this transaction.
                        if (tranAssembly.GetStatus() != TransactionStatus.Committed)
                        {
                            LogTraceDateAndMemory(false, SteelLogOut.HeaderAssembly, "アセンブリ作成コミット直前");
                            tranAssembly.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // On an exception the stage is logged and the transaction is rolled back only
                    // if still started. All joints from this run are then discarded, but naming
                    // below still runs and the method still returns Success.
                    LogTrace(true, SteelLogOut.HeaderAssembly, "アセンブリ作成({0})に失敗しました。(例外:{1})", sTmpLog, ex.Message);

                    // アセンブリ処理で実行しているトランザクションを閉じる
                    if (tranAssembly != null)
                    {
                        if (tranAssembly.GetStatus() == TransactionStatus.Started)
                        {
                            tranAssembly.RollBack();
                        }
                    }
                }

                // 名前付けもここで実施する
                if (bAssembly == true)
                {
                    //（新規部材）一から取り込んだ場合
                    if (SelectElemList.Count <= 0)
                    {
                        // Naming runs only when bAssembly is true. An empty SelectElemList means a
                        // first import, so names are set from scratch.
                        LogTraceDateAndMemory(false, SteelLogOut.HeaderAssembly, "アセンブリ名前設定開始");

                        // 鉄骨アセンブリの名前設定
                        tranAssembly.Start();
                        // Naming is committed only when SetAssemblyName reports success; otherwise
                        // the naming transaction is rolled back.
                        if (AssemblyMgr.SetAssemblyName() == true)
                        {
                            LogTraceDateAndMemory(false, SteelLogOut.HeaderAssembly, "アセンブリ名前設定コミット直前");
                            tranAssembly.Commit();
                        }
                        else
                        {
                            tranAssembly.RollBack();
                        }
                    }
                    //（既存部材）再取り込みの場合
                    else
                    {
                        // A non-empty SelectElemList means a re-import, so existing assembly names
                        // are set again rather than newly assigned.
                        LogTraceDateAndMemory(false, SteelLogOut.HeaderAssembly, "アセンブリ名前再設定開始");
                        tranAssembly.Start();

                        // 鉄骨アセンブリの名前再設定
                        if (AssemblyMgr.SetRegAssemblyName() == true)
                        {
                            // As above, a failed rename is rolled back while the joints committed
                            // earlier are kept.
                            LogTraceDateAndMemory(false, SteelLogOut.HeaderAssembly, "アセンブリ名前再設定コミット直前");
                            tranAssembly.Commit();
                        }
                        else
                        {
                            tranAssembly.RollBack();
                        }
                    }
                }
           }

           // Success is returned after naming regardless of whether joint creation or naming
           // failed. Failures show up only in the log.
           LogTraceDateAndMemory(false, "△△△アセンブリ終了△△△");
           return ErrorCode.Success;
        }

        /// <summary>
        /// ログを出力し、中断時はアセンブリ（アダプティブン部材）のトランザクションを確定させる
        /// </summary>
        /// <param name="trans"></param>
        /// <param name="sTitle"></param>
        private bool CreateDetailAssemblyLogTrace(Transaction trans,string sTitle)
        {
            // A false log trace means stop. The transaction is committed first, unless it already
            // is, so the work so far is kept. The caller receives false and returns its stage
            // code.
            if (LogTraceDateAndMemory(true, sTitle) == false)
            {
                if (trans != null)
                {
                    if (trans.GetStatus() != TransactionStatus.Committed)
                    {
                        trans.Commit();
                    }
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// 詳細部材作成処理（本柱→間柱→大梁→小梁→ブレース）
        /// </summary>
        /// <param name="prgBar">プログレスバー</param>
        /// <param name="nEndPos">主要部材モデル作成終了プログレスバーの値</param>
        public int CreateDetailElement(RvTreadProgressBar prgBar, int nEndPos)
        {
            int nColmCount,nPostCount, nGirderCount, nBeamCount,nBraceCount;
            // STBの数量取得
            CCalStbGirdersCLI girders =  m_stbModel.GetMembers().GetGirders();
            // Counts are read directly from the stb member lists, not from the created element
            // maps, so members whose instance is missing still take a share of the bar.
            CCalStbBeamsCLI beams     =  m_stbModel.GetMembers().GetBeams();
            CCalStbColumnsCLI columns =  m_stbModel.GetMembers().GetColumns();
            CCalStbPostsCLI posts     =  m_stbModel.GetMembers().GetPosts();
            CCalStbBracesCLI braces   =  m_stbModel.GetMembers().GetBraces();

            // Each count is cast to int before summing.
            nGirderCount = (int) girders.GetGirders().Count;
            nBeamCount   = (int) beams.GetBeams().Count;
            nColmCount   = (int) columns.GetColumns().Count;
            nPostCount   = (int) posts.GetPosts().Count;
            nBraceCount  = (int) braces.GetBraces().Count;

            // With no members at all the method returns before opening a transaction. This also
            // keeps dRate from dividing by zero.
            int nTotalCount = nGirderCount + nBeamCount + nColmCount + nPostCount + nBraceCount;
            if (nTotalCount == 0)
            {
                return 0;
            }
            int nPos = prgBar.Value;
            // dRate is the bar distance per member. For example, from 20 to 80 with 30 members
            // gives 2, so the tenth member (nCnt = 9) sets the bar to 38.
            double dRate = ((double)(nEndPos - nPos) / nTotalCount);
            // nCnt runs on across all five member kinds. A kind skipped by its flags adds nothing,
            // so the bar then stops short of nEndPos.
            int nCnt = Define.NUMBER_ZERO;

            //最初に行う作業メッセージ
            String sMessage = String.Format(
                        Properties.Resources.IMP_PROG_EDIT_DETAIL,
                        "本柱");

            // 本柱
            LogTraceDateAndMemory(false, "▽▽▽詳細部材作成開始▽▽▽");
            // One transaction holds all detail creation for every member kind.
            using (Transaction tran = new Transaction(DbDoc, "CreateDetailElement"))
            {
                tran.Start();
                // Failure messages raised while detailing are logged under HeaderDetail.
                RvCommonFuncs.CreateFailureHandler(tran, SteelLogOut.Instance, SteelLogOut.HeaderDetail);
                try
                {
                    // プログレスバー
                    prgBar.Message = sMessage;

                    // A stop from the log trace returns before any detail work. The open
                    // transaction is then ended by the using block's dispose. The later stops
                    // commit what was detailed so far.
                    if (LogTraceDateAndMemory(true, SteelLogOut.HeaderDetail, "【本柱詳細部材作成開始】") == false)
                    {
                        // The return value is 0 here, as on every other path.
                        return 0;
                    }

                    // In DirectShape mode each kind gets one sub-range sized by its member count,
                    // stepped once per member. Otherwise each member gets a fresh sub-range of 5
                    // for columns and posts, 3 for girders and beams, and 2 for braces.
                    if (IsDirectShapeMode == true)
                    {
                        // DirectShape作成が存在するため内部ループ対策
                        // プログレスバーも両方入れなければならない
                        prgBar.SetSubRange(sMessage, 0, nColmCount, 0);
                    }

                    // Columns are detailed when any column-related edit or create flag is set.
                    // Posts use the same five flags.
                    if (EditCreateFlagMgr.Get((int)SteelEditCreateFlag.EDIT_COLM) ||
                        EditCreateFlagMgr.Get((int)SteelEditCreateFlag.CREATE_PANELZONE) ||
                        EditCreateFlagMgr.Get((int)SteelEditCreateFlag.CREATE_SPLICE) ||
                        EditCreateFlagMgr.Get((int)SteelEditCreateFlag.CREATE_GUSSET) ||
                        EditCreateFlagMgr.Get((int)SteelEditCreateFlag.CREATE_BASE))
                    {
                        foreach (CCalStbColumnCLI columnMe in columns.GetColumns())
                        {
                            // 柱
                            try
                            {
                                // The bar position comes from the shared counter, so it keeps
                                // rising across kinds.
                                prgBar.SetPos(nPos + (int)(nCnt * dRate));
                                nCnt++;
                                if (IsDirectShapeMode == true)
                                {
                                    // DirectShape場合は、サブループを行わない為、ここで実行
                                    prgBar.SubStep();
                                }
                                else
                                {
                                    prgBar.SetSubRange(sMessage, 0, 5, 0);
                                }
                                // A cancel returns without a commit. The using block then disposes
                                // the still-open transaction, so detail from this whole run is not
                                // committed.
                                if (prgBar.Canceled)
                                {
                                    return 0;
                                }

                                // 柱取得
                                SteelColm clm = GetSteelColumn(columnMe);
                                // A column whose instance is missing or no longer valid is
                                // skipped. The miss is logged only when SelectElemList is empty;
                                // otherwise it is skipped silently.
                                if (clm == null ||
                                    clm.FamilyInstance.IsValidObject == false)
                                {
                                    if (SelectElemList.Count <= 0)
                                    {
                                        // 取込コマンドのみの場合
                                        LogTrace(true, SteelLogOut.HeaderDetail,
                                            "CST要素ID:{0}のファミリインスタンス取得に失敗",
                                            columnMe.GetId());
                                    }
                                    continue;
                                }

                                // プログレスバーの最後に識別子を追加
                                prgBar.Message = sMessage +
                                    String.Format(
                                        Properties.Resources.ELEMENT_INFO,
                                        clm.FamilyInstance.Id.ToString());

                                // Columns and posts share DetailColumn and are told apart by the
                                // ColmBmCls kind value.
                                DetailColumn(prgBar, (int)ColmBmCls.KindColm, columnMe, clm, null);

                            }
                            catch (Exception ex)
                            {
                                // An exception on one member is logged with the current bar
                                // message, and the loop moves on to the next member.
                                LogTrace(true, SteelLogOut.HeaderDetail,
                                    "{0}でエラーが発生したため処理をスキップしました。(例外:{1})",
                                    prgBar.Message.ToString(), ex.Message);
                            }
                        }
                    }

                    //----------------------------------------------
                    // 間柱
                    //----------------------------------------------
                    if (LogTraceDateAndMemory(true, SteelLogOut.HeaderDetail, "【間柱詳細部材作成開始】") == false)
                    {
                        tran.Commit();
                        return 0;
                    }
                    // The message is switched to posts only after the stop check. A stop at this
                    // point therefore still shows the column message.
                    sMessage = String.Format(
                                Properties.Resources.IMP_PROG_EDIT_DETAIL,
                                "間柱");
                    if (IsDirectShapeMode == true)
                    {
                        // DirectShape作成が存在するため内部ループ対策
                        // プログレスバーも両方入れなければならない
                        prgBar.SetSubRange(sMessage, 0, nPostCount, 0);
                    }
                    // The post loop is gated by the same flags as the column loop.
                    if (EditCreateFlagMgr.Get((int)SteelEditCreateFlag.EDIT_COLM) ||
                        EditCreateFlagMgr.Get((int)SteelEditCreateFlag.CREATE_PANELZONE) ||
                        EditCreateFlagMgr.Get((int)SteelEditCreateFlag.CREATE_SPLICE) ||
                        EditCreateFlagMgr.Get((int)SteelEditCreateFlag.CREATE_GUSSET) ||
                        EditCreateFlagMgr.Get((int)SteelEditCreateFlag.CREATE_BASE))
                    {
                        foreach (CCalStbPostCLI postMe in posts.GetPosts())
                        {
                            // 間柱
                            try
                            {
                                // Posts keep counting from where the column loop left nCnt.
                                prgBar.SetPos(nPos + (int)(nCnt * dRate));
                                nCnt++;
                                if (IsDirectShapeMode == true)
                                {
                                    // DirectShape場合は、サブループを行わない為、ここで実行
                                    prgBar.SubStep();
                                }
                                else
                                {
                                    prgBar.SetSubRange(sMessage, 0, 5, 0);
                                }
                                if (prgBar.Canceled)
                                {
                                    // As with columns, a cancel here returns without committing.
                                    return 0;
                                }

                                SteelColm clm = GetSteelColumn(postMe);
                                // A missing or invalid post instance is skipped, with a log line
                                // only on an import that has no selected elements.
                                if (clm == null ||
                                    clm.FamilyInstance.IsValidObject == false)
                                {
                                    if (SelectElemList.Count <= 0)
                                    {
                                        // 取込コマンドのみの場合
                                        LogTrace(true, SteelLogOut.HeaderDetail,
                                            "CST要素ID:{0}のファミリインスタンス取得に失敗",
                                            postMe.GetId());
                                    }
                                    continue;
                                }

                                // プログレスバーの最後に識別子を追加
                                prgBar.Message = sMessage +
                                    String.Format(
                                        Properties.Resources.ELEMENT_INFO,
                                        clm.FamilyInstance.Id.ToString());

                                // The post kind value sends posts through the same DetailColumn
                                // path as columns.
                                DetailColumn(prgBar, (int)ColmBmCls.KindPost, postMe, clm, null);
                            }
                            catch (Exception ex)
                            {
                                LogTrace(true, SteelLogOut.HeaderDetail,
                                    "{0}でエラーが発生したため処理をスキップしました。(例外:{1})",
                                    prgBar.Message.ToString(), ex.Message);
                            }
                        }
                    }


                    //----------------------------------------------
                    // 大梁
                    //----------------------------------------------
                    if (LogTraceDateAndMemory(true, SteelLogOut.HeaderDetail, "【大梁詳細部材作成開始】") == false)
                    {
                        tran.Commit();
                        return 0;
                    }
                    sMessage = String.Format(
                                Properties.Resources.IMP_PROG_EDIT_DETAIL,
                                "大梁");
                    // Girder sizing of the sub-range uses the girder count in DirectShape mode.
                    if (IsDirectShapeMode == true)
                    {
                        // DirectShape作成が存在するため内部ループ対策
                        // プログレスバーも両方入れなければならない
                        prgBar.SetSubRange(sMessage, 0, nGirderCount, 0);
                    }
                    // Girders and beams are gated by the girder flags only. The column flags do
                    // not affect them.
                    if (EditCreateFlagMgr.Get((int)SteelEditCreateFlag.EDIT_GIRDER) ||
                        EditCreateFlagMgr.Get((int)SteelEditCreateFlag.CREATE_GIRDER_PANELZONE) ||
                        EditCreateFlagMgr.Get((int)SteelEditCreateFlag.CREATE_GIRDER_SPLICE))
                    {
                        foreach (CCalStbGirderCLI girderMe in girders.GetGirders())
                        {
                            // 大梁
                            try
                            {
                                prgBar.SetPos(nPos + (int)(nCnt * dRate));
                                nCnt++;
                                if (IsDirectShapeMode == true)
                                {
                                    // DirectShape場合は、サブループを行わない為、ここで実行
                                    prgBar.SubStep();
                                }
                                else
                                {
                                    // Each girder gets a sub-range of 3 outside DirectShape mode.
                                    prgBar.SetSubRange(sMessage, 0, 3, 0);
                                }
                                if (prgBar.Canceled)
                                {
                                    // A cancel here returns without committing, the same as in the
                                    // column and post loops.
                                    return 0;
                                }

                                // Girders and beams are both fetched through GetSteelGirder.
                                SteelGirder gir = GetSteelGirder(girderMe);
                                if (gir == null ||
                                    gir.FamilyInstance.IsValidObject == false)
                                {
                                    if (SelectElemList.Count <= 0)
                                    {
                                        // 取込コマンドのみの場合
                                        LogTrace(true, SteelLogOut.HeaderDetail,
                                            "CST要素ID:{0}のファミリインスタンス取得に失敗",
                                            girderMe.GetId());
                                    }
                                    continue;
                                }
                                // プログレスバーの最後に識別子を追加
                                prgBar.Message = sMessage +
                                    String.Format(
                                        Properties.Resources.ELEMENT_INFO,
                                        gir.FamilyInstance.Id.ToString());

                                // The second argument tells the two apart: 0 for girders here, 1
                                // for beams below.
                                DetailGirder(prgBar, 0, girderMe, gir, null);
                            }
                            catch (Exception ex)
                            {
                                LogTrace(true, SteelLogOut.HeaderDetail,
                                    "{0}でエラーが発生したため処理をスキップしました。(例外:{1})",
                                    prgBar.Message.ToString(), ex.Message);
                            }
                        }
                    }

                    //----------------------------------------------
                    // 小梁（一般梁）
                    //----------------------------------------------
                    if (LogTraceDateAndMemory(true, SteelLogOut.HeaderDetail, "【小梁詳細部材作成開始】") == false)
                    {
                        tran.Commit();
                        return 0;
                    }
                    sMessage = String.Format(
                                Properties.Resources.IMP_PROG_EDIT_DETAIL,
                                "小梁");
                    if (IsDirectShapeMode == true)
                    {
                        // DirectShape作成が存在するため内部ループ対策
                        // プログレスバーも両方入れなければならない
                        prgBar.SetSubRange(sMessage, 0, nBeamCount, 0);
                    }
                    // Beams reuse the girder flags, so both kinds are detailed or skipped
                    // together.
                    if (EditCreateFlagMgr.Get((int)SteelEditCreateFlag.EDIT_GIRDER) ||
                        EditCreateFlagMgr.Get((int)SteelEditCreateFlag.CREATE_GIRDER_PANELZONE) ||
                        EditCreateFlagMgr.Get((int)SteelEditCreateFlag.CREATE_GIRDER_SPLICE))
                    {
                        foreach (CCalStbBeamCLI beamMe in beams.GetBeams())
                        {
                            // 小梁
                            try
                            {
                                prgBar.SetPos(nPos + (int)(nCnt * dRate));
                                nCnt++;
                                if (IsDirectShapeMode == true)
                                {
                                    // DirectShape場合は、サブループを行わない為、ここで実行
                                    prgBar.SubStep();
                                }
                                else
                                {
                                    prgBar.SetSubRange(sMessage, 0, 3, 0);
                                }
                                if (prgBar.Canceled)
                                {
                                    return 0;
                                }

                                // A beam whose instance cannot be found or is invalid is skipped
                                // like the other kinds.
                                SteelGirder b = GetSteelGirder(beamMe);
                                if (b == null ||
                                    b.FamilyInstance.IsValidObject == false)
                                {
                                    if (SelectElemList.Count <= 0)
                                    {
                                        // 取込コマンドのみの場合
                                        LogTrace(true, SteelLogOut.HeaderDetail,
                                            "CST要素ID:{0}のファミリインスタンス取得に失敗",
                                            beamMe.GetId());
                                    }
                                    continue;
                                }
                                // プログレスバーの最後に識別子を追加
                                prgBar.Message = sMessage +
                                    String.Format(
                                        Properties.Resources.ELEMENT_INFO,
                                        b.FamilyInstance.Id.ToString());

                                // Beams are detailed with kind 1 through the same DetailGirder
                                // path as girders.
                                DetailGirder(prgBar, 1, beamMe, b, null);
                            }
                            catch (Exception ex)
                            {
                                LogTrace(true, SteelLogOut.HeaderDetail,
                                    "{0}でエラーが発生したため処理をスキップしました。(例外:{1})",
                                    prgBar.Message.ToString(), ex.Message);
                            }
                        }
                    }

                    //----------------------------------------------
                    // ブレース
                    //----------------------------------------------
                    if (LogTraceDateAndMemory(true, SteelLogOut.HeaderDetail, "【ブレース詳細部材作成開始】") == false)
                    {
                        tran.Commit();
                        return 0;
                    }
                    sMessage = String.Format(
                        Properties.Resources.IMP_PROG_EDIT_DETAIL,
                        "ブレース");
                    if (IsDirectShapeMode == true)
                    {
                        // DirectShape作成が存在するため内部ループ対策
                        // プログレスバーも両方入れなければならない
                        prgBar.SetSubRange(sMessage, 0, nBraceCount, 0);
                    }
                    // Braces have their own three flags.
                    if (EditCreateFlagMgr.Get((int)SteelEditCreateFlag.EDIT_BRACE) ||
                        EditCreateFlagMgr.Get((int)SteelEditCreateFlag.CREATE_BRACE_PANELZONE) ||
                        EditCreateFlagMgr.Get((int)SteelEditCreateFlag.CREATE_BRACE_SPLICE))
                    {
                        foreach (CCalStbBraceCLI bracesMe in braces.GetBraces())
                        {
                            try
                            {
                                prgBar.SetPos(nPos + (int)(nCnt * dRate));
                                nCnt++;
                                if (IsDirectShapeMode == true)
                                {
                                    // DirectShape場合は、サブループを行わない為、ここで実行
                                    prgBar.SubStep();
                                }
                                else
                                {
                                    // Each brace gets a sub-range of 2 outside DirectShape mode.
                                    prgBar.SetSubRange(sMessage, 0, 2, 0);
                                }
                                if (prgBar.Canceled)
                                {
                                    return 0;
                                }

                                // The brace wrapper is looked up from the stb brace. Missing or
                                // invalid ones are skipped as for the other kinds.
                                SteelBrace brace = GetSteelBrace(bracesMe);
                                if (brace == null ||
                                    brace.FamilyInstance.IsValidObject == false)
                                {
                                    if (SelectElemList.Count <= 0)
                                    {
                                        // 取込コマンドのみの場合
                                        LogTrace(true, SteelLogOut.HeaderDetail,
                                            "CST要素ID:{0}のファミリインスタンス取得に失敗",
                                            bracesMe.GetId());
                                    }
                                    continue;
                                }
                                // プログレスバーの最後に識別子を追加
                                prgBar.Message = sMessage +
                                    String.Format(
                                        Properties.Resources.ELEMENT_INFO,
                                        brace.FamilyInstance.Id.ToString());

                                // Braces are detailed last, after every column, post, girder and
                                // beam.
                                DetailBrace(prgBar, bracesMe, brace, null);
                            }
                            catch (Exception ex)
                            {
                                LogTrace(true, SteelLogOut.HeaderDetail,
                                    "{0}でエラーが発生したため処理をスキップしました。(例外:{1})",
                                    prgBar.Message.ToString(), ex.Message);
                            }
                        }
                    }

                    // トランザクションを閉じる
                    if (tran != null)
                    {
                        // The commit is skipped if the transaction is already committed.
                        if (tran.GetStatus() != TransactionStatus.Committed)
                        {
                            LogTraceDateAndMemory(false, SteelLogOut.HeaderDetail, "トランザクションコミット直前");

                            tran.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failure outside the per-member catches stops the remaining kinds. The
                    // detail made so far is still committed rather than rolled back.
                    LogTrace(true, SteelLogOut.HeaderDetail,
                        "{0}でエラーが発生したため処理を中止しました。(例外:{1})",
                        prgBar.Message.ToString(), ex.Message);

                    // トランザクションを閉じる
                    if (tran != null)
                    {
                        if (tran.GetStatus() != TransactionStatus.Committed)
                        {
                            tran.Commit();
                        }
                    }
                }
            }
            LogTraceDateAndMemory(false, "△△△詳細部材作成終了△△△");
            // The result is 0 on every path, so stops and failures show up only in the log and the
            // bar.
            return 0;
        }
    }
}
