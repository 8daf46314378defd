/*
 * Builds Revit steel joint details from STB model data: a brace gusset plate joint, the per-column
 * and per-girder detail sequences, splice joints at member ends, and panel zone checks. Each
 * builder follows the same path: an STB extension property on the member gives a joint id,
 * GetStbJoint resolves that id, joint geometry and bolts are read, types are created or reused,
 * shapes are made inside a SubTransaction, and successful joints are registered with AssemblyMgr.
 * Shared state includes DicKameDsTypeFromStbId, which caches brace plate and bolt types by joint
 * id. It also includes ArrangePZElemList, which is built on first use from SelectElemList.
 * DetailColumn and DetailGirder run their steps in a fixed order, gated by EditCreateFlagMgr
 * flags. Each step appends its own text to the progress message saved at entry.
 */
using RvCommon;
using RvGeom;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using System.Runtime.ExceptionServices;
using System.Drawing.Text;
using Autodesk.Revit.Attributes;
using CalStbCLI;
using Autodesk.Revit.UI;


namespace CreateSteelDetail
{
    /// <summary>
    /// ステール接合部作成処理
    /// </summary>
    internal partial class SteelImport : SteelCommandBase, IDisposable
    {
        /// <summary>
        /// CS構造部材のファミリインスタンスの生成（鉄骨ブレース仕口）
        /// </summary>
        /// <param name="steelBrace">鉄骨ブレース</param>
        /// <returns></returns>
        public int DetailBraceKameKou(int nType, CCalStbBraceCLI stbBrace, SteelBrace steelBrace, SteelBraceVoid steelBraceVoid)
        {
            // A brace outside the target set returns 0, which is also the success code, so callers
            // see a skip as a normal finish.
            if (!IsTargetBrace(steelBrace))
            {
                return 0;
            }

            CCalStbExtPropertyCLI cExtProperty = null;
            //ＣＳＴ拡張データ取得
            cExtProperty = stbBrace.GetExtProperty(SteelCommonConst.ExtPropertyKey.ID_GUSJNT_KAME, SteelCommandBase.m_sStbExtIdentifier);
            // Without this extension property the brace has no gusset joint of this kind, and the
            // method returns 0 without touching the document.
            if (cExtProperty == null)
            {
                return 0;
            }

            // The integer in the extension property is the STB joint id. It is used both to look
            // up the joint and as the key of the type cache below.
            int nJointId = cExtProperty.GetIntValue();

            CCalStbJointCLI stbJoint = GetStbJoint(nJointId);
            // Only a joint whose kind compares equal to the kame kind goes on; any other kind
            // returns 0 without creating anything.
            if (stbJoint.GetKind().CompareTo(CCalStbConstCLI.STB_JOINT_KIND_KAME_CLI) != 0)
            {
                return 0;
            }

            // The cast relies on the kind check above.
            CCalStbJointBraceKameCLI stbJointKame = (CCalStbJointBraceKameCLI)stbJoint;
            double dPlThick = stbJointKame.GetThick();

            // The plate outline comes from a run of STB coordinates: a start id plus a count.
            // GetStbCoord turns that run into a polygon.
            int nIdCoord = stbJointKame.GetIdCoord();
            int nIdCoordNum = stbJointKame.GetIdCoordNum();
            RvPolygon polygon;
            GetStbCoord(out polygon, nIdCoord, nIdCoordNum);
            // A missing outline is the first failure path and returns -1 before any transaction
            // starts.
            if (polygon == null)
            {
                return -1;
            }

            string strStrengthPl = stbJointKame.GetStrengthPl();
            // The plate material is resolved from the strength string stored on the joint. The
            // same material feeds the plate type and its shared parameter values.
            Material steelMaterial = GetSteelMaterial(strStrengthPl);

            long lExtId1 = 0;
            double spanLen = 0.0;
            double dKatasaA = 0.0;

            XYZ flangeCenter = XYZ.Zero;
            XYZ webSide = XYZ.Zero;
            XYZ flangeVec = XYZ.Zero;
            XYZ webSideNormal = XYZ.Zero;
            XYZ edgeCenter = XYZ.Zero;
            XYZ planePoint = XYZ.Zero;
            // The ref values are filled from the brace's extension data. Of them, flangeCenter,
            // webSide and webSideNormal place the joint when SteelBraceKameJoint is constructed
            // below.
            GetJointInfoExtProperty(stbBrace, 0, 2, ref lExtId1, ref flangeCenter, ref webSide, ref flangeVec, ref webSideNormal, ref edgeCenter, ref planePoint, ref spanLen, ref dKatasaA);

            int nHTB = 0;
            int nBoltRow = 0;
            int nIdNum = 0;
            int nIdBolt = 0;
            int nBoltNum = 0;
            double dBoltPitch = 0.0;
            double dOffsetX = 0.0;
            double dJointAlw = 0.0;
            Material BoltMaterial = null;
            string strHtbStrength = string.Empty;             // HTBボルト強度区分
            List<UV> pntBolts = new List<UV>(); ;
            // Bolts are read only when the bolt option is not BoltNone. Otherwise nBoltNum stays 0
            // and pntBolts stays empty, so no HTB type is made and the joint is built without
            // bolts.
            if (SteelDetailOption.Instance.JointBolt != SteelDetailOption.enJointBolt.BoltNone)
            {
                nIdBolt = stbJointKame.GetIdBolt();
                nBoltNum = stbJointKame.GetIdBoltNum();
                dOffsetX = stbJointKame.GetBoltOffset();

                // GetStbBolt returns the bolt positions as UV points. It also fills the ref values
                // that later name the bolt type, size it and set its shared parameters.
                pntBolts = GetStbBolt(nIdBolt, nBoltNum, ref nHTB, ref nBoltRow, ref nIdNum, ref dBoltPitch, ref BoltMaterial, ref strHtbStrength, ref dJointAlw);
            }
            // カテゴリ
            SteelSystemCommon.ParamKey paramKey;
            // nType 0 selects NAMING_BRACE_GPL_H and every other value selects NAMING_BRACE_GPL_V.
            // The chosen key supplies the plate type name and is the counter advanced after a new
            // type is made.
            if (nType == 0)
            {
                paramKey = SteelSystemCommon.ParamKey.NAMING_BRACE_GPL_H;
            }
            else
            {
                paramKey = SteelSystemCommon.ParamKey.NAMING_BRACE_GPL_V;
            }

            // コミット前に更新を確定
            using (SubTransaction subTrans = new SubTransaction(DbDoc))
            {
                // Records whether this call added the cache entry, so the catch block removes only
                // an entry that belongs to the rolled-back work.
                bool bAddedType = false;
                subTrans.Start();
                try
                {
                    // Types are cached per joint id. Every brace that carries the same joint id
                    // reuses one plate type and one bolt type, and only the first brace creates
                    // them.
                    SteelBraceKameJoint.DirectShapeTypeInfo typeInfo;
                    // タイプが作成済みか？
                    if (!DicKameDsTypeFromStbId.TryGetValue(nJointId, out typeInfo))
                    {
                        typeInfo = new SteelBraceKameJoint.DirectShapeTypeInfo();
                        // ブレース亀甲プレートの命名
                        string TypePlateId = string.Empty;
                        // The naming service fills TypePlateId from the key; the plate type is
                        // then built from the outline polygon and the plate thickness.
                        this.SteelNaming.GetTypeName(paramKey, ref TypePlateId);
                        typeInfo.TypePlate = RvShapeLibrary.AddPlatePolygonType(polygon, dPlThick, 0, TypePlateId, steelMaterial);
                        if (typeInfo.TypePlate == null)
                        {
                            // Failure to create the plate type returns -1 before the cache is
                            // touched.
                            return -1;
                        }
                        typeInfo.sTypePlateId = TypePlateId;
                        typeInfo.dPlThick = dPlThick;
                        // Shared parameter values for the plate are computed once and stored in
                        // the cached type info, so later braces with this joint id reuse them.
                        typeInfo.ParamPlate = RvDirectShape.GetSharedParamValuePlatePoly(dPlThick, SteelCommonFuncs.GetSteelMaterial(DbDoc, steelMaterial), steelMaterial);

                        if (nBoltNum > 0)
                        {
                            // ブレース亀甲HTB命名
                            string TypeHTBId = string.Empty;
                            // A bolt type name that cannot be made, or that comes back empty, ends
                            // the call with -2.
                            if (!this.SteelNaming.GetNamingDirectShapeTypeBOLT(ref TypeHTBId, nHTB, nIdNum, dBoltPitch, strHtbStrength)
                                 || TypeHTBId.Length <= 0)
                            {
                                return -2;
                            }

                            // A bolt type with the same name is reused even when it came from
                            // another joint. A new HTB type is built only when the lookup returns
                            // null, and a failed build returns -3.
                            typeInfo.TypeHTB = RvShapeLibrary.GetDirectShapeType(TypeHTBId);
                            if (typeInfo.TypeHTB == null)
                            {
                                // ブレース亀甲HTBタイプ作成
                                typeInfo.TypeHTB = RvShapeLibrary.AddHTBType(nIdNum, dBoltPitch, dOffsetX, TypeHTBId, BoltMaterial);
                                if (typeInfo.TypeHTB == null)
                                {
                                    return -3;
                                }
                            }
                            typeInfo.sTypeHTBId = TypeHTBId;
                            typeInfo.ParamHTB = RvDirectShape.GetSharedParamValueHTB(nIdNum, dBoltPitch, SteelCommonFuncs.GetSteelMaterial(DbDoc, BoltMaterial), dJointAlw, BoltMaterial);
                        }
                        // The naming counter advances only when a new type set is created, so
                        // braces that reuse a cached type do not consume a number.
                        this.SteelNaming.CountUp(paramKey);

                        // TryGetValue above has already shown the key is absent, so Add cannot
                        // meet a duplicate here.
                        DicKameDsTypeFromStbId.Add(nJointId, typeInfo);
                        bAddedType = true;
                    }
                    SteelBraceKameJoint braceKameJoint = new SteelBraceKameJoint(steelBrace, typeInfo, flangeCenter, webSide, webSideNormal, pntBolts);

                    // A return of 0 from CreateDirectShape means the shape was made. Only then is
                    // the gusset joint, built with the void brace, added to the brace assembly
                    // group.
                    if (braceKameJoint.CreateDirectShape(DbDoc) == 0)
                    {
                        //grp対象なのでグループに追加
                        SteelGussetJoint gussetJoint = braceKameJoint.GetGussetJoint(steelBraceVoid);
                        AssemblyMgr.AddGusJoint(SteelAssemblyManager.BUZAI.BRACE, gussetJoint);
                    }
                    // The subtransaction commits whether or not CreateDirectShape returned 0. A
                    // newly made type therefore stays both in the document and in the cache.
                    subTrans.Commit();
                }
                catch (Exception e)
                {
                    LogTraceDebug(SteelLogOut.HeaderGus, e.Message);
                    // Rolling back discards any types made in this call. Removing the cache entry
                    // as well lets a later brace with this joint id create them again instead of
                    // pointing at rolled-back types.
                    subTrans.RollBack();
                    if (bAddedType)
                    {
                        DicKameDsTypeFromStbId.Remove(nJointId);
                    }
                    return -1;
                }
            }

            // Return codes: 0 for success or skip, -1 for a missing outline, plate type failure or
            // exception, -2 for a bolt naming failure, and -3 for a bolt type failure.
            return 0;

        }


        /// <summary>
        /// CS構造部材のファミリインスタンスの生成（柱ブロック・パネルゾーン・プレート等）
        /// </summary>
        /// <param name="nType">階の種類</param>
        /// <returns></returns>
        public int DetailColumn(RvTreadProgressBar prgBar, int nType, CCalStbColumnCLI stbColm, SteelColm steelColm, Transaction transObj = null)
        {
            string sOrigProgressMsg;
            // 柱脚金物付プレート
            sOrigProgressMsg = prgBar.Message;
            prgBar.Message = sOrigProgressMsg + Properties.Resources.IMP_PROG_JNT_BASE;
            // Flags 5, 4, 6, 7 and 8 gate, in this order, the base plate, panel zone, splice,
            // gusset and rib plate steps of this method.
            if (EditCreateFlagMgr.Get(5))
            {
                List<SteelColmBase.CreateBaseInfo> pBaseInfo = null;
                // DicCreateBase is keyed by the column's element id. A missing key or a null list
                // skips base plate creation for this column.
                if (DicCreateBase.TryGetValue(steelColm.FamilyInstance.Id, out pBaseInfo) && pBaseInfo != null)
                {
                    // トレースコードから下端、上端作成
                    foreach (SteelColmBase.CreateBaseInfo tCreateData in pBaseInfo)
                    {
                        if (tCreateData.IsCreate)
                        {
                            // nBaseFlg 0 builds a plate at the point stored in the column's
                            // extension data. nEdge 0 reads the bottom edge key and any other
                            // value reads the top edge key.
                            if (tCreateData.nBaseFlg == 0)
                            {
                                string extKey = (tCreateData.nEdge == 0) ? SteelCommonConst.ExtPropertyKey.COLM_BOTTOM_EDGE : SteelCommonConst.ExtPropertyKey.COLM_TOP_EDGE;
                                XYZ ptym = GetExtPropPoint(stbColm, extKey);
                                CreateColumnBasePL(ptym, tCreateData, steelColm, null);
                            }
                            else if (tCreateData.IsNew)
                            {
                                // 柱断面情報の取得
                                int idSection = stbColm.GetIdSection();
                                // For a new ready-made base, the column section must have a
                                // positive id. An id of 0 or less skips the entry without logging.
                                if (idSection > 0)
                                {
                                    CCalStbSecBaseProductCLI cStbSecBase = m_stbModel.GetSections().GetSecColumnS(idSection).GetSecBaseProduct();
                                    EditColumnBaseReadyMade(stbColm, cStbSecBase, steelColm);
                                }
                            }
                        }
                    }
                }
            }

            // SubStep runs after each of the five steps whether or not the step ran, so a column
            // always advances the bar five times outside direct shape mode and never inside it.
            if (!IsDirectShapeMode)
            {
                prgBar.SubStep();
            }

            // パネルゾーン
            prgBar.Message = sOrigProgressMsg + Properties.Resources.IMP_PROG_PZ;
            if (EditCreateFlagMgr.Get(4))
            {
                ElementId prevId = null;
                // A key in DicCreatePz marks this column for a panel zone. The value is the upper
                // column's id and may be null.
                if (DicCreatePz.TryGetValue(steelColm.FamilyInstance.Id, out prevId))
                {
                    SteelColm steelColmUp = null;
                    if (prevId != null)
                    {
                        // When the stored id no longer resolves to a FamilyInstance, steelColmUp
                        // stays null and the panel zone is still created without an upper column.
                        FamilyInstance uperCol = DbDoc.GetElement(prevId) as FamilyInstance;
                        if (uperCol != null)
                        {
                            steelColmUp = new SteelColm(uperCol);
                        }
                        else
                        {
                            steelColmUp = null;
                        }
                    }
                    CreateColumnPanelzone(stbColm, steelColm, steelColmUp);
                }

            }

            if (!IsDirectShapeMode)
            {
                prgBar.SubStep();
            }

            //スプライス継手
            if (EditCreateFlagMgr.Get(6) && SteelDefine.Instance.GetFamilyDefine(steelColm.FamilyInstance).IsSecH())
            {
                // Splice joints are made only when flag 6 is set and the column family is an H
                // section.
                prgBar.Message = sOrigProgressMsg + Properties.Resources.IMP_PROG_JNT_SPL;
                DetailColumnSpliceJoint(nType, stbColm, steelColm, transObj);
            }

            if (!IsDirectShapeMode)
            {
                prgBar.SubStep();
            }

            //下端部ガセットプレート
            if (nType == 1)
            {
                // The lower gusset plate step runs only for nType 1, and then only when flag 7 is
                // set.
                if (EditCreateFlagMgr.Get(7))
                {
                    prgBar.Message = sOrigProgressMsg + Properties.Resources.IMP_PROG_JNT_GPL;
                    DetailGussetJoint(nType, stbColm, steelColm, SteelSystemCommon.ParamKey.NAMING_POST_GPL, transObj);
                }
            }

            if (!IsDirectShapeMode)
            {
                prgBar.SubStep();
            }
            //鉄骨小物リブプレートの生成
            if (EditCreateFlagMgr.Get(8))
            {
                prgBar.Message = sOrigProgressMsg + Properties.Resources.IMP_PROG_RIB;
                // The progress bar is passed down so the rib plate step can update it itself.
                DetailEtcPlate(prgBar, nType, stbColm, steelColm, transObj);
            }

            if (!IsDirectShapeMode)
            {
                prgBar.SubStep();
            }
            // The results of the individual steps are not checked, so this method returns 0 in
            // every case.
            return 0;
        }

        /// <summary>
        /// 鉄骨柱スプライス継手作成
        /// </summary>
        /// <param name="nType">0=柱、それ以外=間柱</param>
        public virtual int DetailColumnSpliceJoint(int nType, CCalStbColumnCLI stbColm, SteelColm steelColm, Transaction transObj = null)
        {
            bool ret;
            // The symbol type name is stored in the splice info and appears in the error messages
            // below.
            string symbolName = steelColm.GetSymbolTypeName();

            ElementId parentId = steelColm.FamilyInstance.Id;
            // A missing SplicePlate1 family definition stops both ends before any joint is read,
            // and the method returns 1.
            SteelDefine.FamilyDefine define = SteelDefine.Instance.GetFamilyDefine(SteelDefine.FamilyKind.SplicePlate1);
            if (define == null)
            {
                LogTrace(true, SteelLogOut.HeaderSplice, "スプライスプレートのファミリ定義取得に失敗しました。");
                return 1;
            }

            //対象に取得する継手の有無は継手開始・終端の拡張データから取得する
            int[] jntInfo = new int[2];
            XYZ[] jntpos = new XYZ[2];
            //柱フランジ板厚
            double[] ars = new double[6];
            double flangeThickness;

            // Index 0 is the start end and index 1 the end end. A non-zero jntInfo entry means
            // that end has a joint, and jntpos holds its position.
            steelColm.GetJointInfo(ref jntInfo, ref jntpos);
            // The first of the six section values is passed to the splice info as the flange
            // thickness.
            steelColm.GetParamSteelSize(ref ars, 1);

            flangeThickness = ars[0];
            for (int index = 0; index < 2; index++)
            {
                if (jntInfo[index] != 0)	// 継手ID有り
                {
                    CCalStbExtPropertyCLI cExtProperty = null;

                    // The start end reads ID_SPL_START and the other end reads ID_SPL_END. When
                    // the property is missing, that end is skipped silently.
                    if (index == 0)
                    {
                        cExtProperty = ((CCalStbElementCLI)stbColm).GetExtProperty(SteelCommonConst.ExtPropertyKey.ID_SPL_START, SteelCommandBase.m_sStbExtIdentifier);
                    }
                    else
                    {
                        cExtProperty = ((CCalStbElementCLI)stbColm).GetExtProperty(SteelCommonConst.ExtPropertyKey.ID_SPL_END, SteelCommandBase.m_sStbExtIdentifier);
                    }


                    if (cExtProperty != null)
                    {
                        int nJointId = cExtProperty.GetIntValue();
                        CCalStbJointCLI stbJoint = GetStbJoint(nJointId);

                        // 有効ボルト領域の取得
                        double[] bolt_amount = new double[3];
                        // 回転体要素で処理を行う場合はその部材で最も全ボルト本数が多いスプライス継手から
                        // ボルト長さを取得し回転体のスプライス継手のボルト長さにするため、
                        // ボルト長さを取得しておく
                        if (IsDirectShapeMode)
                        {
                            // Outside direct shape mode, bolt_amount is passed on with all three
                            // entries at zero.
                            steelColm.GetSpliceBoltBaseLength(ref bolt_amount, index);
                        }

                        // prevSpliceType is reset to -1 for each end, so no splice type carries
                        // over from the start end to the other end.
                        int prevSpliceType = -1;
                        // Columns always pass 1 as the span count, whereas girders pass the count
                        // read from their joint info.
                        SteelSpliceJoint.SpliceJointInfo pJoint_info =
                                    CreateSpliceJointInfo(ref prevSpliceType, 1, index,
                                    nJointId, symbolName, flangeThickness, bolt_amount, stbJoint, transObj);

                        // The host id ties the splice info to this column's element.
                        pJoint_info.HostElementId = parentId;
                        pJoint_info.ListName = stbJoint.GetName();

                        SubTransaction trans = new SubTransaction(DbDoc);
                        try
                        {
                            trans.Start();
                            string sMsg;
                            // 鉄骨柱スプライス部材クラスのオブジェクトを生成する
                            SteelSpliceJoint steelSpliceJoint = new SteelSpliceJoint();
                            try
                            {
                                // Direct shape mode and instance mode both place the joint at
                                // jntpos for this end. A false result commits nothing, logs
                                // nothing and moves on to the next end.
                                if (IsDirectShapeMode)
                                {
                                    ret = steelSpliceJoint.CreateDirectShapeC(DbDoc, steelColm, (int)index, jntpos[index], pJoint_info, transObj);
                                }
                                else
                                {
                                    ret = steelSpliceJoint.CreateInstanceC(DbDoc, steelColm, (int)index, jntpos[index], pJoint_info);
                                }
                                // 作成成功
                                if (ret)
                                {
                                    // サブトランザクションを確定する（親トランザクションのcommitは呼出側で処理する）
                                    trans.Commit();


                                    SteelAssemblyManager.BUZAI buzai;
                                    // A splice made for nType 0 is grouped under COLUMN, and any
                                    // other nType is grouped under POST.
                                    if (nType == 0)
                                    {
                                        buzai = SteelAssemblyManager.BUZAI.COLUMN;
                                    }
                                    else
                                    {
                                        buzai = SteelAssemblyManager.BUZAI.POST;
                                    }
                                    AssemblyMgr.AddSplJoint(buzai, steelSpliceJoint);
                                }
                            }
                            catch
                            {
                                // The rollback runs only when no outer transaction was given. The
                                // method then logs the position and returns 1, so a failure at the
                                // start end leaves the other end unbuilt.
                                if (transObj == null)
                                {
                                    trans.RollBack();
                                }
                                sMsg = Properties.Resources.IMP_SPL_ERR1;
                                LogTrace(true, SteelLogOut.HeaderSplice, sMsg, new object[] { "柱", steelColm.FamilyInstance.Id, symbolName, jntpos[index].X, jntpos[index].Y, jntpos[index].Z });
                                return 1;
                            }
                        }
                        finally
                        {
                            // The finally block disposes the subtransaction on every path,
                            // including the early return in the catch block.
                            if (trans != null)
                            {
                                trans.Dispose();
                            }
                        }
                    }
                }
            }
            // Reaching here means neither end threw, though an end may still have produced no
            // joint.
            return 0;
        }


        /// <summary>
        /// CS構造部材のファミリインスタンスの生成（鉄骨梁ブロック・パネルゾーン・プレート等）
        /// </summary>
        /// <param name="nType">階の種類</param>
        /// <returns></returns>
        public int DetailGirder(RvTreadProgressBar prgBar, int nType, CCalStbGirderCLI stbGirder, SteelGirder steelGirder, Transaction transObj = null)
        {
            string sOrigProgressMsg;
            sOrigProgressMsg = prgBar.Message;
            // This edge message is replaced by the splice message when flag 9 is set.
            prgBar.Message = sOrigProgressMsg + Properties.Resources.IMP_PROG_EDGE;

            //スプライス継手
            if (EditCreateFlagMgr.Get(9))
            {
                // Flags 9, 10 and 11 gate, in this order, the splice, gusset and small plate steps
                // of this method.
                prgBar.Message = sOrigProgressMsg + Properties.Resources.IMP_PROG_JNT_SPL;
                DetailGirderSpliceJoint(nType, stbGirder, steelGirder, transObj);
            }

            if (!IsDirectShapeMode)
            {
                prgBar.SubStep();
            }

            //下端部ガセットプレート
            if (EditCreateFlagMgr.Get(10))
            {
                prgBar.Message = sOrigProgressMsg + Properties.Resources.IMP_PROG_JNT_GPL;
                // Girder calls add 10 to nType before passing it on, while columns pass it
                // unchanged. A beam with nType 1 therefore reaches DetailGussetJoint as 11.
                DetailGussetJoint(nType + 10, stbGirder, steelGirder, SteelSystemCommon.ParamKey.NAMING_BEAM_GPL, transObj);
            }

            if (!IsDirectShapeMode)
            {
                prgBar.SubStep();
            }
            //鉄骨小物プレートの生成
            if (EditCreateFlagMgr.Get(11))
            {
                prgBar.Message = sOrigProgressMsg + Properties.Resources.IMP_PROG_RIB;


                // The same offset of 10 is applied here, so DetailEtcPlate can tell girder calls
                // from column calls.
                DetailEtcPlate(prgBar, nType + 10, stbGirder, steelGirder, transObj);
            }

            // Girders advance the progress bar three times per call outside direct shape mode.
            if (!IsDirectShapeMode)
            {
                prgBar.SubStep();
            }

            return 0;
        }


        /// <summary>
        /// 鉄骨梁スプライス継手作成
        /// </summary>
        /// <param name="nType">0=大梁、1=小梁</param>
        public virtual int DetailGirderSpliceJoint(int nType, CCalStbGirderCLI stbGirder, SteelGirder steelGirder, Transaction transObj = null)
        {
            LogTraceDebug(SteelLogOut.HeaderSplice, "梁スプライス継手作成 CST要素ID[{0}] ファミリインスタンスID[{1}]",
                                                    stbGirder.GetId(), steelGirder.FamilyInstance.Id);

            //梁名略称
            string symbolName = steelGirder.GetSymbolTypeName();

            //1スパンの時は継手情報の設定関連を逆にする
            int nLineNum = 0;
            int[] jntInfo = new int[2];
            XYZ[] jntpos = new XYZ[2];
            // nLineNum is the span count. It is passed to CreateSpliceJointInfo and decides
            // whether the lookup below may fall back to the opposite key.
            steelGirder.GetJointInfo(ref nLineNum, ref jntInfo, ref jntpos);

            //梁のスプライスプレート
            SteelDefine.FamilyDefine define = SteelDefine.Instance.GetFamilyDefine(SteelDefine.FamilyKind.SplicePlate1);
            if (define == null)
            {
                LogTrace(true, SteelLogOut.HeaderSplice, "スプライスプレートのファミリ定義取得に失敗しました。");
                return 1;
            }

            //梁フランジ板厚
            double[] ars = new double[6];
            double flangeThickness;
            // Only the first returned value is used, as the flange thickness passed to the splice
            // info.
            steelGirder.GetParamSteelSize(ref ars, 2, 1);
            flangeThickness = ars[0];



            for (int index = 0; index < 2; index++)
            {
                // A zero entry means this end has no joint, and no extension data is read for it.
                if (jntInfo[index] != 0)
                {
                    //拡張属性から継手ID取得
                    CCalStbExtPropertyCLI cExtProperty = null;

                    //１スパン時は[２：終端]、２スパン時は[１：始端]側に入っているため
                    if (index == 0)
                    {
                        cExtProperty = ((CCalStbElementCLI)stbGirder).GetExtProperty(SteelCommonConst.ExtPropertyKey.ID_SPL_START, SteelCommandBase.m_sStbExtIdentifier);
                    }
                    else
                    {
                        cExtProperty = ((CCalStbElementCLI)stbGirder).GetExtProperty(SteelCommonConst.ExtPropertyKey.ID_SPL_END, SteelCommandBase.m_sStbExtIdentifier);
                    }

                    //１スパンの時は[１：始端]、２スパン時は[２：終端]側も駄目なら継手無し
                    if (nLineNum == 1 && cExtProperty == null)
                    {
                        // For a single span, a missing key is retried with the opposite one. Index
                        // 0 tries START then END, and index 1 tries END then START.
                        if (index == 0)
                        {
                            cExtProperty = ((CCalStbElementCLI)stbGirder).GetExtProperty(SteelCommonConst.ExtPropertyKey.ID_SPL_END, SteelCommandBase.m_sStbExtIdentifier);
                        }
                        else
                        {
                            cExtProperty = ((CCalStbElementCLI)stbGirder).GetExtProperty(SteelCommonConst.ExtPropertyKey.ID_SPL_START, SteelCommandBase.m_sStbExtIdentifier);
                        }
                    }
                    //継手情報があった場合に継手クラスを生成
                    if (cExtProperty != null)
                    {
                        int nJointId = cExtProperty.GetIntValue();
                        CCalStbJointCLI stbJoint = GetStbJoint(nJointId);

                        // 有効ボルト領域の取得
                        double[] bolt_amount = new double[3];
                        // 回転体要素で処理を行う場合はその部材で最も全ボルト本数が多いスプライス継手から
                        // ボルト長さを取得し回転体のスプライス継手のボルト長さにするため、
                        // ボルト長さを取得しておく
                        if (IsDirectShapeMode)
                        {
                            steelGirder.GetSpliceBoltBaseLength(ref bolt_amount, index);
                        }

                        // prevSpliceType is reset for each end, as in the column version.
                        int prevSpliceType = -1;
                        SteelSpliceJoint.SpliceJointInfo pJoint_info =
                                    CreateSpliceJointInfo(ref prevSpliceType, nLineNum, index,
                                    nJointId, symbolName, flangeThickness, bolt_amount, stbJoint, transObj);
                        pJoint_info.HostElementId = steelGirder.FamilyInstance.Id;
                        pJoint_info.ListName = stbJoint.GetName();

                        using (SubTransaction trans = new SubTransaction(DbDoc))
                        {
                            trans.Start();
                            string sMsg;
                            // 鉄骨梁スプライス部材クラスのオブジェクトを生成する
                            SteelSpliceJoint steelSpliceJoint = new SteelSpliceJoint();

                            try
                            {
                                int ret;
                                if (IsDirectShapeMode)
                                {
                                    SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderSplice, "スプライス継手 CreateDirectShapeG 開始");
                                    // The debug trace around the call brackets the direct shape
                                    // creation for timing in the log.
                                    ret = steelSpliceJoint.CreateDirectShapeG(DbDoc, steelGirder, index, jntpos[index], pJoint_info, transObj);
                                    SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderSplice, "スプライス継手 CreateDirectShapeG 終了");
                                }
                                else
                                {
                                    ret = steelSpliceJoint.CreateInstanceG(DbDoc, steelGirder, index, jntpos[index], pJoint_info);
                                }

                                // 左右のボルトがはみ出していたか
                                if (ret == 0 || ret == 1)
                                {
                                    // ret 1 still counts as success: the IMP_SPL_ERR2 warning
                                    // about bolts running past the sides is logged, but the joint
                                    // is committed and registered as usual.
                                    if (ret == 1)
                                    {
                                        sMsg = Properties.Resources.IMP_SPL_ERR2;
                                        LogTrace(true, SteelLogOut.HeaderSplice, sMsg, new object[] { "梁", steelGirder.FamilyInstance.Id, symbolName, jntpos[index].X, jntpos[index].Y, jntpos[index].Z });
                                    }
                                    // サブトランザクションを確定する（親トランザクションのcommitは呼出側で処理する）
                                    SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderSplice, "スプライス継手 trans.commit 開始");
                                    trans.Commit();
                                    SteelCommonFuncs.LogDebugTrace(SteelLogOut.HeaderSplice, "スプライス継手 trans.commit 終了");

                                    SteelAssemblyManager.BUZAI buzai;
                                    // A splice made for nType 0 is grouped under GIRDER, and any
                                    // other nType is grouped under BEAM.
                                    if (nType == 0)
                                    {
                                        buzai = SteelAssemblyManager.BUZAI.GIRDER;
                                    }
                                    else
                                    {
                                        buzai = SteelAssemblyManager.BUZAI.BEAM;
                                    }
                                    AssemblyMgr.AddSplJoint(buzai, steelSpliceJoint);
                                }
                                else
                                {
                                    // subTransの場合はrollbackは呼出側で処理する
                                    if (transObj == null)
                                    {
                                        // The rollback runs only when there is no outer
                                        // transaction. Any ret other than 0 or 1 then logs
                                        // IMP_SPL_ERR1 and returns 5, leaving the remaining end
                                        // unprocessed.
                                        trans.RollBack();
                                    }
                                    sMsg = Properties.Resources.IMP_SPL_ERR1;
                                    LogTrace(true, SteelLogOut.HeaderSplice, sMsg, new object[] { "梁", steelGirder.FamilyInstance.Id, symbolName, jntpos[index].X, jntpos[index].Y, jntpos[index].Z });
                                    return 5;
                                }
                            }
                            catch (Exception e)
                            {
                                // subTransの場合はrollbackは呼出側で処理する
                                if (transObj == null)
                                {
                                    trans.RollBack();
                                }
                                LogTrace(true, SteelLogOut.HeaderSplice, "スプライス継手作成に失敗しました。梁タイプ名[{0}] (例外:{1})", new object[] { symbolName, e.Message });
                                // An exception returns the integer value of Result.Failed, which
                                // sets it apart from the 5 used for a failed creation result.
                                return (int)Result.Failed;
                            }
                            finally
                            {
                                if (transObj == null)
                                {
                                    trans.Dispose();
                                }
                            }
                        }
                    }
                }
            }

            // Reaching here means every present end either committed or was skipped.
            return 0;
        }

        /// <summary>
        /// 対象要素のパネルゾーンが作成済みかの判定用
        /// </summary>
        public virtual void IsPanelZone()
        {
            // The list is built once. Later calls return at once, so it reflects SelectElemList as
            // it stood at the first call.
            if (ArrangePZElemList != null)
            {
                return;
            }

            ArrangePZElemList = new List<ElementId>();
            CCalStbExtPropertyCLI cExtPropPz = null;
            CCalStbColumnCLI StbColm;
            foreach (ElementId elementId in SelectElemList)
            {
                GetStbColumn(out StbColm, elementId);
                if (StbColm != null)
                {
                    cExtPropPz = StbColm.GetExtProperty(SteelCommonConst.ExtPropertyKey.ID_PZ, SteelCommandBase.m_sStbExtIdentifier);
                    if (cExtPropPz != null)
                    {
                        // A column is listed only when its ID_PZ extension property exists and
                        // holds a positive value.
                        if (cExtPropPz.GetIntValue() > 0)
                        {
                            ArrangePZElemList.Add(elementId);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 対象要素のパネルゾーンが作成済みかの判定用
        /// </summary>
        public virtual void IsPanelZone(ElementId judgeElmId, out bool isSt, out bool isEn)
        {
            // Builds ArrangePZElemList on first use, because both branches below scan it.
            IsPanelZone();

            isSt = false;
            isEn = false;
            XYZ stPoint, enPoint;
            CCalStbColumnCLI StbColm = null;
            // An id that does not resolve to a FamilyInstance leaves both flags false.
            FamilyInstance familyInstance = DbDoc.GetElement(judgeElmId) as FamilyInstance;
            if (familyInstance == null)
            {
                return;
            }
            GetStbColumn(out StbColm, judgeElmId);
            // An element with no STB column is treated as a girder. Its start and end points are
            // matched against the end points of the listed columns.
            if (StbColm == null)
            {
                SteelGirder sSteelGirder = new SteelGirder(familyInstance);
                if (sSteelGirder == null)
                {
                    return;
                }
                // A girder without analytical end points leaves both flags false.
                if (!sSteelGirder.GetAnalyticalPoint(out stPoint, out enPoint, true))
                {
                    return;
                }
                foreach (ElementId stbColmId in ArrangePZElemList)
                {
                    FamilyInstance familyInstance2 = DbDoc.GetElement(stbColmId) as FamilyInstance;
                    if (familyInstance2 != null)
                    {
                        SteelColm steelColm = new SteelColm(familyInstance2);
                        if (steelColm != null)
                        {
                            XYZ ColmStPoint, ColmEnPoint;
                            if (steelColm.GetAnalyticalPoint(out ColmStPoint, out ColmEnPoint, true))
                            {
                                // Only the column's end point is compared, so the girder is
                                // matched against column tops that carry a panel zone.
                                if (ArrangePanelZoneAlw.IsConnected(ColmEnPoint, stPoint))
                                {
                                    isSt = true;
                                }
                                if (ArrangePanelZoneAlw.IsConnected(ColmEnPoint, enPoint))
                                {
                                    isEn = true;
                                }
                                // The scan stops once both girder ends have matched.
                                if (isSt && isEn)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
                return;
            }
            // A column that is itself listed has a panel zone at its end, which sets isEn.
            if (ArrangePZElemList.Contains(judgeElmId))
            {
                isEn = true;
            }

            // A column with a base plate element id in its extension data returns here, so isSt
            // stays false.
            CCalStbExtPropertyCLI cExtPropBase = ((CCalStbElementCLI)StbColm).GetExtProperty(SteelCommonConst.ExtPropertyKey.BPL_ELEMENT_ID, SteelCommandBase.m_sStbExtIdentifier);
            if (cExtPropBase != null)
            {
                return;
            }
            SteelColm steelColmSt = new SteelColm(familyInstance);
            if (!steelColmSt.GetAnalyticalPoint(out stPoint, out enPoint, true))
            {
                return;
            }

            foreach (ElementId stbColmId in ArrangePZElemList)
            {
                // The column skips itself, so its start can only match the end of another listed
                // column below it.
                if (judgeElmId != stbColmId)
                {
                    FamilyInstance familyInstance2 = DbDoc.GetElement(stbColmId) as FamilyInstance;
                    if (familyInstance2 != null)
                    {
                        SteelColm steelColm = new SteelColm(familyInstance2);
                        if (steelColm != null)
                        {
                            XYZ ColmStPoint, ColmEnPoint;
                            if (steelColm.GetAnalyticalPoint(out ColmStPoint, out ColmEnPoint, true))
                            {
                                if (ArrangePanelZoneAlw.IsConnected(ColmEnPoint, stPoint))
                                {
                                    isSt = true;
                                }
                                // The first listed column whose end meets this column's start sets
                                // isSt and ends the search.
                                if (isSt)
                                {
                                    return;
                                }
                            }
                        }
                    }
                }
            }
        }

        public virtual bool IsPzArrangement(ElementId judgeId, out bool bSt, out bool bEn)
        {
            // Scans every created detail's stored record for ones hosted on judgeId. It returns
            // true when any panel zone or column gusset record with nType 1 exists, and reports
            // which ends it covers.
            bool bRet = false;
            bSt = false;
            bEn = false;
            string strType = string.Empty;
            string strNotuse = string.Empty;
            int nEdge = 0;
            int nType = 0;

            // 内部で作成したElementId一覧にあるか判定
            foreach (ElementId elemId in CreatedDetailId)
            {
                ElementId registId = null;
                // The stored record gives the host id, type prefix, edge and type of each created
                // detail.
                SteelCommonFuncs.GetDetailStorage(DbDoc, elemId, out registId, out strType, out strNotuse, out nEdge, out nType);

                if (registId != judgeId)
                {
                    continue;
                }

                // Only records with the PZ or CGJ prefix and nType 1 count. Among these, nEdge 0
                // marks the start and nEdge 1 the end; any other nEdge still sets the result
                // without marking an end.
                if (strType == AssemblyMgr.PrefixPZ || strType == AssemblyMgr.PrefixCGJ)
                {
                    if (nType == 1)
                    {
                        if (nEdge == 0)
                        {
                            bSt = true;
                        }
                        else if (nEdge == 1)
                        {
                            bEn = true;
                        }
                        bRet = true;
                        // Once both ends are marked, no later record can change the outcome, so
                        // the scan returns early.
                        if (bSt && bEn)
                        {
                            return bRet;
                        }
                    }
                }
            }
            return bRet;
        }

        /// <summary>
        /// 柱パネルゾーンに梁が接合されているかの確認
        /// </summary>
        /// <param name="steelColm">対象要素</param>
        /// <param name="steelColmUp">上階要素</param>
        /// <returns>判定結果</returns>
        public int IsColumnPanelzone(SteelColm steelColm, ref SteelColm steelColmUp)
        {
            // nRet starts at 1, and every early exit below that does not set 0 returns it
            // unchanged.
            int nRet = 1;

            // パネルゾーンを作成するか
            if (!IsBuzaiEdit(steelColm.FamilyInstance.Id, 1))
            {
                // A column not selected for panel zone editing returns 0 before any geometry is
                // read.
                return 0;
            }

            // 区間が０の場合は処理しない
            XYZ jointpos_0, jointpos_1;

            // Missing analytical points are logged and return 1.
            if (!steelColm.GetAnalyticalPoint(out jointpos_0, out jointpos_1))
            {
                LogTrace(false, SteelLogOut.HeaderPz, Properties.Resources.EXP_ANALYSYS_ERR, steelColm.FamilyInstance.Id.ToString());
                return nRet;
            }

            // A column whose two analytical points coincide has no length and returns 0.
            if (RvGeomFuncs.IsZero(jointpos_0.DistanceTo(jointpos_1)))
            {
                return 0;
            }

            // 柱角度
            XYZ colmVector;
            Line colmMemberLine = Line.CreateBound(jointpos_0, jointpos_1);
            // The unit direction of the column is compared with each candidate upper column below.
            colmVector = RvGeomFuncs.GetNormalVector(jointpos_0, jointpos_1);

            // 柱要素材と、マテリアル
            string strName = steelColm.GetSecSteelName(m_stb);
            // A null or empty section name is logged and returns 1.
            if (strName == null || strName == "")
            {
                LogTrace(false, SteelLogOut.HeaderPz, Properties.Resources.EXP_ANALYSYS_ERR, steelColm.FamilyInstance.Id.ToString());
                return nRet;
            }
            string prefix = SteelSystemCommon.Instance.GetParamValue(SteelSystemCommon.ParamKey.MATERIAL_PREFIX);
            string suffix = SteelSystemCommon.Instance.GetParamValue(SteelSystemCommon.ParamKey.MATERIAL_SUFFIX);
            // The material names at indexes 0 and 1 are built with the configured prefix and
            // suffix, so they match the same forms read from each upper column candidate.
            string strNameMatFlg = steelColm.GetMaterialName(0, prefix, suffix);
            string strNameMatW = steelColm.GetMaterialName(1, prefix, suffix);

            bool bRetValue = false;

            // 上階
            foreach (FamilyInstance fi in ListColumnElems)
            {
                // UperColumn要素が判定対象の柱要素と同一ならスキップ
                if (fi.Id != steelColm.FamilyInstance.Id) {
                    // In single panel zone mode, only columns in TargetElemList can count as the
                    // upper column.
                    if (ProcessMode == enProcessMode.SingleCreatePanelZone)
                    {
                        if (!TargetElemList.Contains(fi.Id))
                        {
                            continue;
                        }
                    }
                    XYZ jp_0, jp_1;
                    SteelColm upColm = new SteelColm(fi);
                    if (!upColm.GetAnalyticalPoint(out jp_0, out jp_1))
                    {
                        continue;
                    }
                    if (!RvGeomFuncs.IsZero(jp_0.DistanceTo(jp_1)))
                    {
                        try
                        {
                            // The test checks this column's end point against the candidate's
                            // segment. An exception counts as not connected, and the loop moves
                            // on.
                            if (!IsColumnConnect(jointpos_1, jp_0, jp_1, false))
                            {
                                continue;
                            }
                        }
                        catch
                        {
                            continue;
                        }
                        XYZ uperVector;
                        uperVector = RvGeomFuncs.GetNormalVector(jp_0, jp_1);
                        // steelColmUp is set for every connected candidate before the match test,
                        // so on return it holds the last connected column checked, whether it
                        // matched or not.
                        steelColmUp = new SteelColm(fi);

                        // A match needs collinear axes, so the absolute dot product must equal 1
                        // (for example (0,0,1)·(0,0,1) = 1). It also needs the same section name
                        // and the same materials at both indexes.
                        if ((RvGeomFuncs.CompareDouble(Math.Abs(colmVector.DotProduct(uperVector)), 1.0) == 0)
                            && (strName == upColm.GetSecSteelName(m_stb))
                            && (strNameMatFlg == upColm.GetMaterialName(0, prefix, suffix))
                            && (strNameMatW == upColm.GetMaterialName(1, prefix, suffix)))
                        {
                            bRetValue = true;
                            break;
                        }
                    }
                }
            }
            // Without a matching upper column the method returns 1.
            if (!bRetValue)
            {
                return nRet;
            }

            // In single panel zone mode a match alone is enough, and the girder release check is
            // skipped.
            if (ProcessMode == enProcessMode.SingleCreatePanelZone)
            {
                return nRet;
            }

            // 接合チェック
            SteelDefine.FamilyDefine define = SteelDefine.Instance.GetFamilyDefine(steelColm.FamilyInstance);
            // A column with no family definition returns 1.
            if (define == null)
            {
                return nRet;
            }
            // H-section columns return 1 without the release check, so girder releases are
            // inspected only for other section families.
            if (define.IsSecH())
            {
                return nRet;
            }
            bool bActive = false;
            foreach (FamilyInstance fi in ListGirderElems)
            {
                XYZ stpoint, enpoint;
                SteelGirder steelGirder = new SteelGirder(fi);
                // Girders without analytical points are skipped.
                if (steelGirder.GetAnalyticalPoint(out stpoint, out enpoint))
                {
                    bool bStart = false;
                    // The girder's start point is tested against the column line first, and the
                    // end point only when the start does not lie on it.
                    if (RvGeomFuncs.IsLineOnPoint(colmMemberLine, stpoint, RvGeomFuncs.AlwAnalysis))
                    {
                        bStart = true;
                    }
                    // 今回は剛端を見るので始端終端どちらかさえわかっていればいい
                    if (bStart || RvGeomFuncs.IsLineOnPoint(colmMemberLine, enpoint, RvGeomFuncs.AlwAnalysis))
                    {
                        double dDistanceFromColm = 0.0;
                        if (bStart)
                        {
                            dDistanceFromColm = jointpos_1.DistanceTo(stpoint);
                        }
                        else
                        {
                            dDistanceFromColm = jointpos_1.DistanceTo(enpoint);
                        }
                        // The distance from the column top to the girder end is converted to
                        // millimetres. With a LevelAlw of 50, a girder end 30 mm from the top is
                        // inspected and one 80 mm away is ignored.
                        dDistanceFromColm = RvGeomFuncs.FeetToMm(dDistanceFromColm);
                        // 上限値に満たない
                        ReleaseType releaseStart, releaseEnd;
                        // Only girder ends within LevelAlw whose release data can be read are
                        // inspected.
                        if (RvGeomFuncs.CompareDouble(dDistanceFromColm, SteelDetailOption.Instance.LevelAlw, RvGeomFuncs.AlwPnt) <= 0
                            && steelGirder.GetAnalyticalRelease(out releaseStart, out releaseEnd))
                        {
                            // 端部の解放条件
                            ReleaseType rel = releaseStart;
                            if (!bStart)
                            {
                                rel = releaseEnd;
                            }
                            // A UserDefined release at the touching end sets 0, is logged, and
                            // stops the scan, even when an earlier girder already set bActive.
                            if (rel == ReleaseType.UserDefined)
                            {
                                nRet = 0;
                            }
                            else if (rel == ReleaseType.Fixed || rel == ReleaseType.BendingMoment)
                            {
                                // Fixed or BendingMoment at the touching end marks a rigid
                                // connection.
                                bActive = true;
                            }
                            if (nRet == 0)
                            {
                                LogTrace(false, SteelLogOut.HeaderPz, Properties.Resources.IMP_COLM_CONNECT_ERR, steelColm.FamilyInstance.Id);
                                break;
                            }
                        }
                    }
                }
            }
            // 固定か曲げモーメントが見つからなかった場合は明らかに仕口なしだが念のため
            if (!bActive)
            {
                // The debug log is skipped when a UserDefined release has already set 0, because
                // that case was already logged.
                if (nRet != 0)
                {
                    LogTraceDebug(SteelLogOut.HeaderPz, "柱頭に取合う梁端部の解析情報が[固定]または[曲げモーメント]が一つもないため仕口を作成しません。" +
                        "要素ID[{0}]", steelColm.FamilyInstance.Id);
                }
                // Without any Fixed or BendingMoment end near the column top, the result is 0.
                nRet = 0;
            }
            // On this path, 1 means no UserDefined release was met and at least one nearby girder
            // end is Fixed or BendingMoment.
            return nRet;
        }
    }
}
