/*
 * Declares three edit callbacks: one each for a column, girder and brace. Each takes the member
 * together with an EditInfo and returns a bool. EditInfo is a mutable holder for one member's end
 * data read from the link data: node ids, offsets, coordinates, cut normals, flange angles and
 * section references. Per-end fields are two-element arrays, with index 0 for the start (bottom)
 * end and 1 for the end (top) end, and the same index must be used across all of them for a given
 * end.
 */
using Autodesk.Revit.DB;

namespace CreateSteelDetail
{
    /// <summary>柱の編集処理</summary>
    internal delegate bool EditColumnDelegate(SteelColm steelColm, EditInfo editInfo);
    /// <summary>梁の編集処理</summary>
    internal delegate bool EditGirderDelegate(SteelGirder steelGirder, EditInfo editInfo);
    /// <summary>ブレースの編集処理</summary>
    internal delegate bool EditBraceDelegate(SteelBrace steelbrace, EditInfo editInfo);

    /// <summary>
    /// 部材編集の情報(連携データから読んだ端部の節点・オフセット・端部形状)。添字0:始端(下端) 1:終端(上端)
    /// </summary>
    internal class EditInfo
    {
        public SteelDefine.ModelType nType;             //!< 部材の種類
        /// <summary>
        /// Every per-end array has length 2. Elements of the XYZ arrays start as null and must be
        /// assigned before they are read.
        /// </summary>
        public int[] nIdNode = new int[2];              //!< 節点ID
        public XYZ[] offset = new XYZ[2];               //!< 節点からのオフセット(mm)
        /// <summary>
        /// Fields marked mm and those marked feet hold coordinates in different units, which differ
        /// by a factor of 304.8; for example, 304.8 mm equals 1 ft. Pick the field that matches the
        /// unit the calculation needs.
        /// </summary>
        public XYZ[] seNodeMM = new XYZ[2];             //!< 節点座標(mm)
        public XYZ[] sePntMM = new XYZ[2];              //!< 端点座標(mm)
        public XYZ[] sePnt = new XYZ[2];                //!< 端点座標(feet)
        public XYZ[] anaPntMM = new XYZ[2];             //!< 解析線の端点(mm)
        public XYZ[] cutv = new XYZ[2];                 //!< 端部の切断面の法線
        public XYZ[] edge = new XYZ[2];                 //!< 端部の点(feet)
        public int[] nBBox = new int[2];                //!< 端部の形状
        public double[] dFlnAngle = new double[2];      //!< フランジの角度(rad)
        public double[] dTaperDiff = new double[2];     //!< テーパーの差
        public double[] dWebDehaba = new double[2];     //!< ウェブの出幅
        public XYZ[] AnalyticaPoint = new XYZ[2];       //!< 解析線の端点
        /// <summary>
        /// For each end, 1 means AnalyticaPoint at that same index was set. Check this before
        /// reading the point, because an unset element is null.
        /// </summary>
        public int[] AnalyticalFlag = new int[2];       //!< 解析線の端点を設定した場合1
        public bool IsAnalyticalPoint;                  //!< 解析線の端点を設定する場合true
        /// <summary>
        /// When this is true, the 0 and 1 indexes are swapped relative to the link data's start and
        /// end.
        /// </summary>
        public bool bReverse;                           //!< 連携データと始終端が反転している場合true
        public bool bMirrord;                           //!< ミラーされている場合true
        public bool bBraceEqual;                        //!< ブレースの線分が一致する場合true
        public bool bEdgeCut;                           //!< 端部を切断する場合true
        public double dRotate;                          //!< 回転角
        public double dBefRotate;                       //!< 編集前の回転角
        /// <summary>
        /// Only this rotation field states radians. dRotate, dBefRotate and dRevitRotate give no
        /// unit, so compare them with care.
        /// </summary>
        public double dStbRotate;                       //!< 連携データの回転角(rad)
        public double dRevitRotate;                     //!< Revitの回転角
        public double dGusThick;                        //!< ガセットの板厚
        public int nIdBpl;                              //!< ベースプレートの断面ID
        public int nIdBplTop;                           //!< 柱頭ベースプレートの断面ID
        public int nPzFlg;                              //!< パネルゾーンがある場合1
        /// <summary>
        /// These references are unset (null) until assigned. Which ones are filled depends on the
        /// member type in nType; for example, the brace fields apply to braces.
        /// </summary>
        public SteelColm steelColmUp;                   //!< 上の柱
        public CCalStbColumnCLI stbColm;                //!< 連携データの柱
        public CCalStbBraceCLI stbBrace;                //!< 連携データのブレース
        public CCalStbSecColumnSCLI stbSecColmS;        //!< 柱の断面
        public CCalStbSecBraceSCLI stbSecBraceS;        //!< ブレースの断面
        public CCalStbExtPropertyCLI stbExtPropColmTopAdj;      //!< 柱頭の調整
        public CCalStbExtPropertyCLI stbExtPropColmTopSlopeW;   //!< 柱頭の勾配(幅)
        public CCalStbExtPropertyCLI stbExtPropColmTopSlopeH;   //!< 柱頭の勾配(高さ)
        public CCalStbExtPropertyCLI stbExtPropGPLThick;        //!< ガセットPL厚
        public CCalStbExtPropertyCLI stbExtPropIdGusJntSt;      //!< 始端のガセット継手ID
        public CCalStbExtPropertyCLI stbExtPropIdGusJntEd;      //!< 終端のガセット継手ID
    }
}
