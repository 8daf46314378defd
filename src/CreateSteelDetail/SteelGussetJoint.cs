/*
 * Holds the plates of one joint and builds them in the Revit document as either direct shapes or
 * family instances. The main gusset or rib plate goes in GusPL, an optional second plate in
 * GusEtc, and further plates in RibList, each with its bolts. Each gusset builder first runs Init
 * to record the joint type, host id and sort text. It then creates the main plate with bolts, an
 * optional second plate, and finally ribs attached to the main plate. Builders return 0 on success
 * and 1 on failure. GetElementIds later collects the created ids with the naming prefix for each.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace CreateSteelDetail
{
    /// <summary>
    /// 格点(ガセットプレート継手)管理クラス
    /// </summary>
    public class SteelGussetJoint
    {
        /// <summary>
        /// 格点の種類
        /// </summary>
        public enum JointType
        {
            GUSSET,         //!< ガセットプレート
            RIB,            //!< リブプレート
            BRACE_GUS,      //!< ブレースの格点(亀甲継手)
        }

        /// <summary>
        /// 格点の種類
        /// </summary>
        public JointType JntType { get; set; }

        /// <summary>
        /// リブプレート
        /// </summary>
        public List<SteelGussetRibPL> RibList { get; } = new List<SteelGussetRibPL>();

        /// <summary>
        /// 比較値(アセンブリを作成する順に並べるキー)
        /// </summary>
        public string CompText { get; set; }

        /// <summary>
        /// ホスト要素Id
        /// </summary>
        public ElementId HostElementId { get; set; }

        /// <summary>
        /// 作図位置(1:作図位置、2:対応位置)
        /// </summary>
        public int CreatePosition { get; set; }

        /// <summary>
        /// ガセットプレート(ボルトを含む)
        /// </summary>
        public SteelGussetRibPL GusPL { get; set; }

        /// <summary>
        /// ガセット以外の板(添え板等)
        /// </summary>
        public SteelGussetRibPL GusEtc { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SteelGussetJoint()
        {
            // Defaults before any builder runs, so GetElementIds on a fresh object returns an
            // empty list.
            CompText = string.Empty;
            HostElementId = null;
            CreatePosition = 1;
            GusPL = null;
            GusEtc = null;
        }

        /// <summary>
        /// 格点を構成する要素のIDを取得する
        /// </summary>
        /// <param name="dicTypePrefix">[out]要素毎のタイプ名の接頭辞</param>
        /// <param name="dbDoc">ドキュメント(ホスト部材の種類からガセットの接頭辞を決める)</param>
        /// <returns>要素IDリスト</returns>
        public IList<ElementId> GetElementIds(ref Dictionary<ElementId, string> dicTypePrefix, Document dbDoc)
        {
            // Plates are visited in the order main gusset, second plate, then RibList, and each
            // plate is followed by its bolts, so ids come back in that order.
            IList<ElementId> elementIds = new List<ElementId>();
            // 返す要素の接頭辞だけを持つ
            dicTypePrefix.Clear();

            // The gusset prefix depends on the type of the element found from HostElementId, so a
            // builder must have set that id. Without it the beam key is used.
            string prefixGpl = SteelSystemCommon.Instance.GetParamValue(GetGussetNamingKey(dbDoc));
            string prefixEtc = SteelSystemCommon.Instance.GetParamValue(SteelSystemCommon.ParamKey.NAMING_PLT);
            string prefixBolt = SteelSystemCommon.Instance.GetParamValue(SteelSystemCommon.ParamKey.NAMING_HTB);

            // Bolts on every plate take the NAMING_HTB prefix, whichever plate they belong to.
            AddPlateIds(GusPL, prefixGpl, prefixBolt, elementIds, dicTypePrefix);
            AddPlateIds(GusEtc, prefixEtc, prefixBolt, elementIds, dicTypePrefix);
            string prefixRib = SteelSystemCommon.Instance.GetParamValue(SteelSystemCommon.ParamKey.NAMING_RIB);
            foreach (SteelGussetRibPL rib in RibList)
            {
                // Everything in RibList takes the rib prefix, including the second splice plate
                // added by the cross-section builder.
                AddPlateIds(rib, prefixRib, prefixBolt, elementIds, dicTypePrefix);
            }
            return elementIds;
        }

        /// <summary>
        /// ガセットプレート一枚(ボルト付き)のダイレクトシェイプを作成する
        /// </summary>
        /// <param name="rvtDoc">ドキュメント</param>
        /// <param name="toriSteel">取付け先の部材</param>
        /// <param name="steelElem">継手の部材</param>
        /// <param name="nPos">部材の端部(0:始端 1:終端)</param>
        /// <param name="info">ガセットの生成情報</param>
        /// <param name="ribInfos">リブプレートの生成情報(null可)</param>
        /// <param name="etcInfo">添え板の生成情報(null:情報の添え板)</param>
        /// <param name="bNoBolt">ボルトを作成しない場合true</param>
        /// <returns>0:正常 1:作成できない</returns>
        public int CreateDirectShapeGusset1(Document rvtDoc, RvSteel.RvSteel toriSteel, RvSteel.RvSteel steelElem, int nPos,
            SteelGussetRibPL.GussetRibInfo info, List<SteelGussetRibPL.GussetRibInfo> ribInfos, SteelGussetRibPL.GussetRibInfo etcInfo = null, bool bNoBolt = false)
        {
            // Init fails only for null info, and the || stops before any plate is made. bNoBolt is
            // inverted into the bolt flag for the main plate.
            if (Init(steelElem, info, JointType.GUSSET) != 0 || CreateMainPlateDS(rvtDoc, info, !bNoBolt) != 0)
            {
                return 1;
            }
            // Rib creation never reports failure, so the result is decided by Init and the main
            // plate.
            return CreateRibsDS(rvtDoc, ribInfos);
        }

        /// <summary>
        /// ガセットプレート(二面せん断、添え板付き)のダイレクトシェイプを作成する
        /// </summary>
        public int CreateDirectShapeGusset2(Document rvtDoc, RvSteel.RvSteel toriSteel, RvSteel.RvSteel steelElem, int nPos,
            SteelGussetRibPL.GussetRibInfo info, List<SteelGussetRibPL.GussetRibInfo> ribInfos, SteelGussetRibPL.GussetRibInfo etcInfo = null)
        {
            if (Init(steelElem, info, JointType.GUSSET) != 0 || CreateMainPlateDS(rvtDoc, info, true) != 0)
            {
                return 1;
            }
            // The splice plate is optional; without a type only the gusset and its ribs are made.
            if (info.SplDsType != null)
            {
                // 添え板はガセットの取付け側の面に重ねる
                GusEtc = new SteelGussetRibPL();
                // The depth offset is half the sum of both thicknesses, which puts the two plates
                // face to face: Thick 9 and SplThick 12 give 10.5 mm.
                XYZ pos = info.ToModel(info.SplPosX, info.SplPosY, (info.Thick + info.SplThick) / 2.0);
                if (GusEtc.CreateDirectShape(rvtDoc, info.SplDsType, info.SplTypeName, pos, info.LocVecX, info.LocVecY, info.SplDsParam) != 0)
                {
                    return 1;
                }
            }
            return CreateRibsDS(rvtDoc, ribInfos);
        }

        /// <summary>
        /// ガセットプレート(BT/CT形式、ハチ付き)のダイレクトシェイプを作成する
        /// </summary>
        public int CreateDirectShapeGussetCT(Document rvtDoc, RvSteel.RvSteel toriSteel, RvSteel.RvSteel steelElem, int nMode, int nPos,
            SteelGussetRibPL.GussetRibInfo info, List<SteelGussetRibPL.GussetRibInfo> ribInfos)
        {
            if (Init(steelElem, info, JointType.GUSSET) != 0 || CreateMainPlateDS(rvtDoc, info, true) != 0)
            {
                return 1;
            }
            // Without PosInfo2 the second plate is centred at the local origin. With no second
            // type, CreateSecondDS does nothing and returns 0.
            if (CreateSecondDS(rvtDoc, info, info.PosInfo2 ?? XYZ.Zero) != 0)
            {
                return 1;
            }
            return CreateRibsDS(rvtDoc, ribInfos);
        }

        /// <summary>
        /// ガセットプレート(二枚取付け)のダイレクトシェイプを作成する
        /// </summary>
        public int CreateDirectShapeGussetDouble(Document rvtDoc, RvSteel.RvSteel toriSteel, RvSteel.RvSteel steelElem, int nPos,
            SteelGussetRibPL.GussetRibInfo info, List<SteelGussetRibPL.GussetRibInfo> ribInfos)
        {
            if (Init(steelElem, info, JointType.GUSSET) != 0 || CreateMainPlateDS(rvtDoc, info, true) != 0)
            {
                return 1;
            }
            // 二枚目は板の間隔だけ法線方向に離す
            if (CreateSecondDS(rvtDoc, info, new XYZ(0.0, 0.0, info.BoundaryLength + info.Thick)) != 0)
            {
                return 1;
            }
            return CreateRibsDS(rvtDoc, ribInfos);
        }

        /// <summary>
        /// ブレースの交差部継手(ハゴイタ・添え板)のダイレクトシェイプを作成する
        /// </summary>
        public int CreateDirectShapeBraceJointCrossSection(Document rvtDoc, RvSteel.RvSteel toriSteel, SteelBrace steelBrace, int nPos,
            SteelGussetRibPL.GussetRibInfo info, List<SteelGussetRibPL.GussetRibInfo> ribInfos)
        {
            if (Init(steelBrace, info, JointType.GUSSET) != 0 || CreateMainPlateDS(rvtDoc, info, true) != 0)
            {
                return 1;
            }
            if (CreateSecondDS(rvtDoc, info, info.PosInfo2 ?? XYZ.Zero) != 0)
            {
                return 1;
            }
            if (info.Spl2DsType != null)
            {
                // 二つ目の添え板はハゴイタからクリアランスだけ離す
                SteelGussetRibPL spl2 = new SteelGussetRibPL();
                // Depth is half the plate thickness, plus the clearance, plus half of Spl2Size:
                // Thick 9, Spl2Clear 2 and Spl2Size 12 give 4.5 + 2 + 6 = 12.5 mm.
                XYZ pos = info.ToModel(0.0, 0.0, info.Thick / 2.0 + info.Spl2Clear + info.Spl2Size / 2.0);
                if (spl2.CreateDirectShape(rvtDoc, info.Spl2DsType, info.Spl2TypeName, pos, info.LocVecX, info.LocVecY, info.Spl2DsParam) != 0)
                {
                    return 1;
                }
                // Kept in RibList because GusEtc already holds the second plate, so this plate is
                // listed and named with the ribs.
                RibList.Add(spl2);
            }
            return CreateRibsDS(rvtDoc, ribInfos);
        }

        /// <summary>
        /// ガセットプレート一枚のファミリインスタンスを作成する(取付け先の部材をホストにする)
        /// </summary>
        public int CreateInstanceGusset1(Document rvtDoc, RvSteel.RvSteel toriSteel, RvSteel.RvSteel steelElem, int nPos,
            SteelGussetRibPL.GussetRibInfo info, List<SteelGussetRibPL.GussetRibInfo> ribInfos, bool bNoBolt = false)
        {
            // Family instance path: the main plate is placed from FamilySymbol and hosted on
            // toriSteel when that member has an instance.
            if (Init(steelElem, info, JointType.GUSSET) != 0 || info.FamilySymbol == null)
            {
                return 1;
            }
            GusPL = new SteelGussetRibPL();
            GusPL.FamilyInstance = PlaceInstance(rvtDoc, info.FamilySymbol, info.Location, info.LocVecX, toriSteel);
            if (GusPL.FamilyInstance == null)
            {
                return 1;
            }
            if (!bNoBolt && info.FamilyBoltSymbol != null)
            {
                // Each bolt position is a UV in the plate plane, placed at local depth 0 with the
                // plate's reference direction.
                foreach (UV uv in info.BoltPositions)
                {
                    SteelBolt bolt = new SteelBolt(PlaceInstance(rvtDoc, info.FamilyBoltSymbol, info.ToModel(uv.U, uv.V, 0.0), info.LocVecX, toriSteel));
                    GusPL.BoltList.Add(bolt);
                }
            }
            return 0;
        }

        /// <summary>
        /// ガセットプレート(二面せん断、添え板付き)のファミリインスタンスを作成する
        /// </summary>
        public int CreateInstanceGusset2(Document rvtDoc, RvSteel.RvSteel toriSteel, RvSteel.RvSteel steelElem, int nPos,
            SteelGussetRibPL.GussetRibInfo info, List<SteelGussetRibPL.GussetRibInfo> ribInfos)
        {
            // Builds the single gusset with bolts first, then adds the splice plate at the same
            // depth offset as the direct-shape version.
            if (CreateInstanceGusset1(rvtDoc, toriSteel, steelElem, nPos, info, ribInfos) != 0)
            {
                return 1;
            }
            if (info.SplFamilySymbol != null)
            {
                GusEtc = new SteelGussetRibPL();
                GusEtc.FamilyInstance = PlaceInstance(rvtDoc, info.SplFamilySymbol,
                    info.ToModel(info.SplPosX, info.SplPosY, (info.Thick + info.SplThick) / 2.0), info.LocVecX, toriSteel);
                if (GusEtc.FamilyInstance == null)
                {
                    return 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// リブプレートのダイレクトシェイプを作成する
        /// </summary>
        /// <param name="rvtDoc">ドキュメント</param>
        /// <param name="hostSteel">リブを取付ける部材</param>
        /// <param name="info">リブの生成情報</param>
        /// <param name="nExtrudFlg">押出し方向フラグ</param>
        /// <param name="nCornerType">隅切りの種類</param>
        /// <param name="trans">トランザクション</param>
        /// <param name="nCreatePosition">作図位置</param>
        /// <returns>0:正常 1:作成できない</returns>
        public int CreateDirectShapeRib(Document rvtDoc, RvSteel.RvSteel hostSteel, SteelGussetRibPL.GussetRibInfo info,
            int nExtrudFlg, int nCornerType, Transaction trans, int nCreatePosition)
        {
            // The rib builders skip Init: the joint type and host id are set directly, and
            // CompText keeps its current value. The rib is kept in GusPL, which is where
            // GetElementIdFromRib reads it.
            JntType = JointType.RIB;
            HostElementId = info.HostElementId;
            GusPL = new SteelGussetRibPL();
            // A null type returns 1 before CreateDirectShape runs. Unlike the gusset path, the
            // caller's transaction is passed through.
            if (info.DsType == null
                || GusPL.CreateDirectShape(rvtDoc, info.DsType, info.Mark, info.Location, info.LocVecX, info.LocVecY, info.DsParam, trans) != 0)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// リブプレートのファミリインスタンスを作成する(リブを取付ける部材をホストにする)
        /// </summary>
        public int CreateInstanceRib(Document rvtDoc, RvSteel.RvSteel hostSteel, SteelGussetRibPL.GussetRibInfo info, int nCreatePosition, bool bFlip)
        {
            JntType = JointType.RIB;
            HostElementId = info.HostElementId;
            if (info.FamilySymbol == null)
            {
                return 1;
            }
            GusPL = new SteelGussetRibPL();
            // bFlip reverses the reference direction used for placement.
            GusPL.FamilyInstance = PlaceInstance(rvtDoc, info.FamilySymbol, info.Location, bFlip ? info.LocVecX.Negate() : info.LocVecX, hostSteel);
            return GusPL.FamilyInstance == null ? 1 : 0;
        }

        /// <summary>
        /// 作成したリブプレートの要素ID(ない場合null)
        /// </summary>
        public ElementId GetElementIdFromRib()
        {
            // A direct shape takes precedence over a family instance. The result is null when
            // neither exists.
            if (GusPL == null)
            {
                return null;
            }
            if (!GusPL.IsDirectShapeNull())
            {
                return GusPL.DirectShapeInstance.Id;
            }
            return GusPL.IsInstanceNull() ? null : GusPL.FamilyInstance.Id;
        }

        private int Init(RvSteel.RvSteel steelElem, SteelGussetRibPL.GussetRibInfo info, JointType type)
        {
            // Null info is the only failure; on success all three fields are set.
            if (info == null)
            {
                return 1;
            }
            JntType = type;
            // A host id given in info wins. Otherwise the joint member's own instance id is used,
            // or null if the member has no instance.
            HostElementId = info.HostElementId ?? (steelElem == null || steelElem.IsInstanceNull() ? null : steelElem.FamilyInstance.Id);
            // Taken from the joint member's type name; empty when the member has no instance.
            CompText = (steelElem == null || steelElem.IsInstanceNull()) ? string.Empty : steelElem.GetSymbolTypeName();
            return 0;
        }

        /// <summary>
        /// ガセットプレート(反転の場合は板の向きを逆にする)とボルトのダイレクトシェイプを作成する
        /// </summary>
        private int CreateMainPlateDS(Document rvtDoc, SteelGussetRibPL.GussetRibInfo info, bool bBolt)
        {
            if (info.DsType == null)
            {
                return 1;
            }
            GusPL = new SteelGussetRibPL();
            // Only ReversFlg 1 flips the plate's Y direction; any other value keeps it.
            XYZ vecY = info.ReversFlg == 1 ? info.LocVecY.Negate() : info.LocVecY;
            if (GusPL.CreateDirectShape(rvtDoc, info.DsType, info.TypeName, info.Location, info.LocVecX, vecY, info.DsParam) != 0)
            {
                return 1;
            }
            // With bBolt false or no bolt type, the plate is still a success and has no bolts.
            if (!bBolt || info.DsBoltType == null)
            {
                return 0;
            }
            // The bolt axis is MountVec when it is given, otherwise the plate normal LocVecZ.
            XYZ axis = info.MountVec ?? info.LocVecZ;
            foreach (UV uv in info.BoltPositions)
            {
                SteelBolt bolt = new SteelBolt();
                // A bolt that fails returns 1 at once and is not added. Bolts built before it stay
                // in BoltList.
                if (bolt.CreateDirectShape(rvtDoc, info.DsBoltType, info.BoltName, info.ToModel(uv.U, uv.V, 0.0),
                        info.LocVecX, info.LocVecY, axis, info.DsBoltParam, true) != 0)
                {
                    return 1;
                }
                GusPL.BoltList.Add(bolt);
            }
            return 0;
        }

        /// <summary>
        /// 二つ目の板(ハゴイタ・二枚目)を板の座標系の位置(mm)に作成する
        /// </summary>
        private int CreateSecondDS(Document rvtDoc, SteelGussetRibPL.GussetRibInfo info, XYZ localPos)
        {
            // The second plate is optional, so a missing type counts as success.
            if (info.DsType2 == null)
            {
                return 0;
            }
            GusEtc = new SteelGussetRibPL();
            return GusEtc.CreateDirectShape(rvtDoc, info.DsType2, info.DsTypeName2, info.ToModel(localPos.X, localPos.Y, localPos.Z),
                info.LocVecX, info.LocVecY, info.DsParam2);
        }

        /// <summary>
        /// Ribs are built against GusPL, so this must run after the main plate is made. A null list
        /// is allowed. A rib that fails is left out of RibList, and the method still returns 0.
        /// </summary>
        private int CreateRibsDS(Document rvtDoc, List<SteelGussetRibPL.GussetRibInfo> ribInfos)
        {
            if (ribInfos == null)
            {
                return 0;
            }
            foreach (SteelGussetRibPL.GussetRibInfo ribInfo in ribInfos)
            {
                SteelGussetRibPL rib = new SteelGussetRibPL();
                if (rib.CreateDirectShapePL(rvtDoc, GusPL, ribInfo, 1, 0, null) == 0)
                {
                    RibList.Add(rib);
                }
            }
            return 0;
        }

        /// <summary>
        /// ファミリインスタンスを点(mm)に配置する(取付け先の部材があればホストにする)
        /// </summary>
        private static FamilyInstance PlaceInstance(Document rvtDoc, FamilySymbol symbol, XYZ posMm, XYZ refDir, RvSteel.RvSteel host)
        {
            // Revit requires a symbol to be active before an instance of it can be placed.
            if (!symbol.IsActive)
            {
                symbol.Activate();
            }
            // Without a host member instance the family is placed unhosted.
            Element hostElem = (host == null || host.IsInstanceNull()) ? null : host.FamilyInstance;
            // Positions stay in millimetres until here, where they are converted to Revit's
            // internal feet.
            return rvtDoc.Create.NewFamilyInstance(RvGeom.RvGeomFuncs.MmToFeet(posMm), symbol, refDir, hostElem,
                Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
        }

        /// <summary>
        /// ホスト部材の種類からガセットの命名のキーを決める(柱:柱付き／梁:梁付き／ブレース:ブレース)
        /// </summary>
        private SteelSystemCommon.ParamKey GetGussetNamingKey(Document dbDoc)
        {
            // No document, no host id, or a host that is not a family instance all fall to
            // ModelType.None, which selects the beam key.
            FamilyInstance host = (dbDoc == null || HostElementId == null) ? null : dbDoc.GetElement(HostElementId) as FamilyInstance;
            switch (host == null ? SteelDefine.ModelType.None : SteelDefine.Instance.GetModelType(host))
            {
                case SteelDefine.ModelType.Column:
                    return SteelSystemCommon.ParamKey.NAMING_POST_GPL;
                case SteelDefine.ModelType.Brace:
                    return SteelSystemCommon.ParamKey.NAMING_BRACE_GPL_V;
                default:
                    return SteelSystemCommon.ParamKey.NAMING_BEAM_GPL;
            }
        }

        /// <summary>
        /// 板とそのボルトの要素IDを追加する
        /// </summary>
        private static void AddPlateIds(SteelGussetRibPL plate, string prefixPlate, string prefixBolt,
            IList<ElementId> elementIds, Dictionary<ElementId, string> dicTypePrefix)
        {
            // A null plate adds nothing.
            if (plate == null)
            {
                return;
            }
            // A plate or bolt can carry both a family instance and a direct shape, and each one
            // that exists is added with the same prefix. The dictionary indexer keeps the last
            // prefix if an id repeats.
            if (!plate.IsInstanceNull())
            {
                elementIds.Add(plate.FamilyInstance.Id);
                dicTypePrefix[plate.FamilyInstance.Id] = prefixPlate;
            }
            if (!plate.IsDirectShapeNull())
            {
                elementIds.Add(plate.DirectShapeInstance.Id);
                dicTypePrefix[plate.DirectShapeInstance.Id] = prefixPlate;
            }
            foreach (SteelBolt bolt in plate.BoltList)
            {
                // Null entries in BoltList are skipped.
                if (bolt == null)
                {
                    continue;
                }
                if (!bolt.IsInstanceNull())
                {
                    elementIds.Add(bolt.FamilyInstance.Id);
                    dicTypePrefix[bolt.FamilyInstance.Id] = prefixBolt;
                }
                if (!bolt.IsDirectShapeNull())
                {
                    elementIds.Add(bolt.DirectShapeInstance.Id);
                    dicTypePrefix[bolt.DirectShapeInstance.Id] = prefixBolt;
                }
            }
        }
    }
}
