/*
 * Represents a gusset or rib plate as a SteelPlate and carries the bolts attached to it.
 * FamilySymbolInfo holds a plate's shape key, and IsEqual compares two keys to decide whether they
 * can share one family type. GussetRibInfo is a bag of creation data that callers fill through its
 * constructors and Set methods before placement. The static helpers build family-type parameter
 * dictionaries: they start from GetFamilyParamValue's thickness, width and height entries, then
 * add angle and junction entries, with angles converted from degrees to radians.
 * CreateDirectShapePL places the plate, either as an existing DirectShapeType or as a rectangle
 * extruded from the info's dimensions.
 */
using System;
using Autodesk.Revit.DB;
using RvCommon;

namespace CreateSteelDetail
{
    /// <summary>
    /// ガセット・リブプレートのモデルクラス(矩形の板をダイレクトシェイプで作成する)
    /// </summary>
    public class SteelGussetRibPL : SteelPlate
    {
        /// <summary>
        /// Starts as an empty list, so BoltList is non-null until someone assigns null through the
        /// setter.
        /// </summary>
        private System.Collections.Generic.List<SteelBolt> m_rvBoltList = new System.Collections.Generic.List<SteelBolt>();

        /// <summary>
        /// 板に取り付けるボルトのリスト
        /// </summary>
        public System.Collections.Generic.List<SteelBolt> BoltList
        {
            get { return m_rvBoltList; }
            // Stores the caller's list reference as is, so later changes the caller makes to that
            // list show up here.
            set { m_rvBoltList = value; }
        }

        /// <summary>
        /// ガセット・リブプレートのファミリ(シンボル)情報。同じ形状の継手でタイプを共有するための比較元
        /// </summary>
        public class FamilySymbolInfo : SteelFamilySymbolInfo
        {
            public double Thick { get; set; }               //!< 板厚(mm)
            public double Width { get; set; }               //!< 幅(mm)
            public double Height { get; set; }              //!< 高さ(mm)
            public double SlopeAngle { get; set; }          //!< 傾斜角
            public double EdgeAngle { get; set; }           //!< 端部の角度
            public double JncWidth { get; set; }            //!< 取付け部の幅
            public double JncHeight { get; set; }           //!< 取付け部の高さ
            public double JncPos { get; set; }              //!< 取付け位置
            public double JncPos2 { get; set; }             //!< 取付け位置2
            /// <summary>
            /// -1 means neither edge is single-bevelled; IsEqual treats only the non-negative
            /// values 0 and 1 as real edges that can be mirrored.
            /// </summary>
            public int KatabaFlg { get; set; } = -1;        //!< 片刃の辺 1:上辺 0:下辺 -1:なし(両側)
            public int ReversFlg { get; set; }              //!< 反転して配置する場合1
            public XYZ PosInfo { get; set; }                //!< 配置位置
            public string NamingPrefix { get; set; } = string.Empty;   //!< 符号
            /// <summary>
            /// The setter is private, so only InfoClone swaps in a new list; callers fill the
            /// dimensions with Add, and their order matters because IsEqual compares them by index.
            /// </summary>
            public System.Collections.Generic.List<double> SizeInfo { get; private set; } = new System.Collections.Generic.List<double>();   //!< ハチ等の寸法

            public FamilySymbolInfo(SteelDefine.FamilyKind famKind) : base(famKind)
            {
            }

            /// <summary>
            /// 同じ形状か比較する
            /// </summary>
            /// <returns>0:異なる 1:同じ 2:片刃の辺が逆(反転すると同じ)</returns>
            public int IsEqual(FamilySymbolInfo compObj)
            {
                // Casting to object forces reference comparison, so two different Material objects
                // count as different even if they describe the same material.
                if (FamilyKind != compObj.FamilyKind || (object)PlMaterial != (object)compObj.PlMaterial)
                {
                    return 0;
                }
                // The two arrays must list the same nine properties in the same order, because the
                // loop compares them position by position.
                double[] mine = { Thick, Width, Height, SlopeAngle, EdgeAngle, JncWidth, JncHeight, JncPos, JncPos2 };
                double[] other = { compObj.Thick, compObj.Width, compObj.Height, compObj.SlopeAngle, compObj.EdgeAngle, compObj.JncWidth, compObj.JncHeight, compObj.JncPos, compObj.JncPos2 };
                for (int i = 0; i < mine.Length; i++)
                {
                    // Each dimension may differ by up to AlwPnt and still count as equal; a
                    // difference larger than that in any one of the nine makes the shapes
                    // different.
                    if (System.Math.Abs(mine[i] - other[i]) > RvGeom.RvGeomFuncs.AlwPnt)
                    {
                        return 0;
                    }
                }
                // A length mismatch means the shapes differ, and this check also keeps the next
                // loop from indexing past the end of compObj.SizeInfo.
                if (SizeInfo.Count != compObj.SizeInfo.Count)
                {
                    return 0;
                }
                for (int i = 0; i < SizeInfo.Count; i++)
                {
                    if (System.Math.Abs(SizeInfo[i] - compObj.SizeInfo[i]) > RvGeom.RvGeomFuncs.AlwPnt)
                    {
                        return 0;
                    }
                }
                // Matching flags, including both -1, give 1. A 1 against a 0 gives 2, because
                // mirroring the plate swaps the bevelled edge. A 1 or 0 against -1 gives 0.
                if (KatabaFlg == compObj.KatabaFlg)
                {
                    return 1;
                }
                // 片刃の上辺と下辺は反転すると同じ形状
                return (KatabaFlg >= 0 && compObj.KatabaFlg >= 0) ? 2 : 0;
            }

            /// <summary>
            /// 複製(寸法のリストは別に持つ)
            /// </summary>
            public FamilySymbolInfo InfoClone()
            {
                // MemberwiseClone shares reference-typed members such as PosInfo and PlMaterial
                // between the copy and the original.
                FamilySymbolInfo copy = (FamilySymbolInfo)MemberwiseClone();
                // Gives the copy its own dimension list, so adding to or editing the clone's
                // SizeInfo leaves the original unchanged.
                copy.SizeInfo = new System.Collections.Generic.List<double>(SizeInfo);
                return copy;
            }
        }

        /// <summary>
        /// リブプレートの生成情報
        /// </summary>
        public class GussetRibInfo : ICloneable
        {
            /// <summary>配置点(mm)</summary>
            public XYZ Location { get; set; } = XYZ.Zero;
            /// <summary>板の幅方向</summary>
            public XYZ LocVecX { get; set; } = XYZ.BasisX;
            /// <summary>板の高さ方向</summary>
            public XYZ LocVecY { get; set; } = XYZ.BasisY;
            /// <summary>板の法線(板厚)方向</summary>
            public XYZ LocVecZ { get; set; } = XYZ.BasisZ;
            /// <summary>幅(mm)</summary>
            public double Width { get; set; }
            /// <summary>高さ(mm)</summary>
            public double Height { get; set; }
            /// <summary>板厚(mm)</summary>
            public double Thick { get; set; }
            /// <summary>隅切り寸法(mm)</summary>
            public double CornerCut { get; set; }
            /// <summary>材質</summary>
            public Material Material { get; set; }
            /// <summary>符号</summary>
            public string Mark { get; set; } = string.Empty;
            /// <summary>鉄骨種別</summary>
            public SteelDefine.FamilyKind FamilyKind { get; set; } = SteelDefine.FamilyKind.FamilyKind_Unknown;
            /// <summary>取付ける面の法線</summary>
            public XYZ HostNorm { get; set; }
            /// <summary>ボルトの取付け方向</summary>
            public XYZ MountVec { get; set; }
            /// <summary>振れ角・姿勢角</summary>
            public double SwingAngle { get; set; }
            /// <summary>
            /// Set by the rib constructor together with SwingAngle. The gusset constructor leaves
            /// both angles at 0.
            /// </summary>
            public double PostAngle { get; set; }
            /// <summary>板のタイプ名・ボルトのタイプ名</summary>
            public string TypeName { get; set; } = string.Empty;
            public string BoltName { get; set; } = string.Empty;
            /// <summary>ボルトの材質・位置(板の座標系のmm)・径・長さ・オフセット・作成方法(SteelImport.enBoltType)</summary>
            public Material BoltMaterial { get; set; }
            /// <summary>
            /// Defaults to an empty list, so a rib built with the first constructor still has a
            /// list that can be iterated.
            /// </summary>
            public System.Collections.Generic.List<UV> BoltPositions { get; set; } = new System.Collections.Generic.List<UV>();
            public double BoltDiameter { get; set; }
            public double BoltLength { get; set; }
            public double BoltOffset { get; set; }
            public int BoltAddType { get; set; }
            /// <summary>ダイレクトシェイプのタイプと共有パラメータ(板・ボルト)</summary>
            public DirectShapeType DsType { get; set; }
            public System.Collections.Generic.Dictionary<string, string> DsParam { get; set; }
            public DirectShapeType DsBoltType { get; set; }
            public System.Collections.Generic.Dictionary<string, string> DsBoltParam { get; set; }
            /// <summary>ファミリシンボル(板・ボルト)、ボルトの取付け位置、片刃の辺</summary>
            public FamilySymbol FamilySymbol { get; set; }
            public FamilySymbol FamilyBoltSymbol { get; set; }
            /// <summary>
            /// BoltJointX and BoltJointY are set only by SetFamilyInfoGussetBolt.
            /// </summary>
            public double BoltJointX { get; set; }
            public double BoltJointY { get; set; }
            /// <summary>
            /// Uses the same convention as FamilySymbolInfo.KatabaFlg: -1 for none, 1 for the upper
            /// edge, 0 for the lower edge.
            /// </summary>
            public int KatabaFlg { get; set; } = -1;
            /// <summary>反転して配置する場合1</summary>
            public int ReversFlg { get; set; }
            /// <summary>二つ目の板(ハゴイタ・二枚取付けの板)のタイプ・共有パラメータ・位置(板の座標系のmm)・タイプ名・間隔</summary>
            public DirectShapeType DsType2 { get; set; }
            public System.Collections.Generic.Dictionary<string, string> DsParam2 { get; set; }
            public XYZ PosInfo2 { get; set; }
            public string DsTypeName2 { get; set; } = string.Empty;
            public double BoundaryLength { get; set; }
            /// <summary>添え板(スプライス)のタイプ・共有パラメータ・シンボル・位置・板厚・傾斜・材質・タイプ名</summary>
            public DirectShapeType SplDsType { get; set; }
            public System.Collections.Generic.Dictionary<string, string> SplDsParam { get; set; }
            public FamilySymbol SplFamilySymbol { get; set; }
            public double SplPosX { get; set; }
            public double SplPosY { get; set; }
            public double SplThick { get; set; }
            public double SplSlopeAngle { get; set; }
            public Material SplMaterial { get; set; }
            public string SplTypeName { get; set; } = string.Empty;
            /// <summary>交差部継手の二つ目の添え板のタイプ・共有パラメータ・寸法・クリアランス・ボルト位置・材質・タイプ名</summary>
            public DirectShapeType Spl2DsType { get; set; }
            public System.Collections.Generic.Dictionary<string, string> Spl2DsParam { get; set; }
            public double Spl2Size { get; set; }
            public double Spl2Clear { get; set; }
            public System.Collections.Generic.List<UV> Spl2BoltPositions { get; set; }
            public Material Spl2Material { get; set; }
            public string Spl2TypeName { get; set; } = string.Empty;
            /// <summary>継手の部材(ホスト)と取付け先の要素</summary>
            public ElementId HostElementId { get; set; }
            public ElementId ToriElementId { get; set; }

            /// <summary>
            /// リブプレートの生成情報
            /// </summary>
            public GussetRibInfo(SteelDefine.FamilyKind kind, XYZ location, XYZ vecX, XYZ vecY, XYZ vecZ, XYZ primarilyX, XYZ loadingX,
                double dThick, double dSwingAngle, double dPostAngle, Material material, string sMark)
            {
                // The rib constructor leaves Width, Height, CornerCut and all bolt fields at their
                // defaults, so callers must set the dimensions before calling CreateDirectShapePL.
                // primarilyX is stored as HostNorm and loadingX as MountVec.
                FamilyKind = kind;
                Location = location;
                LocVecX = vecX;
                LocVecY = vecY;
                LocVecZ = vecZ;
                HostNorm = primarilyX;
                MountVec = loadingX;
                Thick = dThick;
                SwingAngle = dSwingAngle;
                PostAngle = dPostAngle;
                Material = material;
                Mark = sMark;
            }

            /// <summary>
            /// ガセットプレート(ボルト付き)の生成情報
            /// </summary>
            public GussetRibInfo(SteelDefine.FamilyKind kind, XYZ location, XYZ vecX, XYZ vecY, XYZ vecZ, XYZ hostNorm, XYZ mountVec,
                double dThick, Material plMaterial, Material boltMaterial, string sTypeName, string sBoltName,
                System.Collections.Generic.List<UV> boltPositions, double dBoltDiameter, double dBoltLength, double dBoltOffset, int nBoltAddType)
            {
                FamilyKind = kind;
                Location = location;
                LocVecX = vecX;
                LocVecY = vecY;
                LocVecZ = vecZ;
                HostNorm = hostNorm;
                MountVec = mountVec;
                Thick = dThick;
                Material = plMaterial;
                BoltMaterial = boltMaterial;
                TypeName = sTypeName;
                // In the bolted-gusset case the mark is the same string as the type name.
                Mark = sTypeName;
                BoltName = sBoltName;
                // A null bolt list is replaced by an empty one. A non-null list is kept by
                // reference, not copied.
                BoltPositions = boltPositions ?? new System.Collections.Generic.List<UV>();
                BoltDiameter = dBoltDiameter;
                BoltLength = dBoltLength;
                BoltOffset = dBoltOffset;
                BoltAddType = nBoltAddType;
            }

            /// <summary>ダイレクトシェイプの板とボルトのタイプを設定する</summary>
            public void SetDsInfoGussetBolt(DirectShapeType dsType, DirectShapeType dsBoltType, System.Collections.Generic.Dictionary<string, string> dsParam,
                System.Collections.Generic.Dictionary<string, string> boltParam, int nReversFlg)
            {
                // ReversFlg is also written by SetFamilyInfoGussetBolt, so whichever of the two
                // runs last decides the value.
                DsType = dsType;
                DsBoltType = dsBoltType;
                DsParam = dsParam;
                DsBoltParam = boltParam;
                ReversFlg = nReversFlg;
            }

            /// <summary>ファミリの板とボルトのシンボルを設定する</summary>
            public void SetFamilyInfoGussetBolt(FamilySymbol symbol, FamilySymbol boltSymbol, double dJointX, double dJointY, int nKatabaFlg, int nReversFlg)
            {
                FamilySymbol = symbol;
                FamilyBoltSymbol = boltSymbol;
                BoltJointX = dJointX;
                BoltJointY = dJointY;
                KatabaFlg = nKatabaFlg;
                ReversFlg = nReversFlg;
            }

            /// <summary>ハゴイタ(ハチ)のタイプを設定する</summary>
            public void SetDsInfoHagoita(DirectShapeType dsType, System.Collections.Generic.Dictionary<string, string> dsParam, XYZ pos, string sName)
            {
                // Uses the same DsType2, DsParam2 and DsTypeName2 slots as SetDsInfoGussetDouble;
                // calling both keeps only the later type. PosInfo2 is set only here.
                DsType2 = dsType;
                DsParam2 = dsParam;
                PosInfo2 = pos;
                DsTypeName2 = sName;
            }

            /// <summary>二枚取付けの二枚目の板のタイプと板の間隔を設定する</summary>
            public void SetDsInfoGussetDouble(DirectShapeType dsType, System.Collections.Generic.Dictionary<string, string> dsParam, double dBoundary, string sName)
            {
                // Overwrites the second-plate slots shared with SetDsInfoHagoita. BoundaryLength,
                // the gap between the two plates, is set only here.
                DsType2 = dsType;
                DsParam2 = dsParam;
                BoundaryLength = dBoundary;
                DsTypeName2 = sName;
            }

            /// <summary>添え板のタイプを設定する</summary>
            public void SetDsInfoSplice(DirectShapeType dsType, System.Collections.Generic.Dictionary<string, string> dsParam, double dPosX, double dPosY, double dThick, Material mat, string sName)
            {
                // Shares SplPosX, SplPosY, SplThick, SplMaterial and SplTypeName with
                // SetFamilyInfoSplice, so the later call wins for those fields.
                SplDsType = dsType;
                SplDsParam = dsParam;
                SplPosX = dPosX;
                SplPosY = dPosY;
                SplThick = dThick;
                SplMaterial = mat;
                SplTypeName = sName;
            }

            /// <summary>交差部継手の二つ目の添え板のタイプを設定する</summary>
            public void SetDsInfoSplice2(DirectShapeType dsType, System.Collections.Generic.Dictionary<string, string> dsParam, double dSize, double dClear,
                System.Collections.Generic.List<UV> boltPositions, Material mat, string sName)
            {
                Spl2DsType = dsType;
                Spl2DsParam = dsParam;
                Spl2Size = dSize;
                Spl2Clear = dClear;
                // Stored as given, with no null-to-empty substitution, so Spl2BoltPositions can be
                // null.
                Spl2BoltPositions = boltPositions;
                Spl2Material = mat;
                Spl2TypeName = sName;
            }

            /// <summary>ファミリの添え板のシンボルを設定する</summary>
            public void SetFamilyInfoSplice(FamilySymbol symbol, double dSlopeAngle, double dPosX, double dPosY, double dThick, Material mat, string sName)
            {
                SplFamilySymbol = symbol;
                SplSlopeAngle = dSlopeAngle;
                SplPosX = dPosX;
                SplPosY = dPosY;
                SplThick = dThick;
                SplMaterial = mat;
                SplTypeName = sName;
            }

            /// <summary>リブのダイレクトシェイプのタイプを設定する</summary>
            public void SetDsInfoRib(DirectShapeType dsType, System.Collections.Generic.Dictionary<string, string> dsParam)
            {
                // Once DsType is non-null, CreateDirectShapePL places this existing type instead
                // of building a rectangle.
                DsType = dsType;
                DsParam = dsParam;
            }

            /// <summary>リブのファミリシンボルを設定する</summary>
            public void SetFamilyInfoRib(FamilySymbol symbol)
            {
                FamilySymbol = symbol;
            }

            /// <summary>板の座標系(mm)の点をモデルの座標(mm)にする</summary>
            public XYZ ToModel(double dX, double dY, double dZ)
            {
                // Maps plate-local millimetres to model millimetres by adding each offset along
                // its axis to Location. For example, with the default axes and Location (100,0,0),
                // the point (10,20,3) becomes (110,20,3). If an axis vector is not unit length,
                // offsets along it are scaled.
                return Location + LocVecX * dX + LocVecY * dY + LocVecZ * dZ;
            }

            /// <summary>
            /// 複製を作成する(座標・ベクトルは値のため、複製を変更しても元の情報は変わらない)
            /// </summary>
            /// <returns>複製</returns>
            public object Clone()
            {
                // This is a shallow copy: the list and dictionary properties, such as
                // BoltPositions, DsParam and Spl2BoltPositions, refer to the same objects in both
                // copies, so adding to one is visible through the other. Assigning a property on
                // the clone does not change the original.
                return MemberwiseClone();
            }
        }

        /// <summary>
        /// ガセットプレートのファミリタイプのパラメータ値
        /// </summary>
        public static System.Collections.Generic.Dictionary<string, RvCommonFuncs.ParamValue> GetFamilyParamValueGussetPL(out string famName, SteelDefine.FamilyKind kind,
            double dThick, double dWidth, double dHeight, double dSlopeAngle, double dEdgeAngle, double dJncWidth, double dJncHeight, double dJncPos, int nKatabaFlg)
        {
            // Starts from the thickness, width and height entries and also produces famName.
            System.Collections.Generic.Dictionary<string, RvCommonFuncs.ParamValue> dic = GetFamilyParamValue(out famName, kind, dThick, dWidth, dHeight);
            SteelDefine.FamilyDefine def = SteelDefine.Instance.GetFamilyDefine(kind);
            // If the base dictionary or the family definition is missing, the method returns
            // without adding the gusset-specific entries; dic may be null.
            if (dic == null || def == null)
            {
                return dic;
            }
            // Angles are converted to radians and flagged as non-length; for example, 45 degrees
            // is stored as about 0.785. The junction sizes below are flagged as lengths.
            AddParam(dic, def, SteelDefine.ParamKey.SLOPE_ANGLE, RvGeom.RvGeomFuncs.DegreeToRadian(dSlopeAngle), false);
            AddParam(dic, def, SteelDefine.ParamKey.EDGE_ANGLE, RvGeom.RvGeomFuncs.DegreeToRadian(dEdgeAngle), false);
            AddParam(dic, def, SteelDefine.ParamKey.GUS_JNC_WIDTH, dJncWidth, true);
            AddParam(dic, def, SteelDefine.ParamKey.GUS_JNC_HEIGHT, dJncHeight, true);
            AddParam(dic, def, SteelDefine.ParamKey.GUS_JNC_POS, dJncPos, true);
            // The single-bevel flag is widened to double, so it is stored as "-1", "0" or "1".
            AddParam(dic, def, SteelDefine.ParamKey.GUS_KATABA, nKatabaFlg, false);
            return dic;
        }

        /// <summary>
        /// リブプレートのファミリタイプのパラメータ値(板厚・幅・高さ)
        /// </summary>
        public static System.Collections.Generic.Dictionary<string, RvCommonFuncs.ParamValue> GetFamilyParamValueRibPL(out string famName, SteelDefine.FamilyKind kind, double dThick, double dWidth, double dHeight)
        {
            // A rib plate needs only the three basic sizes, so nothing is added to
            // GetFamilyParamValue's result.
            return GetFamilyParamValue(out famName, kind, dThick, dWidth, dHeight);
        }

        /// <summary>
        /// ブレースのガセットプレート(形状)のファミリタイプのパラメータ値。角度は度、長さはmm
        /// </summary>
        /// <param name="famName">[out]ファミリ名</param>
        /// <param name="kind">鉄骨種別</param>
        /// <param name="dThick">板厚</param>
        /// <param name="dAngle">角度 [0]:傾斜角 [1]:端部の角度</param>
        /// <param name="dLength">寸法 [0]:板厚 [1]:幅 [2]:高さ</param>
        public static System.Collections.Generic.Dictionary<string, RvCommonFuncs.ParamValue> GetFamilyParamValueBraceGusPLShape(out string famName, SteelDefine.FamilyKind kind,
            double dThick, double[] dAngle, double[] dLength)
        {
            // Missing entries default to 0. dLength[0] is never read, because thickness comes from
            // dThick. For example, {9,300,200} gives width 300 and height 200.
            double dWidth = dLength.Length > 1 ? dLength[1] : 0.0;
            double dHeight = dLength.Length > 2 ? dLength[2] : 0.0;
            System.Collections.Generic.Dictionary<string, RvCommonFuncs.ParamValue> dic = GetFamilyParamValue(out famName, kind, dThick, dWidth, dHeight);
            SteelDefine.FamilyDefine def = SteelDefine.Instance.GetFamilyDefine(kind);
            if (dic == null || def == null)
            {
                return dic;
            }
            // Each angle is added only if the array has it, so an empty dAngle adds no angle
            // parameters.
            if (dAngle.Length > 0)
            {
                AddParam(dic, def, SteelDefine.ParamKey.SLOPE_ANGLE, RvGeom.RvGeomFuncs.DegreeToRadian(dAngle[0]), false);
            }
            if (dAngle.Length > 1)
            {
                AddParam(dic, def, SteelDefine.ParamKey.EDGE_ANGLE, RvGeom.RvGeomFuncs.DegreeToRadian(dAngle[1]), false);
            }
            return dic;
        }

        /// <summary>
        /// Looks up the family's parameter name for the key. If the definition has no name for it,
        /// the value is dropped; an existing entry with the same name is overwritten.
        /// </summary>
        private static void AddParam(System.Collections.Generic.Dictionary<string, RvCommonFuncs.ParamValue> dic, SteelDefine.FamilyDefine def, SteelDefine.ParamKey key, double dValue, bool bLength)
        {
            string sParam = def.GetParameterName(key, true);
            if (!string.IsNullOrEmpty(sParam))
            {
                // The value is stored as text from double.ToString, and bLength tells ParamValue
                // whether it is a length.
                dic[sParam] = new RvCommonFuncs.ParamValue(dValue.ToString(), bLength);
            }
        }

        /// <summary>
        /// リブプレートのダイレクトシェイプを作成する
        /// </summary>
        /// <param name="rvtDoc">ドキュメント</param>
        /// <param name="basePl">リブを取り付ける板(ベースプレート等)</param>
        /// <param name="info">リブプレートの生成情報(配置点はmm、ベクトルはモデル座標系)</param>
        /// <param name="nExtrudFlg">押出し方向フラグ 0:法線プラス方向 1:法線マイナス方向 2:反転</param>
        /// <param name="nCornerType">隅切りの種類(RvPolygon.VertexTypeの値)</param>
        /// <param name="trans">トランザクション</param>
        /// <returns>0:正常 1:取り付ける板がない／作成できない</returns>
        public int CreateDirectShapePL(Document rvtDoc, SteelPlate basePl, GussetRibInfo info, int nExtrudFlg, int nCornerType, Transaction trans)
        {
            // Returns 1 if there is no base plate, if the base plate has neither a family instance
            // nor a direct shape, or if info is null. basePl is not used for the geometry itself.
            if (basePl == null || (basePl.IsInstanceNull() && basePl.IsDirectShapeNull()) || info == null)
            {
                return 1;
            }
            // This path ignores Width, Height, Thick, nExtrudFlg and nCornerType; only the type,
            // mark, placement frame and shared parameters are used.
            if (info.DsType != null)
            {
                // 作成済みのタイプ(リブの多角形)を配置する
                return CreateDirectShape(rvtDoc, info.DsType, info.Mark, info.Location, info.LocVecX, info.LocVecY, info.DsParam, trans);
            }
            // nCornerType is cast directly to RvPolygon.VertexType, and CornerCut gives the size
            // of the corner cut.
            return CreateDirectShape(rvtDoc, info.Material, info.Width, info.Height, info.Thick,
                nExtrudFlg, info.Location, info.LocVecX, info.LocVecY, info.Mark, trans,
                (RvPolygon.VertexType)nCornerType, info.CornerCut);
        }
    }
}
