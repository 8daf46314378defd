using Autodesk.Revit.Attributes;
using System;
using System.Collections.Generic;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using System.Linq;

namespace RvCommon
{
    /// <summary>
    /// DirectShapeクラス生成用
    /// </summary>
    public class RvDirectShape
    {
        #region プロパティ

        /// <summary>
        /// Document in which CreateDirectShape and the CreateDirectShapeType overloads create their
        /// elements; SetDirectShapeMark also passes it on when writing the mark parameter.
        /// </summary>
        public Document DbDoc { get; set; }								//ドキュメント
        /// <summary>
        /// Written to ApplicationId of each element made by
        /// CreateDirectShape(IList&lt;GeometryObject&gt;) whenever it is not null.
        /// </summary>
        public string AppGUID { get; set; }                             //アプリGUID
        /// <summary>
        /// Written to ApplicationDataId of each element made by
        /// CreateDirectShape(IList&lt;GeometryObject&gt;) whenever it is not null.
        /// </summary>
        public string AppDataGUID { get; set; }                         //アプリデータGUID

        /// <summary>
        /// Passed to every CreateExtrusionSolid call and used as the material of each
        /// TessellatedFace; the constructor turns a null argument into InvalidElementId, so the
        /// builders receive a non-null id unless the property is later set to null.
        /// </summary>
        public ElementId MaterialId { get; set; }						//材料のエレメントID
        /// <summary>
        /// Passed to every CreateExtrusionSolid call next to MaterialId; the constructor replaces a
        /// null argument with InvalidElementId.
        /// </summary>
        public ElementId GraphicsStyleId { get; set; }					//グラフィックスタイルID
        /// <summary>
        /// Wrapped in new ElementId(...) as the category id both for CreateElement and for
        /// CreateElementInstance, so every shape this class makes, built or type-based, lands in
        /// this category.
        /// </summary>
        public BuiltInCategory Category { get; set; }					//生成先のBuiltInCategory

        /// <summary>
        /// Used only to attach a warning swallower before shapes are created; when it is null that
        /// step is skipped and the element is still created in DbDoc.
        /// </summary>
        public Transaction Transaction { get; set; }                    //トランザクション


        //ソリッド番号をキーにしてBrepSolid
        Dictionary<int, BrepSolid> m_dicBrepSolid = new Dictionary<int, BrepSolid>();
        /// <summary>
        /// Face lists keyed by solid number: AddSolidFace creates entries on demand, SetBrepSolid
        /// numbers them from 1, and GetTessellatedShapeGeomList builds one geometry object per
        /// entry in dictionary enumeration order. The setter swaps the whole dictionary, so faces
        /// added earlier stay with the old instance.
        /// </summary>
        public Dictionary<int, BrepSolid> DicBrepSolid
        {
            get { return m_dicBrepSolid; }
            set { m_dicBrepSolid = value; }
        }

        #endregion

        #region インスタンスの生成

        /// <summary>
        /// Only dbDoc is required; a null material or graphics style becomes InvalidElementId, and
        /// the default category is OST_StructConnections. The transaction is only stored here, not
        /// started, so the caller keeps owning it.
        /// </summary>
        public RvDirectShape(Document dbDoc,
                             Transaction transaction = null,
                             string appGUID = "",
                             string appDataGUID = "",
                             ElementId materialId = null,
                             ElementId grapStyleId = null,
                             BuiltInCategory builtCategory = BuiltInCategory.OST_StructConnections)
        {
            DbDoc = dbDoc;
            MaterialId = materialId;
            // Null is replaced here so CreateExtrusionSolid and the tessellated faces never
            // receive a null material id from a freshly built instance.
            if (MaterialId == null)
            {
                MaterialId = Autodesk.Revit.DB.ElementId.InvalidElementId;
            }
            GraphicsStyleId = grapStyleId;
            if (GraphicsStyleId == null)
            {
                GraphicsStyleId = Autodesk.Revit.DB.ElementId.InvalidElementId;
            }
            Category = builtCategory;

            AppGUID = appGUID;
            AppDataGUID = appDataGUID;

            Transaction = transaction;

        }
        #endregion

        #region 共有パラメータ取得
        #region 板

        /// <summary>
        /// Builds the size text from the prefix and the mm values with format "0.#", then adds
        /// plate thickness and material. Example: dThick 9, dWidth 150, dLength 0 gives "PL-9x150";
        /// with dLength 300 it gives "PL-9x150x300", and 4.5 prints as "4.5".
        /// </summary>
        public static Dictionary<string, string> GetSharedParamValuePlateRect(double dThick, double dWidth, double dLength, string sMaterial, Autodesk.Revit.DB.Material mat, string sPreNaming = "")
        {
            string sSize = string.Empty;
            string sName = "PL-";
            // A non-empty sPreNaming replaces "PL-" entirely instead of being put in front of it.
            if (sPreNaming.Length > 0)
            {
                sName = sPreNaming;
            }

            // A zero length (as judged by IsZero) drops the third dimension from the size text, so
            // a plate given only thickness and width still gets a size.
            if (RvGeom.RvGeomFuncs.IsZero(dLength) == true)
            {
                sSize = string.Format("{0}{1}x{2}", sName, dThick.ToString("0.#"), dWidth.ToString("0.#"));
            }
            else
            {
                sSize = string.Format("{0}{1}x{2}x{3}", sName, dThick.ToString("0.#"), dWidth.ToString("0.#"), dLength.ToString("0.#"));
            }

            // Weight 0 is passed, so GetSharedParamValue adds no weight entry, and no dPlThick is
            // passed, which leaves the PLThick key free for the next call.
            Dictionary<string, string> dicParam = GetSharedParamValue(sSize, sMaterial, 0);

            // Adds PLThick in feet; Dictionary.Add throws on a duplicate key, so this works only
            // because the dictionary built just above has no PLThick entry yet.
            GetSharedParamValuePlateThick(dThick, ref dicParam);
            GetSharedParamValueMaterial(mat, ref dicParam);

            return dicParam;
        }

        /// <summary>
        /// Size text is "PL-" plus thickness plus "x型切", e.g. dThick 12 gives "PL-12x型切"; width and
        /// length are not part of it, and thickness and material are added as in the rectangular
        /// case.
        /// </summary>
        public static Dictionary<string, string> GetSharedParamValuePlatePoly(double dThick, string sMaterial, Autodesk.Revit.DB.Material mat)
        {
            Dictionary<string, string> dicParam = GetSharedParamValue(string.Format("PL-{0}x型切", dThick.ToString("0.#")), sMaterial, 0);

            GetSharedParamValuePlateThick(dThick, ref dicParam);
            GetSharedParamValueMaterial(mat, ref dicParam);

            return dicParam;
        }

        /// <summary>
        /// Converts the thickness from mm to feet and stores it with double.ToString under the
        /// PLThick key name; a thickness whose feet value IsZero treats as zero adds nothing.
        /// Callers must not have added PLThick already, since Add throws on duplicates.
        /// </summary>
        public static void GetSharedParamValuePlateThick(double dThick, ref Dictionary<string, string> dicParam)
        {
            //板厚
            double dTemp = RvGeom.RvGeomFuncs.MmToFeet(dThick);
            // The zero test runs on the feet value, after conversion, so a tiny mm value that
            // rounds to zero in feet is also left out.
            if (RvGeom.RvGeomFuncs.IsZero(dTemp) == false)
            {
                string WorkStr = RvSharedParameter.ParameterKey.PLThick.ToString();
                if (string.IsNullOrEmpty(WorkStr) == false)
                {
                    dicParam.Add(WorkStr, dTemp.ToString());
                }
            }
        }
        #endregion


        #region ボルト
        /// <summary>
        /// 共有パラメータ取得(ボルト用)
        /// </summary>
        /// <param name="dKei">径</param>
        /// <param name="dLen">長さ</param>
        /// <param name="dicParam">パラメータ</param>
        public static void GetSharedParamValueBolt(double dKei, double dLen, ref Dictionary<string, string> dicParam)
        {

            //径
            double dTemp = RvGeom.RvGeomFuncs.MmToFeet(dKei);
            // Diameter is stored in feet under the BoltKei key name when non-zero, then the length
            // is handed on; both values go in as text from double.ToString.
            if (RvGeom.RvGeomFuncs.IsZero(dTemp) == false)
            {
                string WorkStr = RvSharedParameter.ParameterKey.BoltKei.ToString();
                if (string.IsNullOrEmpty(WorkStr) == false)
                {
                    dicParam.Add(WorkStr, dTemp.ToString());
                }
            }
            // The length entry is added by GetSharedParamValueLen, so a zero length leaves the
            // dictionary with at most the diameter entry.
            GetSharedParamValueLen(dLen, ref dicParam);
        }

        /// <summary>
        /// Stores the length, converted from mm to feet, under the Len key name; zero is skipped
        /// and a Len key already present would make Add throw.
        /// </summary>
        public static void GetSharedParamValueLen(double dLen, ref Dictionary<string, string> dicParam)
        {
            //長さ
            double dTemp = RvGeom.RvGeomFuncs.MmToFeet(dLen);
            if (RvGeom.RvGeomFuncs.IsZero(dTemp) == false)
            {
                string WorkStr = RvSharedParameter.ParameterKey.Len.ToString();
                if (string.IsNullOrEmpty(WorkStr) == false)
                {
                    dicParam.Add(WorkStr, dTemp.ToString());
                }
            }
        }

        /// <summary>
        /// 共有パラメータ取得(マテリアル用)
        /// </summary>
        /// <param name="mat">マテリアル</param>
        /// <param name="dicParam">パラメータ</param>
        public static void GetSharedParamValueMaterial(Autodesk.Revit.DB.Material mat, ref Dictionary<string, string> dicParam)
        {
            //マテリアル
            if (mat != null)
            {
                // The value stored is the material's element id as text, not its name; a null
                // material adds no entry at all.
                string WorkStr = RvSharedParameter.ParameterKey.Material.ToString();
                if (string.IsNullOrEmpty(WorkStr) == false)
                {
                    dicParam.Add(WorkStr, mat.Id.ToString());
                }
            }
        }

        /// <summary>
        /// Size text is prefix, diameter and length, e.g. prefix "HTB-", 20 and 60 give
        /// "HTB-20x60"; weight is added only when non-zero, then the material id, then BoltKei and
        /// Len in feet.
        /// </summary>
        public static Dictionary<string, string> GetSharedParamValueBLT(string sPreNaming,
                                                                        double dDiameter,
                                                                        double dLength,
                                                                        string sMaterial,
                                                                        double dWeight,
                                                                        Autodesk.Revit.DB.Material mat)
        {
            Dictionary<string, string> dicParam = GetSharedParamValue(string.Format("{0}{1}x{2}", sPreNaming, dDiameter.ToString("0.#"), dLength.ToString("0.#")),
                                                                      sMaterial,
                                                                      dWeight);
            GetSharedParamValueMaterial(mat, ref dicParam);
            // Runs after the material entry; the bolt keys differ from those GetSharedParamValue
            // adds, so these Add calls don't collide with it.
            GetSharedParamValueBolt(dDiameter, dLength, ref dicParam);

            return dicParam;
        }

        public static Dictionary<string, string> GetSharedParamValueHTB(double dDiameter,
                                                       double dLength,
                                                       string sMaterial,
                                                       double dWeight,
                                                       Autodesk.Revit.DB.Material mat)
        {
            // Same as GetSharedParamValueBLT with the fixed prefix "HTB-", e.g. diameter 22 and
            // length 75 give the size "HTB-22x75".
            return RvCommon.RvDirectShape.GetSharedParamValueBLT("HTB-",
                                                              dDiameter,
                                                              dLength,
                                                              sMaterial,
                                                              dWeight,
                                                              mat);
        }


        #endregion

        #region 各種部材
        /// <summary>
        /// dSize1 is always printed, even when zero; each later size is appended with "x" only when
        /// non-zero, so gaps are closed up. Example: prefix "H-", sizes 300, 150, 0, 9 give
        /// "H-300x150x9". Only the size, grade and material entries are produced, with no thickness
        /// or weight.
        /// </summary>
        public static Dictionary<string, string> GetSharedParamValueSteel(string sPreNaming,
                                                                          string sMaterial,
                                                                          Autodesk.Revit.DB.Material mate,
                                                                          double dSize1,
                                                                          double dSize2 = 0,
                                                                          double dSize3 = 0,
                                                                          double dSize4 = 0,
                                                                          double dSize5 = 0,
                                                                          double dSize6 = 0)
        {
            string sSize = string.Format("{0}{1}", sPreNaming, dSize1.ToString("0.#"));

            // Each size is tested on its own, so a zero in the middle does not stop later non-zero
            // sizes from being appended.
            if (RvGeom.RvGeomFuncs.IsZero(dSize2) == false)
            {
                sSize += "x" + dSize2.ToString("0.#");
            }

            if (RvGeom.RvGeomFuncs.IsZero(dSize3) == false)
            {
                sSize += "x" + dSize3.ToString("0.#");
            }

            if (RvGeom.RvGeomFuncs.IsZero(dSize4) == false)
            {
                sSize += "x" + dSize4.ToString("0.#");
            }

            if (RvGeom.RvGeomFuncs.IsZero(dSize5) == false)
            {
                sSize += "x" + dSize5.ToString("0.#");
            }

            if (RvGeom.RvGeomFuncs.IsZero(dSize6) == false)
            {
                sSize += "x" + dSize6.ToString("0.#");
            }

            // Weight 0 means no weight entry; the material entry follows as the last step.
            Dictionary<string, string> dicParam = GetSharedParamValue(sSize, sMaterial, 0);

            GetSharedParamValueMaterial(mate, ref dicParam);

            return dicParam;
        }

        /// <summary>
        /// Size text lists the cover plate as width x height x thickness and the edge plate the
        /// same way, e.g. "蓋PL:200x100x12 刃PL:150x80x9"; the PLThick entry comes from the edge
        /// thickness dEdgeT, not from the cover.
        /// </summary>
        public static Dictionary<string, string> GetSharedParamValueBuildT(string sMaterial,
                                                                           Autodesk.Revit.DB.Material mate,
                                                                           double dCoverW,
                                                                           double dCoverH,
                                                                           double dCoverT,
                                                                           double dEdgeW,
                                                                           double dEdgeH,
                                                                           double dEdgeT)
        {
            Dictionary<string, string> dicParam = GetSharedParamValue(string.Format("蓋PL:{0}x{1}x{2} 刃PL:{3}x{4}x{5}",
                                                                                     dCoverW.ToString("0.#"),
                                                                                     dCoverH.ToString("0.#"),
                                                                                     dCoverT.ToString("0.#"),
                                                                                     dEdgeW.ToString("0.#"),
                                                                                     dEdgeH.ToString("0.#"),
                                                                                     dEdgeT.ToString("0.#")),
                                                                        sMaterial,
                                                                        0);
            // PLThick is taken from the edge plate thickness only; the cover thickness appears
            // only inside the size text.
            GetSharedParamValuePlateThick(dEdgeT, ref dicParam);

            GetSharedParamValueMaterial(mate, ref dicParam);

            return dicParam;
        }

        /// <summary>
        /// Size text depends on nCoverMode: 0 lists the cover as thickness x width x height, while
        /// any other value uses the "半球:" form with only thickness and width, so dCoverH is then
        /// dropped. The field order here (T, W, H) differs from GetSharedParamValueBuildT (W, H,
        /// T).
        /// </summary>
        public static Dictionary<string, string> GetSharedParamValuePLT(int nCoverMode,
                                                                        string sMaterial,
                                                                        Autodesk.Revit.DB.Material mate,
                                                                        double dCoverT,
                                                                        double dCoverH,
                                                                        double dCoverW,
                                                                        double dEdgeT)
        {
            string sSize = string.Empty;
            // Only exactly 0 selects the rectangular text; 1, 2 or a negative value all take the
            // other branch.
            if (nCoverMode == 0)
            {
                sSize = string.Format("蓋PL:{0}x{1}x{2} 刃PL:{3}x型切",
                                      dCoverT.ToString("0.#"),
                                      dCoverW.ToString("0.#"),
                                      dCoverH.ToString("0.#"),
                                      dEdgeT.ToString("0.#"));
            }
            else
            {
                // The hemisphere text omits dCoverH, so two covers that differ only in height give
                // the same size.
                sSize = string.Format("半球:{0}x{1} 刃PL:{2}x型切",
                                      dCoverT.ToString("0.#"),
                                      dCoverW.ToString("0.#"),
                                      dEdgeT.ToString("0.#"));
            }

            Dictionary<string, string> dicParam = GetSharedParamValue(sSize, sMaterial, 0);

            GetSharedParamValuePlateThick(dEdgeT, ref dicParam);
            GetSharedParamValueMaterial(mate, ref dicParam);
            return dicParam;

        }

        /// <summary>
        /// Size text covers the cover, end and wing plates; PLThick is filled through
        /// GetSharedParamValue's last argument with the end plate thickness already in feet, so the
        /// wing thickness only shows in the text.
        /// </summary>
        public static Dictionary<string, string> GetSharedParamValueBraceCrossSecHagoita(string sMaterial,
                                                                                         Autodesk.Revit.DB.Material mate,
                                                                                         double dCoverT,
                                                                                         double dCoverW,
                                                                                         double dCoverH,
                                                                                         double dEndT,
                                                                                         double dWingT
                                                                                         )
        {
            // The five empty strings fill list name, mark, aiban, koku and seihin positionally so
            // that the value in feet reaches dPlThick; the weight is 0 and is left out.
            Dictionary<string, string> dicParam = GetSharedParamValue(string.Format("蓋PL:{0}x{1}x{2} ｴﾝﾄﾞPL:{3}x型切 ｳｲﾝｸﾞPL:{4}x型切",
                                                                                     dCoverT.ToString("0.#"),
                                                                                     dCoverW.ToString("0.#"),
                                                                                     dCoverH.ToString("0.#"),
                                                                                     dEndT.ToString("0.#"),
                                                                                     dWingT.ToString("0.#")),
                                                                        sMaterial,
                                                                        0,
                                                                        string.Empty,
                                                                        string.Empty,
                                                                        string.Empty,
                                                                        string.Empty,
                                                                        string.Empty,
                                                                        RvGeom.RvGeomFuncs.MmToFeet(dEndT)
                                                                        );
            GetSharedParamValueMaterial(mate, ref dicParam);
            return dicParam;
        }

        /// <summary>
        /// Same layout as the hagoita version without the cover plate: end and wing thicknesses go
        /// in the text, and PLThick is the end thickness in feet passed through dPlThick.
        /// </summary>
        public static Dictionary<string, string> GetSharedParamValueBraceCrossSecGusset(string sMaterial,
                                                                                         Autodesk.Revit.DB.Material mate,
                                                                                         double dEndT,
                                                                                         double dWingT
                                                                                         )
        {
            Dictionary<string, string> dicParam = GetSharedParamValue(string.Format("ｴﾝﾄﾞPL:{0}x型切 ｳｲﾝｸﾞPL:{1}x型切",
                                                                                     dEndT.ToString("0.#"),
                                                                                     dWingT.ToString("0.#")),
                                                                                     sMaterial,
                                                                                     0,
                                                                                     string.Empty,
                                                                                     string.Empty,
                                                                                     string.Empty,
                                                                                     string.Empty,
                                                                                     string.Empty,
                                                                                     RvGeom.RvGeomFuncs.MmToFeet(dEndT)
                                                                                     );
            GetSharedParamValueMaterial(mate, ref dicParam);
            return dicParam;
        }
        #endregion

        /// <summary>
        /// 共有パラメータ取得
        /// </summary>
        public static Dictionary<string, string> GetSharedParamValue(string sStrSize,
                                                                     string sGrade,
                                                                     double dWeight = 0,
                                                                     string sListName = "",
                                                                     string sMark = "",
                                                                     string sAiban = "",
                                                                     string sKoku = "",
                                                                     string sSeihin = "",
                                                                     double dPlThick = 0)
        {
            // Adds each value only when it is non-empty (strings) or non-zero (doubles), in a
            // fixed order, and returns an empty dictionary if nothing qualifies. dWeight is stored
            // without any unit conversion and dPlThick exactly as given, so callers pass it in
            // feet.
            Dictionary<string, string> dicParam = new Dictionary<string, string>();

            //項目
            if (string.IsNullOrEmpty(sListName) == false)
            {
                // The key is the enum member's name, so the dictionary keys are the ParameterKey
                // names and match what RvSharedParameter.SetParameter is given later.
                string WorkStr = RvSharedParameter.ParameterKey.ListName.ToString();
                if (string.IsNullOrEmpty(WorkStr) == false)
                {
                    dicParam.Add(WorkStr, sListName);
                }
            }

            //サイズ
            if (string.IsNullOrEmpty(sStrSize) == false)
            {
                string WorkStr = RvSharedParameter.ParameterKey.Size.ToString();
                if (string.IsNullOrEmpty(WorkStr) == false)
                {
                    dicParam.Add(WorkStr, sStrSize);
                }
            }

            //規格
            if (string.IsNullOrEmpty(sGrade) == false)
            {
                string WorkStr = RvSharedParameter.ParameterKey.Kikaku.ToString();
                if (string.IsNullOrEmpty(WorkStr) == false)
                {
                    dicParam.Add(WorkStr, sGrade);
                }
            }

            //重量
            if (RvGeom.RvGeomFuncs.IsZero(dWeight) == false)
            {
                string WorkStr = RvSharedParameter.ParameterKey.Weight.ToString();
                if (string.IsNullOrEmpty(WorkStr) == false)
                {
                    // Weight is written as double.ToString in the current culture, without
                    // conversion, so the caller's unit reaches the parameter as it is.
                    dicParam.Add(WorkStr, dWeight.ToString());
                }
            }

            //符号
            if (string.IsNullOrEmpty(sMark) == false)
            {
                string WorkStr = RvSharedParameter.ParameterKey.Mark.ToString();
                if (string.IsNullOrEmpty(WorkStr) == false)
                {
                    dicParam.Add(WorkStr, sMark);
                }
            }

            //合番
            if (string.IsNullOrEmpty(sAiban) == false)
            {
                string WorkStr = RvSharedParameter.ParameterKey.Aiban.ToString();
                if (string.IsNullOrEmpty(WorkStr) == false)
                {
                    dicParam.Add(WorkStr, sAiban);
                }
            }

            //製品番号
            if (string.IsNullOrEmpty(sSeihin) == false)
            {
                string WorkStr = RvSharedParameter.ParameterKey.Seihin.ToString();
                if (string.IsNullOrEmpty(WorkStr) == false)
                {
                    dicParam.Add(WorkStr, sSeihin);
                }
            }

            //黒皮
            if (string.IsNullOrEmpty(sKoku) == false)
            {
                string WorkStr = RvSharedParameter.ParameterKey.Koku.ToString();
                if (string.IsNullOrEmpty(WorkStr) == false)
                {
                    dicParam.Add(WorkStr, sKoku);
                }
            }

            //板厚
            if (RvGeom.RvGeomFuncs.IsZero(dPlThick) == false)
            {
                string WorkStr = RvSharedParameter.ParameterKey.PLThick.ToString();
                if (string.IsNullOrEmpty(WorkStr) == false)
                {
                    // No MmToFeet here, unlike GetSharedParamValuePlateThick; callers such as the
                    // brace-joint methods convert before passing the value in.
                    dicParam.Add(WorkStr, dPlThick.ToString());
                }
            }

            // Callers add further keys to this dictionary with Add, so each key may appear only
            // once across all the helpers used for one part.
            return dicParam;
        }
        #endregion


        #region 部材生成
        #region 部材
        /// <summary>
        /// 部材の生成
        /// </summary>
        /// <param name="code">部材規格分類</param>
        /// <param name="size">寸法</param>
        /// <param name="topVec">部材軸のx方向</param>
        /// <param name="startPnt">部材軸始点</param>
        /// <param name="endPnt">部材軸端点</param>
        /// <param name="startCutNorm">始点切断面法線ベクトル</param>
        /// <param name="endCutNorm">終点切断面法線ベクトル</param>
        public Int32 CreateSteel(ref Solid solid,
                                 RvSteelSection.SteelCode code,
                                 List<double> size,
                                 XYZ topVec,
                                 XYZ startPnt,
                                 XYZ endPnt,
                                 XYZ startCutNorm = null,
                                 XYZ endCutNorm = null)
        {
            // Builds a straight member by extruding the section along the axis from startPnt to
            // endPnt (mm) and, for each end with a non-square cut normal, lengthening the
            // extrusion and then cutting it back with a box. Returns -1 for fewer than two sizes,
            // -2 when no section is made, -3 when extrusion fails, and 0 otherwise. size[0] also
            // sets the cut extension and the clip box size.
            if (size.Count < 2)
            {
                return -1;    // サイズが指定されていない
            }

            // Two ends, start then end; index 0 always refers to startPnt and index 1 to endPnt in
            // nCut, dCutR, cutNorm, dCutWidth and trans.
            int imax = 2;
            int[] nCut = new int[2];
            double[] dCutR = new double[2];

            // Axis direction from start to end; the cut normals are oriented against it, and it is
            // the xVec of the member frame.
            XYZ normal = RvGeom.RvGeomFuncs.GetNormalVector(startPnt, endPnt);

            XYZ[] cutNorm = new XYZ[2];
            // The start cut normal is kept only if it points against the axis, otherwise it is
            // negated. Example: axis (1,0,0) and startCutNorm (1,0,0) give a dot of 1, so the
            // stored normal becomes (-1,0,0); a dot of exactly 0 is negated as well.
            if (startCutNorm != null)
            {
                if (normal.DotProduct(startCutNorm) < 0.0)
                {
                    cutNorm[0] = startCutNorm;
                }
                else
                {
                    // 方向が逆のときは反転する
                    cutNorm[0] = startCutNorm.Negate();
                }
            }

            // The end cut normal is made to point along the axis, the mirror of the start rule, so
            // both normals face out of the member; a dot of exactly 0 is negated too.
            if (endCutNorm != null)
            {
                if (normal.DotProduct(endCutNorm) > 0.0)
                {
                    cutNorm[1] = endCutNorm;
                }
                else
                {
                    cutNorm[1] = endCutNorm.Negate();
                }
            }

            // 部材軸の方向ベクトル
            XYZ xVec = normal;

            // 上方向ベクトルとの外積を求める
            XYZ zVec = topVec.CrossProduct(xVec);
            // With axis (1,0,0) and topVec (0,0,1): zVec = topVec × axis = (0,1,0) and yVec = axis
            // × zVec = (0,0,1), so yVec equals topVec whenever topVec is perpendicular to the
            // axis. topVec must not be parallel to the axis, or zVec becomes the zero vector.
            XYZ yVec = xVec.CrossProduct(zVec);

            // 部材軸始点中心の座標変換行列を作成する
            RvGeom.RvGeomFuncs.GetTransformFromVector(RvGeom.RvGeomFuncs.MmToFeet(startPnt), zVec, yVec, xVec);

            double[] dCutWidth = new double[2];

            Transform[] trans = new Transform[2];

            // One transform per end, origin converted from mm to feet, with the axis passed as the
            // third vector; trans[0].BasisZ is later used as the extrusion direction.
            for (int i = 0; i < imax; i++)
            {
                nCut[i] = 0;
                XYZ ptWork;
                if (i == 0)
                {
                    ptWork = RvGeom.RvGeomFuncs.MmToFeet(startPnt);
                }
                else
                {
                    ptWork = RvGeom.RvGeomFuncs.MmToFeet(endPnt);
                }
                trans[i] = RvGeom.RvGeomFuncs.GetTransformFromVector(ptWork, zVec, yVec, xVec);

                if (cutNorm[i] != null)
                {
                    // A cut whose normal is parallel to the axis (|dot| equal to 1 by
                    // CompareDouble) is square, so nCut stays 0 and that end needs neither an
                    // extension nor a clip.
                    if (RvGeom.RvGeomFuncs.CompareDouble(Math.Abs(cutNorm[i].DotProduct(xVec)), 1.0) != 0)
                    {//直交座標系でないとき
                        if (i == 0)
                        {
                            // The start normal was turned to face against the axis, so it is
                            // measured against -xVec; either way dCutR is the tilt of the cut
                            // plane away from square, 0 for a square cut.
                            dCutR[i] = cutNorm[i].AngleTo(xVec.Negate());
                        }
                        else
                        {
                            dCutR[i] = cutNorm[i].AngleTo(xVec);
                        }
                        // Extension = 2 × size[0] × |tan θ|, in feet. Example: size[0] 200 mm and
                        // a 45° cut give tan 1, so the extrusion grows by 400 mm at that end,
                        // enough for the slanted plane to cross the whole first section dimension.
                        dCutWidth[i] = RvGeom.RvGeomFuncs.MmToFeet(size[0]) * Math.Abs(Math.Tan(dCutR[i])) * 2.0;
                        nCut[i] = 1;

                        // Extrusionのための切断平面を作成し、原点をCuttingPlaneの幅だけずらす

                        double dOfs = dCutWidth[i];
                        if (i == 0)
                        {
                            // The start origin moves back along the local Z (against the axis) and
                            // the end origin forward, so the raw extrusion overshoots both cut
                            // ends and the clip box removes the excess.
                            dOfs = -dOfs;
                        }

                        // The shift is a local point (0, 0, dOfs) mapped through the end
                        // transform, so it moves along that transform's Z, which is the member
                        // axis.
                        XYZ newOrign = trans[i].OfPoint(new XYZ(0.0, 0.0, dOfs));
                        trans[i].Origin = newOrign;
                    }
                }
            }
            // Extrusionする線の長さを求める

            double dLength = trans[0].Origin.DistanceTo(trans[1].Origin);

            // Extrusion用の輪廓の線を作成する
            CurveLoop[] curves = new CurveLoop[2];
            // The section helper may fill one or two curve loops and returns how many it made; the
            // section is drawn in the start transform, which already includes any start extension.
            int nSectionType = RvSteelSection.CreateSection(ref curves[0],
                                                            ref curves[1],
                                                            code,
                                                            size,
                                                            trans[0]);
            // Zero or a negative result means no outline was made, and no solid is built.
            if (nSectionType < 1)
            {
                return -2;    // 部材の外形線の生成に失敗
            }

            // Extrusionする為に必要なCurveLoopのリスト作成

            List<CurveLoop> loops = new List<CurveLoop>();

            // Only the first nSectionType loops are used, and a null slot among them is skipped
            // instead of being passed to the extrusion.
            for (int i = 0; i < nSectionType; i++)
            {
                if (curves[i] == null) continue;
                loops.Add(curves[i]);
            }

            //Solidの生成
            solid = RvGeom.RvGeomFuncs.CreateExtrusionSolid(loops,
                                                            dLength,
                                                            trans[0].BasisZ,
                                                            this.MaterialId,
                                                            this.GraphicsStyleId);

            // Extrusion runs from the shifted start origin along trans[0].BasisZ for dLength, the
            // member length plus both extensions.
            if (solid == null)
            {
                return -3;    // Solidの生成に失敗
            }
            // Each slanted end gets a box whose base lies in the cut plane through the real end
            // point (mm) and which extends outward along the cut normal; because both normals face
            // out of the member, Difference removes only the overshoot beyond the cut.
            for (int i = 0; i < imax; i++)
            {
                if (nCut[i] == 0) continue;    // CuttingPlane が存在しない

                XYZ pt;
                if (i == 0)
                {
                    pt = startPnt;
                }
                else
                {
                    pt = endPnt;
                }

                // CuttingPlaneによる切取り処理

                XYZ vecN = cutNorm[i];
                // vecZ and vecX span the cut plane: vecZ is perpendicular to both the normal and
                // the axis, and vecX lies in the plane perpendicular to vecZ, so the rectangle's
                // extrusion direction is the normal itself.
                XYZ vecZ = vecN.CrossProduct(normal);
                XYZ vecX = vecN.CrossProduct(vecZ);

                Solid clipBox = null;
                // The box is 2 × size[0] square and as deep as the whole extrusion, converted back
                // to mm because CreatePlateRectangle takes mm; nExtrudFlg 0 keeps its base on the
                // cut plane. If the box can't be built the difference is skipped and that end
                // keeps its extension.
                if (CreatePlateRectangle(ref clipBox, size[0] * 2.0, size[0] * 2.0,
                                         RvGeom.RvGeomFuncs.FeetToMm(dLength), 0, pt, vecZ, vecX, vecN) == 0)
                {
                    // ExecuteBooleanOperation returns a new solid, which replaces the extruded
                    // one; the second pass works on the result of the first.
                    solid = BooleanOperationsUtils.ExecuteBooleanOperation(solid, clipBox, BooleanOperationsType.Difference);
                }
            }

            // Success is reported even when a clip box could not be built, since that case only
            // skips the difference.
            return 0;
        }

        /// <summary>
        /// 部材の生成
        /// </summary>
        /// <param name="code">部材規格分類</param>
        /// <param name="size">寸法</param>
        /// <param name="topVec">部材軸のx方向</param>
        /// <param name="startPnt">部材軸始点</param>
        /// <param name="endPnt">部材軸端点</param>
        /// <param name="startCutNorm">始点切断面法線ベクトル</param>
        /// <param name="endCutNorm">終点切断面法線ベクトル</param>
        public Int32 CreateSteel(ref DirectShape drShape,
                                 RvSteelSection.SteelCode code,
                                 List<double> size,
                                 XYZ topVec,
                                 XYZ startPnt,
                                 XYZ endPnt,
                                 XYZ startCutNorm = null,
                                 XYZ endCutNorm = null,
                                 string sMark = null)
        {
            Solid solid = null;
            // Builds the solid first; any non-zero code is passed straight back and no element is
            // created.
            int nRet = CreateSteel(ref solid,
                                   code,
                                   size,
                                   topVec,
                                   startPnt,
                                   endPnt,
                                   startCutNorm,
                                   endCutNorm);
            if (nRet != 0)
            {
                return nRet;    // 部材の生成に失敗
            }

            // The element is created even without a mark; if creation fails drShape becomes null
            // while 0 is still returned, so callers check drShape as well.
            drShape = CreateDirectShapeTransWarning(solid, sMark);

            return 0;
        }
        #endregion

        #region ベースプレート
        /// <summary>
        /// ベースプレートの生成
        /// </summary>
        /// <param name="dWidth">横幅の長さ</param>
        /// <param name="dHeight">高さの長さ</param>
        /// <param name="dHenWidth">かど丸横幅の長さ</param>
        /// <param name="dHenHeight">かど丸高さの長さ</param>
        /// <param name="dThick">板厚</param>
        /// <param name="orign">原点(一方の座標系)</param>
        /// <param name="basisX">原点とのベース</param>
        /// <param name="basisY">原点とのベース</param>
        /// <param name="extrudeVec">原点とのベース</param>
        /// <returns></returns>
        public int CreateBasePlate(ref Solid solid,
                                     double dWidth,
                                     double dHeight,
                                     double dHenWidth,
                                     double dHenHeight,
                                     List<RvSteelSection.CornerCut> corner,
                                     double dThick,
                                     int nExtrudFlg,
                                     XYZ orign,
                                     XYZ basisX,
                                     XYZ basisY,
                                     XYZ extrudeVec)
        {


            // A thickness of zero or less returns -1, the same code used for a failed outline, so
            // the two cases can't be told apart from the result.
            if (RvGeom.RvGeomFuncs.CompareDouble(dThick, 0) <= 0)
            {
                return -1;							// 板厚がない
            }

            // 方向ベクトル
            XYZ xVec = basisX;
            XYZ yVec = basisY;
            // The plate normal is X × Y; with unit perpendicular inputs, e.g. (1,0,0) and (0,1,0),
            // it is (0,0,1). The basis vectors are used as given, not normalized.
            XYZ zVec = xVec.CrossProduct(yVec);

            Transform trans = RvGeom.RvGeomFuncs.GetTransformFromVector(RvGeom.RvGeomFuncs.MmToFeet(orign),
                                                                        xVec,
                                                                        yVec,
                                                                        zVec);
            if (trans == null)
            {
                return -3; 						// 座標変換行列の生成失敗
            }

            // Flag 1 shifts the origin half a thickness against extrudeVec so the plate is centred
            // on the origin plane; any other value makes the plate start at the origin plane.
            if (nExtrudFlg == 1)
            {
                //ZベースをExtrud方向へ変更する
                ExtrudTransformAdjust(ref trans,
                                       extrudeVec,
                                       dThick);
            }

            //断面
            CurveLoop section = new CurveLoop();
            // Here 0 counts as success and only a negative result fails, unlike CreateSteel, which
            // needs at least one loop.
            int nSectionType = RvSteelSection.CreateSectionBase(ref section, dWidth, dHeight, dHenWidth, dHenHeight, corner, trans);

            if (nSectionType < 0)
            {
                return -1; 							// 輪郭線の生成失敗
            }

            // Extrudes along extrudeVec as passed, not normalized and not forced to match the
            // plane normal, so a tilted vector gives a slanted plate.
            solid = RvGeom.RvGeomFuncs.CreateExtrusionSolid(new List<CurveLoop>() { section },
                                                             RvGeom.RvGeomFuncs.MmToFeet(dThick),
                                                             extrudeVec,
                                                             this.MaterialId,
                                                             this.GraphicsStyleId);
            if (solid == null)
            {
                return -4; 						// ソリッド生成失敗
            }

            return 0;
        }


        /// <summary>
        /// ベースプレートの生成
        /// </summary>
        /// <param name="dWidth">横幅の長さ</param>
        /// <param name="dHeight">高さの長さ</param>
        /// <param name="dHenWidth">かど丸横幅の長さ</param>
        /// <param name="dHenHeight">かど丸高さの長さ</param>
        /// <param name="dThick">板厚</param>
        /// <param name="orign">原点(一方の座標系)</param>
        /// <param name="basisX">原点とのベース</param>
        /// <param name="basisY">原点とのベース</param>
        /// <param name="extrudeVec">原点とのベース</param>
        /// <returns></returns>
        public int CreateBasePlate(ref DirectShape drShape,
                                     double dWidth,
                                     double dHeight,
                                     double dHenWidth,
                                     double dHenHeight,
                                     List<RvSteelSection.CornerCut> corner,
                                     double dThick,
                                     int nExtrudFlg,
                                     XYZ orign,
                                     XYZ basisX,
                                     XYZ basisY,
                                     XYZ extrudeVec,
                                     string sMark = null)
        {
            Solid solid = null;
            // Non-zero codes come back unchanged and no element is created; on success the single
            // solid becomes one DirectShape with the optional mark.
            int nRet = CreateBasePlate(ref solid, dWidth, dHeight, dHenWidth, dHenHeight, corner, dThick, nExtrudFlg, orign, basisX, basisY, extrudeVec);
            if (nRet != 0)
            {
                return nRet;
            }

            drShape = CreateDirectShapeTransWarning(solid, sMark);

            return 0;
        }
        #endregion

        #region パーツプレート
        /// <summary>
        /// パーツプレートの生成
        /// </summary>
        /// <param name="dWidth">横幅の長さ</param>
        /// <param name="dThick">板厚</param>
        /// <param name="orign">原点(一方の座標系)</param>
        /// <param name="basisX">原点とのベース</param>
        /// <param name="basisY">原点とのベース</param>
        /// <param name="extrudeVec">原点とのベース</param>
        /// <returns></returns>
        public int CreatePzPlate(ref Solid solid,
                                     double dWidth,
                                     double dUpWidth,
                                     double dRHeight,
                                     double dLHeight,
                                     double dAdjust,
                                     double dThick,
                                     int nExtrudFlg,
                                     XYZ orign,
                                     XYZ basisX,
                                     XYZ basisY,
                                     XYZ extrudeVec)
        {


            // Same steps and return codes as CreateBasePlate; only the outline helper differs,
            // taking the two widths, two heights and an adjustment value.
            if (RvGeom.RvGeomFuncs.CompareDouble(dThick, 0) <= 0)
            {
                return -1;							// 板厚がない
            }

            // 方向ベクトル
            XYZ xVec = basisX;
            XYZ yVec = basisY;
            XYZ zVec = xVec.CrossProduct(yVec);

            Transform trans = RvGeom.RvGeomFuncs.GetTransformFromVector(RvGeom.RvGeomFuncs.MmToFeet(orign),
                                                                        xVec,
                                                                        yVec,
                                                                        zVec);
            if (trans == null)
            {
                return -3; 						// 座標変換行列の生成失敗
            }

            if (nExtrudFlg == 1)
            {
                //ZベースをExtrud方向へ変更する
                ExtrudTransformAdjust(ref trans,
                                       extrudeVec,
                                       dThick);
            }

            //断面
            CurveLoop section = new CurveLoop();
            // A negative result fails with -1; zero or positive is accepted.
            int nSectionType = RvSteelSection.CreateSectionPzpl(ref section, dWidth, dUpWidth, dRHeight, dLHeight, dAdjust, trans);

            if (nSectionType < 0)
            {
                return -1; 							// 輪郭線の生成失敗
            }

            solid = RvGeom.RvGeomFuncs.CreateExtrusionSolid(new List<CurveLoop>() { section },
                                                             RvGeom.RvGeomFuncs.MmToFeet(dThick),
                                                             extrudeVec,
                                                             this.MaterialId,
                                                             this.GraphicsStyleId);
            if (solid == null)
            {
                return -4; 						// ソリッド生成失敗
            }

            return 0;
        }


        /// <summary>
        /// パーツプレートの生成
        /// </summary>
        /// <param name="dWidth">横幅の長さ</param>
        /// <param name="dThick">板厚</param>
        /// <param name="orign">原点(一方の座標系)</param>
        /// <param name="basisX">原点とのベース</param>
        /// <param name="basisY">原点とのベース</param>
        /// <param name="extrudeVec">原点とのベース</param>
        /// <returns></returns>
        public int CreatePzPlate(ref DirectShape drShape,
                                     double dWidth,
                                     double dUpWidth,
                                     double dRHeight,
                                     double dLHeight,
                                     double dAdjust,
                                     double dThick,
                                     int nExtrudFlg,
                                     XYZ orign,
                                     XYZ basisX,
                                     XYZ basisY,
                                     XYZ extrudeVec,
                                     string sMark = null)
        {
            Solid solid = null;
            int nRet = CreatePzPlate(ref solid, dWidth, dUpWidth, dRHeight, dLHeight, dAdjust, dThick, nExtrudFlg, orign, basisX, basisY, extrudeVec);
            if (nRet != 0)
            {
                return nRet;
            }

            drShape = CreateDirectShapeTransWarning(solid, sMark);

            return 0;
        }
        #endregion

        #region 多角形プレート
        /// <summary>
        /// 多角形プレートソリッドの生成
        /// </summary>
        /// <param name="solid">ソリッド</param>
        /// <param name="poly">ポリゴン</param>
        /// <param name="dThick">板厚さ</param>
        /// <param name="orign">原点</param>
        /// <param name="basisX">Xベクトル</param>
        /// <param name="basisY">Yベクトル</param>
        /// <param name="extrudeVec">押し出し方向ベクトル</param>
        /// <returns>エラーコード</returns>
        public Int32 CreatePlatePolygon(ref Solid solid,
                                         RvPolygon poly,
                                         double dThick,
                                         int nExtrudFlg,
                                         XYZ orign,
                                         XYZ basisX,
                                         XYZ basisY,
                                         XYZ extrudeVec,
                                         string sMark = null)
        {
            // Validates the input, builds the frame from normalized basis vectors, lets the
            // polygon produce its curve loop in that frame, and extrudes it along the normalized
            // extrudeVec. Returns -1 for a missing polygon, an open polygon or a thickness of zero
            // or less, -3 for a failed transform or loop, and -4 for a failed extrusion; sMark
            // does not affect the solid.
            if (poly == null)
            {
                return -1;    // ポリゴンが指定されていない
            }

            if (poly.bClosed == false)
            {
                return -1;    // 閉じていない
            }

            if (RvGeom.RvGeomFuncs.CompareDouble(dThick, 0) <= 0)
            {
                return -1;    // 板厚さが指定されていない
            }

            // Normalizing here means vectors of any length give the same frame, which the
            // rectangle and circle builders don't do.
            XYZ xVec = basisX.Normalize();
            XYZ yVec = basisY.Normalize();
            XYZ zVec = xVec.CrossProduct(yVec);

            Transform trans = RvGeom.RvGeomFuncs.GetTransformFromVector(RvGeom.RvGeomFuncs.MmToFeet(orign),
                                                                        xVec,
                                                                        yVec,
                                                                        zVec);
            if (trans == null)
            {
                return -3;    // 座標変換行列の生成に失敗
            }

            if (nExtrudFlg == 1)
            {
                //ZベースをExtrud方向へ変更する
                ExtrudTransformAdjust(ref trans,
                                       extrudeVec,
                                       dThick);
            }

            //断面
            CurveLoop section = poly.CreateCurveLoop(trans);
            if (section == null)
            {
                return -3;    // ポリゴン線の生成に失敗
            }

            // The direction is normalized before extrusion, so only its direction matters, not its
            // length.
            XYZ extrudeVecNorm = extrudeVec.Normalize();

            solid = RvGeom.RvGeomFuncs.CreateExtrusionSolid(new List<CurveLoop>() { section },
                                                             RvGeom.RvGeomFuncs.MmToFeet(dThick),
                                                             extrudeVecNorm,
                                                             this.MaterialId,
                                                             this.GraphicsStyleId);
            if (solid == null)
            {
                return -4;    // ソリッドの生成に失敗
            }

            return 0;
        }

        /// <summary>
        /// 多角形プレートシェープの生成
        /// </summary>
        /// <param name="drShape">シェープ</param>
        /// <param name="poly">ポリゴン</param>
        /// <param name="dThick">板厚さ</param>
        /// <param name="orign">原点</param>
        /// <param name="basisX">Xベクトル</param>
        /// <param name="basisY">Yベクトル</param>
        /// <param name="extrudeVec">押し出し方向ベクトル</param>
        /// <returns>エラーコード</returns>
        public Int32 CreatePlatePolygon(ref DirectShape drShape,
                                         RvPolygon poly,
                                         double dThick,
                                         int nExtrudFlg,
                                         XYZ orign,
                                         XYZ basisX,
                                         XYZ basisY,
                                         XYZ extrudeVec,
                                         string sMark = null)
        {
            Solid solid = null;
            // Forwards sMark too, though the solid is built the same; the mark is applied only
            // when the DirectShape is created below.
            int nRet = CreatePlatePolygon(ref solid, poly, dThick, nExtrudFlg, orign, basisX, basisY, extrudeVec, sMark);
            if (nRet != 0)
            {
                return nRet;
            }

            drShape = CreateDirectShapeTransWarning(solid, sMark);

            return 0;
        }
        #endregion

        #region 四角プレート
        /// <summary>
        /// 四角プレートソリッドの生成
        /// </summary>
        /// <param name="solid">ソリッド</param>
        /// <param name="dWidth">横幅の長さ</param>
        /// <param name="dHeight">高さの長さ</param>
        /// <param name="dThick">間隔</param>
        /// <param name="orign">原点</param>
        /// <param name="basisX">ベクトルx</param>
        /// <param name="basisY">ベクトルy</param>
        /// <param name="vecExtrud">押し出し方向ベクトル</param>
        /// <param name="conerType">角の形状</param>
        /// <param name="dConerR">角のRサイズ</param>
        /// <returns>エラーコード</returns>
        public Int32 CreatePlateRectangle(ref Solid solid,
                                           double dWidth,
                                           double dHeight,
                                           double dThick,
                                           int nExtrudFlg,
                                           XYZ orign,
                                           XYZ basisX,
                                           XYZ basisY,
                                           XYZ vecExtrud, 
                                           RvPolygon.VertexType conerType = RvPolygon.VertexType.POINT,
                                           double dConerR = 0)
        {

            // Width, height and thickness must each be above zero by CompareDouble, else -1 and
            // nothing is built; CreateSteel depends on this to skip a clip box it cannot build.
            if ((RvGeom.RvGeomFuncs.CompareDouble(dWidth, 0) <= 0) ||
                (RvGeom.RvGeomFuncs.CompareDouble(dHeight, 0) <= 0) ||
                (RvGeom.RvGeomFuncs.CompareDouble(dThick, 0) <= 0))
            {
                return -1;    // パラメータが指定されていない
            }

            // Plane normal is basisX × basisY without normalizing, while extrusion follows
            // vecExtrud, which may differ from this normal.
            XYZ zVec = basisX.CrossProduct(basisY);

            Transform trans = RvGeom.RvGeomFuncs.GetTransformFromVector(RvGeom.RvGeomFuncs.MmToFeet(orign),
                                                                        basisX,
                                                                        basisY,
                                                                        zVec);
            if (trans == null)
            {
                return -2;    // 座標変換行列の生成に失敗
            }

            if (nExtrudFlg == 1)
            {
                //ZベースをExtrud方向へ変更する
                ExtrudTransformAdjust(ref trans,
                                       vecExtrud,
                                       dThick);
            }

            //ポリゴンの設定
            RvPolygon poly = new RvPolygon();
            // The rectangle is set up at XYZ.Zero in the local frame, with the optional corner
            // type and radius, and the transform then places it; dimensions stay in mm here.
            poly.SetRectangle(XYZ.Zero, dWidth, dHeight, conerType, dConerR);

            CurveLoop section = poly.CreateCurveLoop(trans);
            if (section == null)
            {
                return -3;    // 輪郭線の生成に失敗
            }

            solid = RvGeom.RvGeomFuncs.CreateExtrusionSolid(new List<CurveLoop>() { section },
                                                             RvGeom.RvGeomFuncs.MmToFeet(dThick),
                                                             vecExtrud,
                                                             this.MaterialId,
                                                             this.GraphicsStyleId);
            if (solid == null)
            {
                return -4;    // ソリッド生成に失敗
            }

            return 0;
        }

        /// <summary>
        /// 四角プレートシェープの生成
        /// </summary>
        /// <param name="drShape">シェープ</param>
        /// <param name="dWidth">横幅の長さ</param>
        /// <param name="dHeight">高さの長さ</param>
        /// <param name="dThick">間隔</param>
        /// <param name="orign">原点</param>
        /// <param name="basisX">ベクトルx</param>
        /// <param name="basisY">ベクトルy</param>
        /// <param name="basisZ">ベクトルz</param>
        /// <param name="conerType">角の形状</param>
        /// <param name="dConerR">角のRサイズ</param>
        /// <returns>エラーコード</returns>
        public Int32 CreatePlateRectangle(ref DirectShape drShape,
                                           double dWidth,
                                           double dHeight,
                                           double dThick,
                                           int nExtrudFlg,
                                           XYZ orign,
                                           XYZ basisX,
                                           XYZ basisY,
                                           XYZ basisZ,
                                           string sMark = null,
                                           RvPolygon.VertexType conerType = RvPolygon.VertexType.POINT,
                                           double dConerR = 0)
        {
            Solid solid = null;
            // The argument named basisZ becomes vecExtrud, the extrusion direction, and the mark
            // is kept for the DirectShape step.
            int nRet = CreatePlateRectangle(ref solid,
                                              dWidth,
                                              dHeight,
                                              dThick,
                                              nExtrudFlg,
                                              orign,
                                              basisX,
                                              basisY,
                                              basisZ,
                                              conerType,
                                              dConerR);
            if (nRet != 0)
            {
                return nRet;
            }

            drShape = CreateDirectShapeTransWarning(solid, sMark);

            return 0;
        }

        #endregion

        #region 円形プレート
        /// <summary>
        /// 円形プレートソリッドの生成
        /// </summary>
        /// <param name="dDiameterh">直径の長さ</param>
        /// <param name="dThick">間隔</param>
        /// <param name="orign">原点</param>
        /// <param name="basisX">ベクトルx</param>
        /// <param name="basisY">ベクトルy</param>
        /// <param name="extrudeVec">ベクトルz</param>
        /// <returns></returns>
        public Int32 CreatePlateRound(ref Solid solid,
                                           double dDiameterh,
                                           double dThick,
                                           int nExtrudFlg,
                                           XYZ orign,
                                           XYZ basisX,
                                           XYZ basisY,
                                           XYZ extrudeVec)
        {

            // A diameter or thickness of zero or less returns -1 before any geometry is made.
            if ((RvGeom.RvGeomFuncs.CompareDouble(dDiameterh, 0) <= 0) ||
                (RvGeom.RvGeomFuncs.CompareDouble(dThick, 0) <= 0))
            {
                return -1;    // パラメータが指定されていない
            }

            XYZ zVec = basisX.CrossProduct(basisY);

            Transform trans = RvGeom.RvGeomFuncs.GetTransformFromVector(RvGeom.RvGeomFuncs.MmToFeet(orign),
                                                                        basisX,
                                                                        basisY,
                                                                        zVec);
            if (trans == null)
            {
                return -2;    // 座標変換行列の生成に失敗
            }

            if (nExtrudFlg == 1)
            {
                //ZベースをExtrud方向へ変更する
                ExtrudTransformAdjust(ref trans,
                                       extrudeVec,
                                       dThick);
            }

            //ポリゴンの設定
            RvPolygon poly = new RvPolygon();
            // SetCircle takes a radius, so the diameter is halved: 200 becomes a circle of radius
            // 100 at the local origin.
            poly.SetCircle(XYZ.Zero, dDiameterh / 2.0);

            CurveLoop section = poly.CreateCurveLoop(trans);
            if (section == null)
            {
                return -3;    // 輪郭線の生成に失敗
            }

            solid = RvGeom.RvGeomFuncs.CreateExtrusionSolid(new List<CurveLoop>() { section },
                                                             RvGeom.RvGeomFuncs.MmToFeet(dThick),
                                                             extrudeVec,
                                                             this.MaterialId,
                                                             this.GraphicsStyleId);
            if (solid == null)
            {
                return -4;    // ソリッド生成に失敗
            }

            return 0;
        }

        /// <summary>
        /// 円形プレートシェープの生成
        /// </summary>
        /// <param name="drShape">シェープ</param>
        /// <param name="dDiameterh">直径の長さ</param>
        /// <param name="dThick">間隔</param>
        /// <param name="orign">原点</param>
        /// <param name="basisX">ベクトルx</param>
        /// <param name="basisY">ベクトルy</param>
        /// <param name="extrudeVec">ベクトルz</param>
        /// <returns></returns>
        public Int32 CreatePlateRound(ref DirectShape drShape,
                                           double dDiameterh,
                                           double dThick,
                                           int nExtrudFlg,
                                           XYZ orign,
                                           XYZ basisX,
                                           XYZ basisY,
                                           XYZ extrudeVec,
                                           string sMark = null)
        {
            Solid solid = null;
            // The return code is not checked; failure is detected by the solid still being null,
            // so any failure is reported as -4.
            CreatePlateRound(ref solid,
                             dDiameterh,
                             dThick,
                             nExtrudFlg,
                             orign,
                             basisX,
                             basisY,
                             extrudeVec);

            if (solid == null)
            {
                return -4;    // ソリッド生成に失敗
            }

            drShape = CreateDirectShapeTransWarning(solid, sMark);

            return 0;
        }
        #endregion
        #endregion

        #region DirectShape関係

        /// <summary>
        /// DirectShapeのTransactionを意識した生成
        /// </summary>
        /// <param name="solid">生成対象オブジェクト</param>
        /// <param name="sMark">紐づけ用マーク</param>
        /// <returns>DirectShape</returns>
        public DirectShape CreateDirectShapeTransWarning(Solid solid, string sMark)
        {
            // Wraps one solid in a list so the single-solid and multi-solid paths share the same
            // creation code.
            List<Solid> solids = new List<Solid>();
            solids.Add(solid);

            return CreateDirectShapeTransWarning(solids, sMark);
        }

        /// <summary>
        /// DirectShapeのTransactionを意識した生成
        /// </summary>
        /// <param name="solidList">生成対象オブジェクトリスト</param>
        /// <param name="sMark">紐づけ用マーク</param>
        /// <returns>DirectShape</returns>
        public DirectShape CreateDirectShapeTransWarning(List<Solid> solidList, string sMark)
        {
            // The swallower is attached before the element is created so warnings raised by that
            // creation are covered; with Transaction null, creation proceeds without it.
            if (Transaction != null)
            {
                // 警告を表示しないようにする
                RvCommonFuncs.CreateTransactionWarningSwallower(Transaction, 1, null, null);
            }

            // Returns null when the list is empty, when creation throws ArgumentException, or when
            // the mark can't be written.
            DirectShape drShape = CreateDirectShape(solidList, sMark);
            if (drShape == null)
            {
                return null;
            }

            return drShape;
        }

        /// <summary>
        /// DirectShapeの生成
        /// </summary>
        /// <param name="solid">生成対象オブジェクト</param>
        /// <param name="sMark">紐づけ用マーク</param>
        /// <returns>DirectShape</returns>
        public DirectShape CreateDirectShape(Solid solid, string sMark)
        {
            List<Solid> solids = new List<Solid>();
            solids.Add(solid);

            return CreateDirectShape(solids, sMark);
        }

        /// <summary>
        /// DirectShapeの生成
        /// </summary>
        /// <param name="solidList">生成対象オブジェクトリスト</param>
        /// <param name="sMark">紐づけ用マーク</param>
        /// <returns>DirectShape</returns>
        public DirectShape CreateDirectShape(List<Solid> solidList, string sMark)
        {
            // Solids are copied into a GeometryObject list because the general overload takes
            // IList<GeometryObject>.
            List<GeometryObject> geomList = new List<GeometryObject>();

            foreach (Solid solid in solidList)
            {
                geomList.Add(solid);
            }

            // null is passed as the mark so it is written only once, in the step below, not also
            // inside the general overload.
            DirectShape drShape = CreateDirectShape(geomList, null);
            if (drShape != null)
            {
                // A null mark skips marking; an empty mark passes through SetDirectShapeMark,
                // which writes nothing and reports success.
                if (sMark != null)
                {
                    if (SetDirectShapeMark(drShape, sMark) == false)
                    {
                        return null;
                    }
                }
            }

            return drShape;
        }

        public DirectShape CreateDirectShape(IList<GeometryObject> geomObjList, string sMark = null)
        {
            // A null or empty list returns null before anything is created in DbDoc.
            if (geomObjList == null || geomObjList.Count <= 0)
            {
                return null;						// 生成する形状が存在しない
            }

            try
            {
                // The BuiltInCategory is turned into an ElementId for the category of the new
                // element.
                DirectShape drShape = DirectShape.CreateElement(DbDoc, new ElementId(Category));
                if (drShape == null)
                {
                    return null;					// DirectShapeの取得失敗
                }

                // An empty string is not null, so the default empty GUIDs are still assigned. The
                // data GUID goes into ApplicationDataId.
                if (AppGUID != null)
                {
                    drShape.ApplicationId = AppGUID;
                }

                if (AppDataGUID != null)
                {
                    drShape.ApplicationDataId = AppDataGUID;
                }

                // DirectShapeに形状を設定する
                drShape.SetShape(geomObjList);

                // A non-null mark is written through SetDirectShapeMark, and a failed write makes
                // the method return null.
                if (drShape != null)
                {
                    if (sMark != null)
                    {
                        if (SetDirectShapeMark(drShape, sMark) == false)
                        {
                            return null;
                        }
                    }
                }
                return drShape;

            }
            catch (System.ArgumentException)
            {

            }

            // Reached only after an ArgumentException from the creation or shape calls; any other
            // exception type is not caught here.
            return null;
        }

        /// <summary>
        /// シェープに紐づけるマークの設定
        /// </summary>
        /// <param name="drShape">紐づけるシェープ</param>
        /// <param name="sMark">紐づける名称</param>
        /// <returns></returns>
        public bool SetDirectShapeMark(DirectShape drShape, string sMark)
        {
            // Returns false for a null shape, true without writing for an empty mark, and
            // otherwise writes ALL_MODEL_MARK, mapping any non-zero result of
            // SetDirectShapeParameter to false. sMark must not be null, since Length is read; the
            // callers in this class check for null first.
            if (drShape == null)
            {
                return false;
            }

            // An empty mark counts as success, so callers go on as if marking had worked.
            if (sMark.Length <= 0)
            {
                return true;
            }

            //マークをつけて、シェープとして生成 
            if (RvCommonFuncs.SetDirectShapeParameter(ref drShape,
                                                      DbDoc,
                                                      BuiltInParameter.ALL_MODEL_MARK,
                                                      sMark) != 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Extrud方向と合うように補正
        /// </summary>
        /// <param name="trans"></param>
        /// <param name="extrudeVec"></param>
        /// <param name="ExtrudThick"></param>
        public void ExtrudTransformAdjust(ref Transform trans, XYZ extrudeVec, double ExtrudThick)
        {

            // Moves the origin half the thickness against extrudeVec so that a later extrusion of
            // the full thickness along extrudeVec is centred on the original plane; a null
            // transform is left as is. The Transform object passed in is changed, so callers that
            // still need the original copy it first.
            if (trans == null)
            {
                return;
            }

            // 方向ベクトル
            double dot = extrudeVec.DotProduct(trans.BasisZ);

            // Example: thickness 12 mm with extrudeVec along +BasisZ gives dot > 0, so the origin
            // moves 6 mm down BasisZ and the extrusion spans -6 to +6 mm.
            double dOfs = 0;

            // With extrudeVec opposite BasisZ the sign flips, so the origin still moves against
            // extrudeVec; a dot of exactly 0 (an extrusion within the plane) takes the else
            // branch.
            if (dot > 0.0)
            {
                dOfs = -(RvGeom.RvGeomFuncs.MmToFeet(ExtrudThick) / 2.0);
            }
            else
            {
                dOfs = (RvGeom.RvGeomFuncs.MmToFeet(ExtrudThick) / 2.0);
            }

            // 原点を補正する

            trans.Origin = trans.OfPoint(new XYZ(0.0, 0.0, dOfs));
        }
        #endregion

        #region Brepデータ変換
        /// <summary>
        /// Brepソリッドのクリア
        /// </summary>
        public void ClearBrepSolid()
        {
            // Removes every entry, so the next tessellation starts only from faces added
            // afterwards; SetBrepSolid does not call this itself.
            DicBrepSolid.Clear();
        }

        /// <summary>
        /// Brepソリッドにソリッドを追加
        /// </summary>
        /// <param name="OuterVertices">追加ソリッドの外周面情報</param>
        /// <param name="InnerVertices">追加ソリッドの内周面情報</param>
        public void AddSolidFace(List<XYZ> OuterVertices, List<List<XYZ>> InnerVertices = null)
        {
            // Shorthand that always adds the face to solid number 0.
            AddSolidFace(0, OuterVertices, InnerVertices);
        }

        /// <summary>
        /// Brepソリッドにソリッドを追加
        /// </summary>
        /// <param name="nIndex">対象番号0スタートデフォルト0</param>
        /// <param name="OuterVertices">追加ソリッドの外周面情報</param>
        /// <param name="InnerVertices">追加ソリッドの内周面情報</param>
        public void AddSolidFace(int nIndex, List<XYZ> OuterVertices, List<List<XYZ>> InnerVertices = null)
        {
            BrepSolid brSolid = null;
            // Creates the BrepSolid when the index is missing or maps to null, so a face can be
            // added to any new index without setting it up first.
            if (DicBrepSolid.TryGetValue(nIndex, out brSolid) == false || brSolid == null)
            {
                brSolid = new BrepSolid();
                DicBrepSolid[nIndex] = brSolid;
            }

            // The result of GetBrepSolid is ignored: an empty face is dropped, but the entry
            // created just above stays in the dictionary, possibly with no faces.
            GetBrepSolid(DicBrepSolid[nIndex], OuterVertices, InnerVertices);
        }

        /// <summary>
        /// Brepソリッドへのフェイス追加
        /// </summary>
        /// <param name="brSolid">Brepソリッド</param>
        /// <param name="OuterVertices">外周面情報</param>
        /// <param name="InnerVertices">内周面情報</param>
        /// <returns></returns>
        public bool GetBrepSolid(BrepSolid brSolid, List<XYZ> OuterVertices, List<List<XYZ>> InnerVertices = null)
        {
            //フェイスを生成
            BrepFace Face = new BrepFace();
            
            //Faceに外周点をセット
            foreach (XYZ vertex in OuterVertices)
            {
                // Outer vertices keep their given order, which becomes the boundary order of the
                // tessellated face; no unit conversion happens here, as
                // GetTessellatedShapeGeomList converts from mm later.
                Face.AddOuter(vertex);
            }
            
            //Faceに内周点をセット
            if (InnerVertices != null)
            {
                // Each inner list object is stored as it is, so changes the caller later makes to
                // those lists show up in the face.
                foreach (List<XYZ> inner in InnerVertices)
                {
                    Face.AddInner(inner);
                }
            }
            
            //フェイスが空の場合は、falseで終了
            if (Face.OuterFace.Count == 0 && Face.InnerFaces.Count == 0)
            {
                // Only a face with no outer vertices and no inner loops is rejected; a face with
                // inner loops alone is kept and later skipped with code 1 during tessellation.
                return false;
            }

            //Faceを追加
            brSolid.Add(Face);

            return true;
        }
        #endregion

        #region DirectShapeのプレート生成
        #region Tessellated方式
        /// <summary>
        /// Tessellated方式でトランザクションを意識したシェイプ生成
        /// </summary>
        /// <param name="drShape">生成したシェイプ</param>
        /// <param name="sMark">紐づけ用マーク</param>
        /// <returns></returns>
        public int CreateTessellatedShapeTransWarning(ref DirectShape drShape, string sMark = null)
        {
            // Attaches the warning swallower, when Transaction is set, before any tessellated
            // shape is created, then runs the normal tessellated path.
            if (Transaction != null)
            {
                // 警告を表示しないようにする
                RvCommonFuncs.CreateTransactionWarningSwallower(Transaction, 1, null, null);
            }

            // Returns the tessellation status code, not whether an element was created; drShape
            // may be null even when the code is 0.
            return CreateTessellatedShape(ref drShape, sMark);
        }

        /// <summary>
        /// Tessellated方式でシェイプ生成
        /// </summary>
        /// <param name="drShape">生成したシェイプ</param>
        /// <param name="sMark">紐づけ用マーク</param>
        /// <returns></returns>
        public int CreateTessellatedShape(ref DirectShape drShape, string sMark = null)
        {
            //生成対象
            List<Solid> solidList = new List<Solid>();
            // Both lists are filled by GetTessellatedShapeGeomList; which one is used depends on
            // the status code it returns.
            List<GeometryObject> geomList = new List<GeometryObject>();

            //Tesselatedでソリッドとジオメトリリストを生成
            int nRetCode = GetTessellatedShapeGeomList(solidList, geomList);

            //ソリッド以外のジオメトリが生成されたパターン
            if (nRetCode == 2)
            {
                //ジオメトリリストからDirectShapeを生成
                drShape = CreateDirectShape(geomList, sMark);

                // For code 2 the shape is made straight from the raw geometry objects through
                // CreateDirectShape, without the warning wrapper; codes 0, 1 and -1 use the solid
                // list instead.
                return nRetCode;
            }

            //トランザクションありでDirectShapeを作成
            drShape = CreateDirectShapeTransWarning(solidList, sMark);

            return nRetCode;
        }

        /// <summary>
        /// TesselatedShapeオブジェクトによるソリッド・ジオメトリリスト生成
        /// </summary>
        /// <param name="solidList">ソリッドリスト</param>
        /// <param name="geomList">ジオメトリリスト</param>
        /// <returns>0:成功 1:外周のない面あり 2:ソリッド以外のジオメトリ -1:例外発生</returns>
        public int GetTessellatedShapeGeomList(List<Solid> solidList, List<GeometryObject> geomList)
        {
            // Holds the last condition met: it starts at 0 and is only ever set to 1, 2 or -1,
            // never back to 0, so for example a face without an outline in the last entry gives 1
            // even if an earlier entry gave 2.
            int nRet = 0;

            //材料のエレメントIDを取得
            ElementId matId = MaterialId;
            // Tessellated faces need a non-null material id, so a null property falls back to
            // InvalidElementId without changing MaterialId itself.
            if (matId == null)
            {
                matId = Autodesk.Revit.DB.ElementId.InvalidElementId;
            }
            
            // Each dictionary entry gets its own builder and yields at most one solid and one
            // geometry object.
            foreach (KeyValuePair<int, BrepSolid> kv in DicBrepSolid)
            {
                try
                {
                    TessellatedShapeBuilder builder = new TessellatedShapeBuilder();
                    // Passing true opens the face set as one meant to enclose a solid, so all
                    // faces of the entry are added to one set.
                    builder.OpenConnectedFaceSet(true);

                    // TessellatedFaceを作成する
                    foreach (BrepFace brShell in kv.Value.Faces)
                    {
                        // 外周面がない場合は処理できない(プレートの生成のみ処理可能)
                        if (brShell.OuterFace.Count <= 0)
                        {
                            // A face without an outer loop can't become a TessellatedFace; it is
                            // left out, the rest of the entry continues, and the status becomes 1.
                            nRet = 1;		//作成できなかった
                            continue;		// 次の図形を処理する
                        }

                        //外周線のリストを作成(feetに変換)
                        IList<XYZ> outer = new List<XYZ>();
                        // BrepFace coordinates are taken to be in mm and each one is converted to
                        // feet, since the builder works in Revit's internal feet.
                        for (int i = 0; i < brShell.OuterFace.Count; i++)
                        {
                            //Feetに変換
                            outer.Add(RvGeom.RvGeomFuncs.MmToFeet(brShell.OuterFace[i]));
                        }

                        //空洞を定義しているとき
                        if (brShell.InnerFaces != null && brShell.InnerFaces.Count > 0)
                        {
                            // The outer loop goes first and each inner loop after it, which is how
                            // a TessellatedFace with openings is given.
                            IList<IList<XYZ>> loops = new List<IList<XYZ>>();
                            //外周線リストを追加
                            loops.Add(outer);

                            //空洞線のリストを作成(feetに変換)
                            for (int i = 0; i < brShell.InnerFaces.Count; i++)
                            {
                                //初期化
                                IList<XYZ> inner = new List<XYZ>();

                                for (int ii = 0; ii < brShell.InnerFaces[i].Count; ii++)
                                {
                                    //Feetに変換
                                    inner.Add(RvGeom.RvGeomFuncs.MmToFeet(brShell.InnerFaces[i][ii]));
                                }

                                //空洞線リストを追加
                                loops.Add(inner);
                            }

                            //TessellatedFaceを作成してBuilderに設定する
                            builder.AddFace(new TessellatedFace(loops, matId));
                        }
                        //空洞が存在しない場合
                        else
                        {
                            //TessellatedFaceを作成してBuilderに設定する
                            builder.AddFace(new TessellatedFace(outer, matId));
                        }
                    }

                    // The face set must be closed before Build; Build runs with the builder's
                    // default target and fallback settings.
                    builder.CloseConnectedFaceSet();
                    builder.Build();
                    // Only the first object of the result is used below; any further objects the
                    // builder returns are ignored.
                    IList<GeometryObject> gol = builder.GetBuildResult().GetGeometricalObjects();

                    //ソリッドが生成されていないとき
                    if (gol == null || gol.Count <= 0 || (gol[0] as Solid) == null)
                    {
                        // A first object that is not a Solid sets code 2, which later makes
                        // CreateTessellatedShape use the raw geometry list instead of the solid
                        // list.
                        nRet = 2;	// Tessellatedによる処理をキャンセルする
                    }
                    else
                    {
                        //ソリッドをリストに設定
                        Solid WorkSolid = gol[0] as Solid;
                        // Only a real Solid goes into solidList, so this list may end up shorter
                        // than geomList.
                        solidList.Add(WorkSolid);
                    }

                    //gobをリストに設定
                    if (gol != null)
                    {
                        //ジオメトリオブジェクトを作成
                        GeometryObject gob = gol[0];
                        // The first object is added whatever its type, so geomList has one object
                        // per built entry, solids included.
                        geomList.Add(gob);
                    }
                    

                }
                catch
                {
                    // Any exception stops the loop: the remaining entries are not processed, and
                    // the lists keep what earlier entries produced.
                    nRet = -1;
                    break;
                }
            }

            return nRet;
        }
        #endregion
        #endregion

        #region ボルト
        /// <summary>
        /// ボルトのサイズを取得
        /// </summary>
        /// <param name="dHeadH"></param>
        /// <param name="dHeadW"></param>
        /// <param name="dDiameter"></param>
        public void GetBoltHeadSize(ref double dHeadH, ref double dHeadW, double dDiameter)
        {
            // Values start at the smallest row and are replaced by the row whose half-open range
            // holds dDiameter, compared through CompareDouble: [20,22), [22,24), [24,27), [27,30)
            // and 30 or more. A diameter below 20, including 0 or a negative value, keeps the
            // first row. Example: 22 falls in [22,24) and gives 14 and 38.5.
            dHeadH = 10; dHeadW = 27;
            // Each lower bound is inclusive and each upper bound exclusive, so a diameter of
            // exactly 20 gets the second row and 19.99 keeps the first, within CompareDouble's
            // tolerance.
            if ((RvGeom.RvGeomFuncs.CompareDouble(dDiameter, 20) >= 0) &&
                (RvGeom.RvGeomFuncs.CompareDouble(dDiameter, 22) < 0))
            {
                dHeadH = 13; dHeadW = 34;
            }
            else if ((RvGeom.RvGeomFuncs.CompareDouble(dDiameter, 22) >= 0) &&
                (RvGeom.RvGeomFuncs.CompareDouble(dDiameter, 24) < 0))
            {
                dHeadH = 14; dHeadW = 38.5;
            }
            else if ((RvGeom.RvGeomFuncs.CompareDouble(dDiameter, 24) >= 0) &&
                (RvGeom.RvGeomFuncs.CompareDouble(dDiameter, 27) < 0))
            {
                dHeadH = 15; dHeadW = 43.0;
            }
            else if ((RvGeom.RvGeomFuncs.CompareDouble(dDiameter, 27) >= 0) &&
                (RvGeom.RvGeomFuncs.CompareDouble(dDiameter, 30) < 0))
            {
                dHeadH = 17; dHeadW = 49.0;
            }
            else if (RvGeom.RvGeomFuncs.CompareDouble(dDiameter, 30) >= 0)
            {
                dHeadH = 19; dHeadW = 55.0;
            }
        }

        /// <summary>
        /// ボルトのナットサイズを取得
        /// </summary>
        /// <param name="dNutH"></param>
        /// <param name="dNutB"></param>
        /// <param name="dNutC"></param>
        /// <param name="dDiameter"></param>
        public void GetBoltNutSize(ref double dNutH, ref double dNutB, ref double dNutC, double dDiameter)
        {
            // Same diameter ranges as GetBoltHeadSize, with three outputs per row; below 20 the
            // first row stays. Example: diameter 24 is in [24,27) and gives 24, 41 and 47.3.
            dNutH = 16; dNutB = 27; dNutC = 31.2;
            if ((RvGeom.RvGeomFuncs.CompareDouble(dDiameter, 20) >= 0) &&
                (RvGeom.RvGeomFuncs.CompareDouble(dDiameter, 22) < 0))
            {
                dNutH = 20; dNutB = 32.0; dNutC = 37.0;
            }
            else if ((RvGeom.RvGeomFuncs.CompareDouble(dDiameter, 22) >= 0) &&
                (RvGeom.RvGeomFuncs.CompareDouble(dDiameter, 24) < 0))
            {
                dNutH = 22; dNutB = 36.0; dNutC = 41.6;
            }
            else if ((RvGeom.RvGeomFuncs.CompareDouble(dDiameter, 24) >= 0) &&
                (RvGeom.RvGeomFuncs.CompareDouble(dDiameter, 27) < 0))
            {
                dNutH = 24; dNutB = 41.0; dNutC = 47.3;
            }
            else if ((RvGeom.RvGeomFuncs.CompareDouble(dDiameter, 27) >= 0) &&
                (RvGeom.RvGeomFuncs.CompareDouble(dDiameter, 30) < 0))
            {
                dNutH = 27; dNutB = 46.0; dNutC = 53.1;
            }
            else if (RvGeom.RvGeomFuncs.CompareDouble(dDiameter, 30) >= 0)
            {
                dNutH = 30; dNutB = 50.0; dNutC = 57.7;
            }
        }

        /// <summary>
        /// ボルトの余長を取得
        /// </summary>
        /// <param name="dDiameter">径</param>
        /// <returns>余長</returns>
        public double GetBoltSurplusLength(double dDiameter)
        {
            // Only the nut height is used from the table lookup; the other two outputs are thrown
            // away.
            double dNutH = 0;
            double dNutB = 0;
            double dNutC = 0;
            GetBoltNutSize(ref dNutH, ref dNutB, ref dNutC, dDiameter);

            // Surplus = nut height + 5; example: diameter 20 gives a nut height of 20 and a
            // surplus of 25.
            return (dNutH + 5);
        }

        /// <summary>
        /// ボルトソリッドの生成
        /// </summary>
        /// <param name="solidList">ボルトのソリッド</param>
        /// <param name="nBoltType">ボルトのタイプ</param>
        /// <param name="orign">原点</param>
        /// <param name="basisX">Xベクトル</param>
        /// <param name="basisY">Yベクトル</param>
        /// <param name="extrued">押し出し方向ベクトル</param>
        /// <param name="dDiameter">直径の長さ</param>
        /// <param name="dLeng">長さ</param>
        /// <param name="dOffset">間隔</param>
        /// <param name="bFeetOrign">trueなら座標をFeetからmmにする</param>
        /// <returns></returns>
        public int CreateBoltShape(ref List<Solid> solidList,
                                     int nBoltType,
                                     XYZ orign,
                                     XYZ basisX,
                                     XYZ basisY,
                                     XYZ extrued,
                                     double dDiameter,
                                     double dLeng,
                                     double dOffset,
                                     bool bFeetOrign = false)
        {
            // A new list replaces whatever the caller passed. Type 2 builds head, shank and nut;
            // type 1 builds only the shank, extended by a head height and one diameter; any other
            // type returns 0 with an empty list. Parts that fail to build are left out and don't
            // change the return code.
            solidList = new List<Solid>();
            XYZ newOrign = orign;
            double dDia = dDiameter;
            double dLen = dLeng;
            double dOfs = dOffset;

            // The origin is converted from feet to mm here because the transform below always
            // converts it from mm to feet; both steps together keep a feet origin unchanged.
            if (bFeetOrign == true)
            {
                newOrign = RvGeom.RvGeomFuncs.FeetToMm(orign);
            }

            //Zベクトルを取得
            XYZ zVec = basisX.CrossProduct(basisY);

            //座標変換行列の生成
            Transform trans = RvGeom.RvGeomFuncs.GetTransformFromVector(RvGeom.RvGeomFuncs.MmToFeet(newOrign),
                                                                        basisX,
                                                                        basisY,
                                                                        zVec);
            // Return code 1 means no frame was built; the list is then empty.
            if (trans == null)
            {
                return 1;
            }


            //タイプ2
            if (nBoltType == 2)
            {
                //1PARTS = ボルト頭
                Solid solidHead = null;
                // The head is built behind the origin, so the head's end face lies in the origin
                // plane.
                CreateBoltHead(ref solidHead, trans, extrued, dDia, dOfs);
                if (solidHead != null)
                {
                    solidList.Add(solidHead);
                }
            }

            // Both types get a shank; bHeadNut is true only for type 1, which makes the shank
            // start a head height behind the origin and grow by one diameter, since no separate
            // head or nut is drawn.
            if (nBoltType == 1 || nBoltType == 2)
            {
                bool bHeadNut = false;
                if (nBoltType == 1)
                {
                    bHeadNut = true;
                }

                //2PARTS = ボルト首下
                Solid solidKubi = null;
                // Example for type 2, diameter 20 and length 60: the shank runs from the origin
                // along extrued for 60 + 25 surplus = 85 mm.
                CreateBoltKubiShita(ref solidKubi, trans, extrued, dDia, dLen, dOfs, bHeadNut);
                if (solidKubi != null)
                {
                    solidList.Add(solidKubi);
                }
            }

            //タイプ2
            if (nBoltType == 2)
            {
                //3PARTS = ナット(北海道では座金を付けない)
                Solid solidNut = null;
                // The nut starts dLeng along extrued from the origin; with diameter 20 and length
                // 60 it covers 60 to 80 mm, inside the 85 mm shank.
                CreateBoltNut(ref solidNut, trans, extrued, dDia, dLen, dOfs);
                if (solidNut != null)
                {
                    solidList.Add(solidNut);
                }
            }


            // Success is returned even when some or all part solids are missing; callers must look
            // at the list contents.
            return 0;
        }

        /// <summary>
        /// ボルトシェイプの生成
        /// </summary>
        /// <param name="drShape">ボルトのシェイプ</param>
        /// <param name="nBoltType">ボルトのタイプ</param>
        /// <param name="rvtDoc">ドキュメント</param>
        /// <param name="orign">原点</param>
        /// <param name="basisX">Xベクトル</param>
        /// <param name="basisY">Yベクトル</param>
        /// <param name="extrued">押し出し方向ベクトル</param>
        /// <param name="dDiameter">直径の長さ</param>
        /// <param name="dLeng">長さ</param>
        /// <param name="dOffset">間隔</param>
        /// <param name="bFeetOrign">trueなら座標をFeetからmmにする</param>
        /// <returns></returns>
        public int CreateBoltShape(ref DirectShape drShape,
                                     int nBoltType,
                                     Document rvtDoc,
                                     XYZ orign,
                                     XYZ basisX,
                                     XYZ basisY,
                                     XYZ extrued,
                                     double dDiameter,
                                     double dLeng,
                                     double dOffset,
                                     string sMark,
                                     bool bFeetOrign = false)
        {
            // The return code of the solid builder is not checked; an empty list makes
            // CreateDirectShape return null, so drShape is null while 0 is still returned.
            List<Solid> solidList = null;
            CreateBoltShape(ref solidList,
                             nBoltType,
                             orign,
                             basisX,
                             basisY,
                             extrued,
                             dDiameter,
                             dLeng,
                             dOffset,
                             bFeetOrign);

            drShape = CreateDirectShapeTransWarning(solidList, sMark);

            return 0;
        }

        /// <summary>
        /// Builds a round head of diameter dHeadW and height dHeadH, both from GetBoltHeadSize,
        /// extruded along extrued so that its end lies in the frame's origin plane. Returns -1 for
        /// a diameter of zero or less, -3 for a failed outline and -4 for a failed extrusion.
        /// </summary>
        private int CreateBoltHead(ref Solid solid,
                                     Transform transform,
                                     XYZ extrued,
                                     double dDiameter,
                                     double Offset)
        {

            solid = null;

            if (RvGeom.RvGeomFuncs.CompareDouble(dDiameter, 0) <= 0)
            {
                return -1;						// 径がない
            }

            // ボルトの頭の幅を取得する
            Transform trans = new Transform(transform);

            double dHeadH = 0;
            double dHeadW = 0;
            double dHeadOfs = 0;

            GetBoltHeadSize(ref dHeadH, ref dHeadW, dDiameter);

            dHeadOfs = RvGeom.RvGeomFuncs.MmToFeet(dHeadH);

            // The head must sit behind the origin relative to extrued, so the shift sign depends
            // on whether extrued agrees with BasisZ: with dot > 0 the shift is -h along BasisZ,
            // otherwise +h, and both point against extrued.
            double dot = trans.BasisZ.DotProduct(extrued);
            double dHeadAdjust = dHeadOfs;
            if (dot > 0.0)
            {
                dHeadAdjust = -dHeadAdjust;
            }

            // Example: diameter 20 gives head height 13 mm, so the origin moves 13 mm back and the
            // head spans -13 to 0 mm along extrued.
            XYZ newOrign = trans.OfPoint(new XYZ(0.0, 0.0, dHeadAdjust));
            trans.Origin = newOrign;

            // 輪郭線を作成する

            RvPolygon poly = new RvPolygon();
            // The circle radius is half the head width in mm, e.g. 34 / 2 = 17 for diameter 20.
            poly.SetCircle(XYZ.Zero, dHeadW / 2.0);

            CurveLoop section = poly.CreateCurveLoop(trans);
            if (section == null)
            {
                return -3;						// 輪郭線の生成に失敗
            }

            // Extrusionしてソリッド作成

            solid = RvGeom.RvGeomFuncs.CreateExtrusionSolid(new List<CurveLoop>() { section },
                                                             dHeadOfs,
                                                             extrued,
                                                             this.MaterialId,
                                                             this.GraphicsStyleId);
            if (solid == null)
            {
                return -4;						// ソリッドの生成に失敗
            }

            return 0;
        }

        /// <summary>
        /// Builds the shank as a round extrusion of the bolt diameter. When bHeadNut is true it
        /// starts a head height behind the origin and its length adds that head height and one
        /// diameter; it always adds the surplus from GetBoltSurplusLength. Returns -1, -3 or -4
        /// like the head builder.
        /// </summary>
        private int CreateBoltKubiShita(ref Solid solid,
                                         Transform transform,
                                         XYZ extrued,
                                         double dDiameter,
                                         double dLeng,
                                         double Offset,
                                         bool bHeadNut)
        {

            solid = null;

            if (RvGeom.RvGeomFuncs.CompareDouble(dDiameter, 0) <= 0)
            {
                return -1;						// ボルトの径がない
            }

            // The transform is copied so that moving its origin doesn't change the transform
            // shared with the head and nut builders.
            Transform trans = new Transform(transform);

            double dLen = RvGeom.RvGeomFuncs.MmToFeet(dLeng);
            double dHeadH = 0;
            double dHeadW = 0;
            double dHeadOfs = 0;
            double dKubiD = 0;

            // Only in this mode are dHeadOfs and dKubiD set; otherwise both stay 0 and drop out of
            // the total length.
            if (bHeadNut == true)
            {
                GetBoltHeadSize(ref dHeadH, ref dHeadW, dDiameter);
                dHeadOfs = RvGeom.RvGeomFuncs.MmToFeet(dHeadH);

                //ボルト頭の高さだけ原点を移動する
                double dot = trans.BasisZ.DotProduct(extrued);
                double dAdjust = dHeadOfs;

                if (dot > 0.0)
                {
                    dAdjust = -dAdjust;
                }

                XYZ newOrign = trans.OfPoint(new XYZ(0.0, 0.0, dAdjust));
                trans.Origin = newOrign;

                dKubiD = RvGeom.RvGeomFuncs.MmToFeet(dDiameter);
            }

            RvPolygon poly = new RvPolygon();
            // Radius is half the bolt diameter in mm; the origin may already have been moved back
            // by the head height.
            poly.SetCircle(XYZ.Zero, dDiameter / 2.0);

            CurveLoop section = poly.CreateCurveLoop(trans);
            if (section == null)
            {
                return -3;						// 輪郭線の生成に失敗
            }

            double dSLen = GetBoltSurplusLength(dDiameter);	// 余長
            double dWSLen = RvGeom.RvGeomFuncs.MmToFeet(dSLen);
            // Example for type 1, diameter 20, length 60: 13 + 60 + 20 + 25 = 118 mm, extruded
            // from 13 mm behind the origin. All four terms are in feet at this point.
            double dTotalLen = dHeadOfs + dLen + dKubiD + dWSLen;

            // Extrusionしてソリッド作成
            solid = RvGeom.RvGeomFuncs.CreateExtrusionSolid(new List<CurveLoop>() { section },
                                                             dTotalLen,
                                                             extrued,
                                                             this.MaterialId,
                                                             this.GraphicsStyleId);
            if (solid == null)
            {
                return -4;						// ソリッド生成に失敗
            }

            return 0;
        }

        /// <summary>
        /// Builds a hexagonal prism as tall as the nut height from the table, starting dLeng along
        /// extrued from the frame origin. Returns -1 for a diameter of zero or less, -3 for a
        /// failed outline and -4 for a failed extrusion.
        /// </summary>
        private int CreateBoltNut(ref Solid solid,
                                   Transform transform,
                                   XYZ extrued,
                                   double dDiameter,
                                   double dLeng,
                                   double Offset)
        {

            solid = null;

            if (RvGeom.RvGeomFuncs.CompareDouble(dDiameter, 0) <= 0)
            {
                return -1;						// ボルトの径がない
            }

            Transform trans = new Transform(transform);

            double dNutH = 0;
            double dNutB = 0;
            double dNutC = 0;
            double dNutOfs = 0;

            GetBoltNutSize(ref dNutH, ref dNutB, ref dNutC, dDiameter);

            dNutOfs = RvGeom.RvGeomFuncs.MmToFeet(dNutH);

            //高さ変更
            double dot = trans.BasisZ.DotProduct(extrued);
            // The move is dLeng along extrued: when extrued opposes BasisZ (dot < 0) the local Z
            // offset is negated so the nut still goes forward along extrued.
            double dAdjust = RvGeom.RvGeomFuncs.MmToFeet(dLeng);

            if (dot < 0.0)
            {
                dAdjust = -dAdjust;
            }

            XYZ newOrign = trans.OfPoint(new XYZ(0.0, 0.0, dAdjust));
            trans.Origin = newOrign;

            // 六角ナットの輪郭線を作成する

            RvPolygon poly = new RvPolygon();
            // Six vertices with points at ±C/2 on local Y and flat sides at ±B/2 on local X; for
            // diameter 20 (B 32, C 37) they are (0,18.5), (16,9.25), (16,-9.25), (0,-18.5),
            // (-16,-9.25), (-16,9.25) in mm.
            poly.AddVertex(new XYZ(0, dNutC / 2, 0));
            poly.AddVertex(new XYZ(dNutB / 2, dNutC / 4, 0));
            poly.AddVertex(new XYZ(dNutB / 2, -dNutC / 4, 0));
            poly.AddVertex(new XYZ(0, -dNutC / 2, 0));
            poly.AddVertex(new XYZ(-dNutB / 2, -dNutC / 4, 0));
            poly.AddVertex(new XYZ(-dNutB / 2, dNutC / 4, 0));
            // The polygon is closed before the curve loop is made, so the last edge joins back to
            // the first vertex.
            poly.Closed();

            CurveLoop section = poly.CreateCurveLoop(trans);
            if (section == null)
            {
                return -3;						// 輪郭線の生成に失敗
            }

            // Extrusionしてソリッド作成

            solid = RvGeom.RvGeomFuncs.CreateExtrusionSolid(new List<CurveLoop>() { section },
                                                             dNutOfs,
                                                             extrued,
                                                             this.MaterialId,
                                                             this.GraphicsStyleId);
            if (solid == null)
            {
                return -4;						// ソリッド生成に失敗
            }

            return 0;
        }
        #endregion

        #region 各種部材のプレート生成

        /// <summary>
        /// Builds the two plates of a built-up T from one frame at orign: each plate gets its own
        /// copy of the frame, centred on the origin plane by half of its own extrusion depth, and
        /// both outlines come from CreateSectionSteelBT before extruding along zVec. Returns -1 for
        /// no frame, -2 for no outlines, -3 or -4 for a failed cover or edge extrusion; on -3
        /// edgeSolid is left as it was.
        /// </summary>
        public int CreateSteelBuildT(ref Solid coverSolid,
                                     ref Solid edgeSolid,
                                     Document rvtDoc,
                                     XYZ orign,
                                     XYZ basisX,
                                     XYZ basisY,
                                     double dCvPlateW,
                                     double dCvPlateH,
                                     double dCvPlateT,
                                     double dEdPlateW,
                                     double dEdPlateH,
                                     double dEdPlateT,
                                     string sMark
                                    )
        {
            // zVec = basisX × basisY is the extrusion direction of both plates, so the H values
            // are lengths along this normal.
            XYZ zVec = basisX.CrossProduct(basisY);
            Transform vTrans = RvGeom.RvGeomFuncs.GetTransformFromVector(RvGeom.RvGeomFuncs.MmToFeet(orign),
                                                                         basisX,
                                                                         basisY,
                                                                         zVec);
            if (vTrans == null)
            {
                return -1;
            }

            // Each plate gets its own copy because ExtrudTransformAdjust changes the transform it
            // is given and the two depths differ.
            Transform vCvTrans = new Transform(vTrans);
            Transform vEdTrans = new Transform(vTrans);

            // zVec matches the frame's own normal, so each origin moves back by half that plate's
            // depth; example: dCvPlateH 300 gives a cover running from -150 to +150 mm along zVec.
            ExtrudTransformAdjust(ref vCvTrans,
                                   zVec,
                                   dCvPlateH);

            ExtrudTransformAdjust(ref vEdTrans,
                                   zVec,
                                   dEdPlateH);


            CurveLoop coverCurves = new CurveLoop();
            CurveLoop edgeCurves = new CurveLoop();
            // Only a negative result counts as failure; the helper places each outline using its
            // own transform.
            if (RvSteelSection.CreateSectionSteelBT(ref coverCurves,
                                                      ref edgeCurves,
                                                      dCvPlateW,
                                                      dCvPlateT,
                                                      dEdPlateW,
                                                      dEdPlateT,
                                                      vCvTrans,
                                                      vEdTrans) < 0)
            {
                return -2;
            }

            // Depth is dCvPlateH converted to feet, along zVec, matching the half-depth shift made
            // above.
            coverSolid = RvGeom.RvGeomFuncs.CreateExtrusionSolid(new List<CurveLoop>() { coverCurves },
                                                                  RvGeom.RvGeomFuncs.MmToFeet(dCvPlateH),
                                                                  zVec,
                                                                  this.MaterialId,
                                                                  this.GraphicsStyleId);
            if (coverSolid == null)
            {
                return -3;			// カバープレートのSolid生成に失敗
            }

            edgeSolid = RvGeom.RvGeomFuncs.CreateExtrusionSolid(new List<CurveLoop>() { edgeCurves },
                                                                 RvGeom.RvGeomFuncs.MmToFeet(dEdPlateH),
                                                                 zVec,
                                                                 this.MaterialId,
                                                                 this.GraphicsStyleId);
            if (edgeSolid == null)
            {
                return -4;			// ビルトTの刃側プレートのSolid生成に失敗
            }

            return 0;
        }

        /// <summary>
        /// The return code of the solid builder is ignored; failure is detected by either solid
        /// still being null, which turns every failure into -1.
        /// </summary>
        public int CreateSteelBuildT(ref DirectShape drShape,
                                     Document rvtDoc,
                                     XYZ orign,
                                     XYZ basisX,
                                     XYZ basisY,
                                     double dCvPlateW,
                                     double dCvPlateH,
                                     double dCvPlateT,
                                     double dEdPlateW,
                                     double dEdPlateH,
                                     double dEdPlateT,
                                     string sMark
                                    )
        {
            Solid coverSolid = null;
            Solid edgeSolid = null;
            // Both solids start as null here, so the null check below shows whether each plate was
            // really built.
            CreateSteelBuildT(ref coverSolid, ref edgeSolid, rvtDoc, orign, basisX, basisY, dCvPlateW, dCvPlateH, dCvPlateT, dEdPlateW, dEdPlateH, dEdPlateT, sMark);

            if (coverSolid == null || edgeSolid == null)
            {
                return -1;
            }

            List<Solid> lstSolid = new List<Solid>();
            lstSolid.Add(coverSolid);
            lstSolid.Add(edgeSolid);

            drShape = CreateDirectShapeTransWarning(lstSolid, sMark);

            return 0;
        }

        /// <summary>
        /// 鉄骨CTの生成
        /// </summary>
        /// <param name="ctSolid">生成ソリッド</param>
        /// <param name="rvtDoc">ドキュメント</param>
        /// <param name="orign">原点</param>
        /// <param name="basisX">Xベクトル</param>
        /// <param name="basisY">Yベクトル</param>
        /// <param name="size">サイズ</param>
        /// <param name="dLength">長さ</param>
        /// <returns>0:ok その他error</returns>
        public int CreateSteelCT(ref Solid ctSolid,
                                 Document rvtDoc,
                                 XYZ orign,
                                 XYZ basisX,
                                 XYZ basisY,
                                 List<double> size,
                                 double dLength,
                                 string sMark)
        {

            // A CT section needs at least five size values; any fewer returns 1. This method uses
            // positive error codes 1 to 4, not the negative ones of the other builders, so callers
            // must treat any non-zero value as failure.
            if (size.Count < 5)
            {
                return 1;						// サイズが足りない
            }

            XYZ zVec = basisX.CrossProduct(basisY);
            Transform vTrans = RvGeom.RvGeomFuncs.GetTransformFromVector(RvGeom.RvGeomFuncs.MmToFeet(orign),
                                                                         basisX,
                                                                         basisY,
                                                                         zVec);
            if (vTrans == null)
            {
                return 2;						// 座標変換行列生成失敗
            }

            // The frame is copied and centred on dLength along zVec, so the CT runs half its
            // length to each side of orign.
            Transform newTrans = new Transform(vTrans);
            ExtrudTransformAdjust(ref newTrans,
                                   zVec,
                                   dLength);

            CurveLoop section = new CurveLoop();
            // CreateSectionSteelCT draws the outline from size in the centred frame; a negative
            // result returns 3.
            if (RvSteelSection.CreateSectionSteelCT(ref section, size, newTrans) < 0)
            {
                return 3;						// 輪郭線生成失敗
            }
            // Extrusion depth dLength is converted to feet and runs along zVec, matching the
            // half-length shift.
            ctSolid = RvGeom.RvGeomFuncs.CreateExtrusionSolid(new List<CurveLoop>() { section },
                                                               RvGeom.RvGeomFuncs.MmToFeet(dLength),
                                                               zVec,
                                                               this.MaterialId,
                                                               this.GraphicsStyleId);
            if (ctSolid == null)
            {
                return 4;						// ソリッド生成失敗
            }

            return 0;
        }

        /// <summary>
        /// 鉄骨CTの生成
        /// </summary>
        /// <param name="drShape">生成シェイプ</param>
        /// <param name="rvtDoc">ドキュメント</param>
        /// <param name="orign">原点</param>
        /// <param name="basisX">Xベクトル</param>
        /// <param name="basisY">Yベクトル</param>
        /// <param name="size">サイズ</param>
        /// <param name="dLength">長さ</param>
        /// <returns>0:ok その他error</returns>
        public int CreateSteelCT(ref DirectShape drShape,
                                 Document rvtDoc,
                                 XYZ orign,
                                 XYZ basisX,
                                 XYZ basisY,
                                 List<double> size,
                                 double dLength,
                                 string sMark)
        {
            Solid ctSolid = null;
            // Any non-zero code or a null solid returns 1, so the exact failure reason from the
            // solid builder is lost here.
            if (CreateSteelCT(ref ctSolid, rvtDoc, orign, basisX, basisY, size, dLength, sMark) != 0
                || ctSolid == null)
            {
                return 1;						// ソリッド生成失敗
            }

            drShape = CreateDirectShapeTransWarning(ctSolid, sMark);

            return 0;
        }

        /// <summary>
        /// Builds a spherical cap through CreateSphereCapSolid and wraps it in a DirectShape; orign
        /// goes in as received, and null is passed for the last two arguments, where CreateSteelPLT
        /// passes MaterialId and GraphicsStyleId. Returns 1 when no solid comes back, otherwise 0,
        /// even if element creation then fails.
        /// </summary>
        public int CreateHalfCap(ref DirectShape drShape,
                                 XYZ orign,
                                 XYZ basisX,
                                 XYZ basisY,
                                 double dRadius,
                                 double dThick,
                                 string sMark,
                                 int nHalf = 0)
        {
            //半球ソリッド生成
            Solid capSolid = RvGeom.RvGeomFuncs.CreateSphereCapSolid(orign,
                                                                      basisX,
                                                                      basisY,
                                                                      dRadius,
                                                                      dThick,
                                                                      nHalf,
                                                                      null,
                                                                      null);
            if (capSolid == null)
            {
                return 1;						// ソリッド生成失敗
            }

            drShape = CreateDirectShapeTransWarning(capSolid, sMark);

            return 0;
        }

        /// <summary>
        /// プレート＆リブ１かく納(ﾌﾟﾚｰﾄﾀｲﾌﾟ2,3)と四角ブレース(BraceType61)で使用
        /// </summary>
        /// <param name="coverPL">蓋プレートのソリッド</param>
        /// <param name="edgePL">刃側プレートのソリッド</param>
        /// <param name="rvtDoc"></param>
        /// <param name="nCoverMode">2(ﾌﾟﾚｰﾄﾀｲﾌﾟ2,3):0:矩形 1:半球 3:四角ブレース:0(固定)</param>
        /// <param name="orign">原点</param>
        /// <param name="basisX">基準座標</param>
        /// <param name="basisY">基準座標</param>
        /// <param name="offset">オフセット量</param>
        /// <param name="dCoverW">蓋プレートの幅</param>
        /// <param name="dCoverH">蓋プレートの高さ</param>
        /// <param name="dCoverT">蓋プレートの板厚</param>
        /// <param name="dEdgeT">刃側プレートの板厚</param>
        /// <param name="polyEdge">刃側プレートの外形</param>
        /// <param name="sMark">シェイプマーク</param>
        /// <returns></returns>
        public int CreateSteelPLT(ref Solid coverPL,
                                   ref Solid edgePL,
                                   Document rvtDoc,
                                   int nCoverMode,
                                   XYZ orign,
                                   XYZ basisX,
                                   XYZ basisY,
                                   XYZ offset,
                                   double dCoverW,
                                   double dCoverH,
                                   double dCoverT,
                                   double dEdgeT,
                                   RvPolygon polyEdge,
                                   string sMark
                                   )
        {
            // 刃側プレートを先に配置する
            XYZ zVec = basisX.CrossProduct(basisY);
            // The edge plate origin is orign with offset applied on world axes, not along the
            // basis vectors: Y minus offset.X and Z plus offset.Y. Example: orign (0,100,50) and
            // offset (20,10,0) give (0,80,60) mm before conversion. Its frame takes basisY and
            // zVec in the first two slots and basisX in the third.
            Transform edgeLoc = RvGeom.RvGeomFuncs.GetTransformFromVector(new XYZ(RvGeom.RvGeomFuncs.MmToFeet(orign.X),
                                                                                 RvGeom.RvGeomFuncs.MmToFeet(orign.Y - offset.X),
                                                                                 RvGeom.RvGeomFuncs.MmToFeet(orign.Z + offset.Y)),
                                                                                 basisY,
                                                                                 zVec,
                                                                                 basisX);

            if (edgeLoc == null)
            {
                return 1;							// 座標変換行列の生成に失敗
            }

            // The cover frame uses -basisX and zVec in the plane slots and basisY in the third
            // slot, so the cover lies across the edge plate.
            Transform coverLoc = RvGeom.RvGeomFuncs.GetTransformFromVector(RvGeom.RvGeomFuncs.MmToFeet(orign),
                                                                            basisX.Negate(),
                                                                            zVec,
                                                                            basisY);

            if (coverLoc == null)
            {
                return 2;							// 座標変換行列の生成に失敗
            }

            // The cover origin moves back by the cover thickness along its third axis, so the
            // later extrusion of that thickness ends exactly at orign's plane.
            coverLoc.Origin = coverLoc.OfPoint(new XYZ(0.0, 0.0, RvGeom.RvGeomFuncs.MmToFeet(-dCoverT)));

            //刃側プレート
            Transform trans = new Transform(edgeLoc);
            // The edge frame is centred on its own third axis, so the edge plate runs half its
            // thickness to each side of the shifted origin.
            ExtrudTransformAdjust(ref trans,
                                  edgeLoc.BasisZ,
                                  dEdgeT);

            //ポリゴンの設定
            CurveLoop section = polyEdge.CreateCurveLoop(trans);
            // Count() is LINQ over the CurveLoop's curves; a loop with no curves is treated like a
            // missing one and returns 3.
            if (section == null || section.Count() <= 0)
            {
                return 3;							// 刃側プレートのCurvesが生成できなかった
            }
            edgePL = RvGeom.RvGeomFuncs.CreateExtrusionSolid(new List<CurveLoop>() { section },
                                                             RvGeom.RvGeomFuncs.MmToFeet(dEdgeT),
                                                             trans.BasisZ,
                                                             this.MaterialId,
                                                             this.GraphicsStyleId);
            if (edgePL == null)
            {
                return 4;							// 刃側プレートのSolidが生成できなかった
            }

            // A copy, so CreateSectionRect gets a separate transform from coverLoc, whose axes the
            // hemisphere branch still uses.
            Transform newLoc = new Transform(coverLoc);
            // Mode 1 builds a hemisphere of radius dCoverW / 2, passing orign as received and the
            // cover axes -BasisY and BasisX; every other mode builds a dCoverW by dCoverH
            // rectangle. edgePL is already set when either branch fails with 5 or 6.
            if (nCoverMode == 1)    // 半球
            {
                // In this branch dCoverH is not used; width 200 gives a cap radius of 100.
                coverPL = RvGeom.RvGeomFuncs.CreateSphereCapSolid(orign,
                                                                   coverLoc.BasisY.Negate(),
                                                                   coverLoc.BasisX,
                                                                   dCoverW / 2.0,
                                                                   dCoverT,
                                                                   -1,
                                                                   this.MaterialId,
                                                                   this.GraphicsStyleId);
                if (coverPL == null)
                {
                    return 6;						// 蓋側(半球)プレートのSolidが生成できなかった
                }
            }
            else
            {
                CurveLoop rectangle = new CurveLoop();
                // A negative result from CreateSectionRect returns 5; the rectangle is then
                // extruded by the cover thickness along the copied frame's Z.
                if (RvSteelSection.CreateSectionRect(ref rectangle, dCoverW, dCoverH, newLoc) < 0)
                {
                    return 5;						// 蓋側(矩形)プレートの輪郭線が生成できなかった
                }

                coverPL = RvGeom.RvGeomFuncs.CreateExtrusionSolid(new List<CurveLoop>() { rectangle },
                                                                   RvGeom.RvGeomFuncs.MmToFeet(dCoverT),
                                                                   newLoc.BasisZ,
                                                                   this.MaterialId,
                                                                   this.GraphicsStyleId);
                if (coverPL == null)
                {
                    return 6;						// 蓋側(矩形)プレートのSolidが生成できなかった
                }
            }

            return 0;
        }

        /// <summary>
        /// 端部補強1　羽子板型(BraceType21-28で使用)
        /// </summary>
        /// <param name="coverPL">端部補強Solid</param>
        /// <param name="endPL">エンドプレートSolid</param>
        /// <param name="wingPL1">ウイングプレートSolid</param>
        /// <param name="wingPL2">ウイングプレートSolid</param>
        /// <param name="rvtDoc">ドキュメント</param>
        /// <param name="orign">原点</param>
        /// <param name="basisX">基準座標</param>
        /// <param name="basisY">基準座標</param>
        /// <param name="dOffsetX">端部補強中心位置</param>
        /// <param name="dCoverPlT">端部補強板厚</param>
        /// <param name="dColverPlH">端部補強高さ</param>
        /// <param name="dColverPlW">端部補強幅</param>
        /// <param name="dEndPlT">エンドプレート板厚</param>
        /// <param name="polyEndPl">エンドプレート外形</param>
        /// <param name="dWingPlT">ウイングプレート</param>
        /// <param name="polyWingPl1">ウイングプレート外形</param>
        /// <param name="polyWingPl2">ウイングプレート外形</param>
        /// <param name="sMark">紐づけるシェイプマーク</param>
        /// <returns></returns>
        public int CreateBraceJointCrossSectionHagoita(ref Solid coverPL,
                                             ref Solid endPL,
                                             ref Solid wingPL1,
                                             ref Solid wingPL2,
                                             Document rvtDoc,
                                             XYZ orign,
                                             XYZ basisX,
                                             XYZ basisY,
                                             double dOffsetX,
                                             double dCoverPlT,
                                             double dColverPlH,
                                             double dColverPlW,
                                             double dEndPlT,
                                             RvPolygon polyEndPl,
                                             double dWingPlT,
                                             RvPolygon polyWingPl1,
                                             RvPolygon polyWingPl2,
                                             string sMark
                                             )
        {
            // Builds four solids: a cover plate moved along the member axis, an end plate, and two
            // wing plates that share one frame and differ only in outline. Each failure has its
            // own code from -1 to -10, and solids built before a failure are kept in their ref
            // parameters.
            XYZ zVec = basisX.CrossProduct(basisY);
            Transform coverLoc = RvGeom.RvGeomFuncs.GetTransformFromVector(RvGeom.RvGeomFuncs.MmToFeet(orign),
                                                                            basisY,
                                                                            zVec,
                                                                            basisX);
            if (coverLoc == null)
            {
                return -1;								// 座標変換行列の生成に失敗
            }

            // The cover origin first moves dOffsetX along its third axis, which was given as
            // basisX; a second move below takes off the cover thickness.
            coverLoc.Origin = coverLoc.OfPoint(new XYZ(0.0,
                                                         0.0,
                                                         RvGeom.RvGeomFuncs.MmToFeet(dOffsetX)));

            // The end plate lies in the basisX/basisY plane with zVec as its normal.
            Transform endLoc = RvGeom.RvGeomFuncs.GetTransformFromVector(RvGeom.RvGeomFuncs.MmToFeet(orign),
                                                                          basisX,
                                                                          basisY,
                                                                          zVec);
            if (endLoc == null)
            {
                return -2;								// 座標変換行列の生成に失敗
            }

            // The wing frame uses basisX and zVec in its plane slots and -basisY in the third
            // slot, so both wings are extruded along -basisY.
            Transform wingLoc = RvGeom.RvGeomFuncs.GetTransformFromVector(RvGeom.RvGeomFuncs.MmToFeet(orign),
                                                                           basisX,
                                                                           zVec,
                                                                           basisY.Negate());
            if (wingLoc == null)
            {
                return -3;								// 座標変換行列の生成に失敗
            }

            // Net cover shift is dOffsetX - dCoverPlT; example: dOffsetX 100 and thickness 12 put
            // the cover between 88 and 100 mm along basisX.
            coverLoc.Origin = coverLoc.OfPoint(new XYZ(0.0,
                                                         0.0,
                                                         -RvGeom.RvGeomFuncs.MmToFeet(dCoverPlT)));

            // The end and wing frames are centred on their own plate thicknesses, unlike the
            // cover, which ends at the dOffsetX plane.
            ExtrudTransformAdjust(ref endLoc,
                                   zVec,
                                   dEndPlT);

            ExtrudTransformAdjust(ref wingLoc,
                                   basisY.Negate(),
                                   dWingPlT);

            CurveLoop coverCurves = new CurveLoop();
            // The result of CreateSectionRect is not checked; a failed outline only shows up later
            // as a failed extrusion with -7.
            RvSteelSection.CreateSectionRect(ref coverCurves, dColverPlW, dColverPlH, coverLoc);

            // The polygons give their outlines in the centred frames; an empty or null loop
            // returns -4, -5 or -6 before anything is extruded.
            CurveLoop endCurves = polyEndPl.CreateCurveLoop(endLoc);
            if (endCurves == null || endCurves.Count() <= 0)
            {
                return -4;						// エンドプレートの輪郭線が生成されていない
            }

            CurveLoop wing1Curves = polyWingPl1.CreateCurveLoop(wingLoc);
            if (wing1Curves == null || wing1Curves.Count() <= 0)
            {
                return -5;						// ウイングプレートの輪郭線が生成されていない
            }

            // Both wings use the same wingLoc, so they lie in one plane and differ only by their
            // polygon outlines.
            CurveLoop wing2Curves = polyWingPl2.CreateCurveLoop(wingLoc);
            if (wing2Curves == null || wing2Curves.Count() <= 0)
            {
                return -6;						// ウイングプレートの輪郭線が生成されていない
            }

            // Every plate is extruded by its own thickness along the third axis of its own frame,
            // in the order cover, end, wing 1, wing 2, and each failure returns at once.
            coverPL = RvGeom.RvGeomFuncs.CreateExtrusionSolid(new List<CurveLoop>() { coverCurves },
                                                               RvGeom.RvGeomFuncs.MmToFeet(dCoverPlT),
                                                               coverLoc.BasisZ,
                                                               this.MaterialId,
                                                               this.GraphicsStyleId);
            if (coverPL == null)
            {
                return -7;								// 端部補強のSolidが生成されていない
            }

            endPL = RvGeom.RvGeomFuncs.CreateExtrusionSolid(new List<CurveLoop>() { endCurves },
                                                             RvGeom.RvGeomFuncs.MmToFeet(dEndPlT),
                                                             endLoc.BasisZ,
                                                             this.MaterialId,
                                                             this.GraphicsStyleId);
            if (endPL == null)
            {
                return -8;								// エンドプレートのSolidが生成されていない
            }

            wingPL1 = RvGeom.RvGeomFuncs.CreateExtrusionSolid(new List<CurveLoop>() { wing1Curves },
                                                               RvGeom.RvGeomFuncs.MmToFeet(dWingPlT),
                                                               wingLoc.BasisZ,
                                                               this.MaterialId,
                                                               this.GraphicsStyleId);
            if (wingPL1 == null)
            {
                return -9;								// ウイングプレート１のSolidが生成されていない
            }

            wingPL2 = RvGeom.RvGeomFuncs.CreateExtrusionSolid(new List<CurveLoop>() { wing2Curves },
                                                               RvGeom.RvGeomFuncs.MmToFeet(dWingPlT),
                                                               wingLoc.BasisZ,
                                                               this.MaterialId,
                                                               this.GraphicsStyleId);
            if (wingPL2 == null)
            {
                return -10;								// ウイングプレート２のSolidが生成されていない
            }

            return 0;
        }

        /// <summary>
        /// 端部補強1　羽子板型(BraceType21-28で使用)のDirectShape生成
        /// </summary>
        /// <param name="drShape">生成するDirectShape</param>
        /// <param name="rvtDoc">ドキュメント</param>
        /// <param name="orign">原点</param>
        /// <param name="basisX">基準座標</param>
        /// <param name="basisY">基準座標</param>
        /// <param name="dOffsetX">端部補強中心位置</param>
        /// <param name="dCoverPlT">端部補強板厚</param>
        /// <param name="dColverPlH">端部補強高さ</param>
        /// <param name="dColverPlW">端部補強幅</param>
        /// <param name="dEndPlT">エンドプレート板厚</param>
        /// <param name="polyEndPl">エンドプレート外形</param>
        /// <param name="dWingPlT">ウイングプレート</param>
        /// <param name="polyWingPl1">ウイングプレート外形</param>
        /// <param name="polyWingPl2">ウイングプレート外形</param>
        /// <param name="sMark">紐づけるシェイプマーク</param>
        /// <returns></returns>
        public int CreateBraceJointCrossSectionHagoita(ref DirectShape drShape,
                                            Document rvtDoc,
                                            XYZ orign,
                                            XYZ basisX,
                                            XYZ basisY,
                                            double dOffsetX,
                                            double dCoverPlT,
                                            double dColverPlH,
                                            double dColverPlW,
                                            double dEndPlT,
                                            RvPolygon polyEndPl,
                                            double dWingPlT,
                                            RvPolygon polyWingPl1,
                                            RvPolygon polyWingPl2,
                                            string sMark
                                            )
        {
            Solid coverPL = null;
            Solid endPL = null;
            Solid wingPL1 = null;
            Solid wingPL2 = null;
            // Any non-zero code from the solid builder is passed back unchanged and no element is
            // created.
            int nRet = CreateBraceJointCrossSectionHagoita(ref coverPL,
                                                           ref endPL,
                                                           ref wingPL1,
                                                           ref wingPL2,
                                                        rvtDoc,
                                                        orign,
                                                        basisX,
                                                        basisY,
                                                        dOffsetX,
                                                        dCoverPlT,
                                                        dColverPlH,
                                                        dColverPlW,
                                                        dEndPlT,
                                                        polyEndPl,
                                                        dWingPlT,
                                                        polyWingPl1,
                                                        polyWingPl2,
                                                        sMark);

            if (nRet != 0)
            {
                return nRet;
            }

            // The four solids are listed in the fixed order cover, end, wing 1, wing 2, and all of
            // them go into one DirectShape.
            List<Solid> lstSolid = new List<Solid>();
            lstSolid.Add(coverPL);
            lstSolid.Add(endPL);
            lstSolid.Add(wingPL1);
            lstSolid.Add(wingPL2);

            drShape = CreateDirectShapeTransWarning(lstSolid, sMark);

            return 0;
        }

        /// <summary>
        /// 端部補強2　ガセット型 (BraceType29-36で使用)
        /// </summary>
        /// <param name="endGus">エンドプレートソリッド</param>
        /// <param name="wingGus1">ウイングプレートソリッド</param>
        /// <param name="wingGus2">ウイングプレートソリッド</param>
        /// <param name="dEndPlT">エンドプレート板厚</param>
        /// <param name="polyEndPl">エンドプレート外形</param>
        /// <param name="dWingPlT">ウイングプレート板厚</param>
        /// <param name="polyWingPl1">ウイングプレート台形</param>
        /// <param name="polyWingPl2">ウイングプレート台形</param>
        /// <param name="rvtDoc">ドキュメント</param>
        /// <param name="orign">原点</param>
        /// <param name="basisX">ベースベクトル</param>
        /// <param name="basisY">ベースベクトル</param>
        /// <param name="sMark">紐づけるシェイプマーク</param>
        /// <returns></returns>
        public int CreateBraceJointCrossSectionGusset(ref Solid endGus,
                                            ref Solid wingGus1,
                                            ref Solid wingGus2,
                                            Document rvtDoc,
                                            XYZ orign,
                                            XYZ basisX,
                                            XYZ basisY,
                                            double dEndPlT,
                                            RvPolygon polyEndPl,
                                            double dWingPlT,
                                            RvPolygon polyWingPl1,
                                            RvPolygon polyWingPl2,
                                            string sMark
                                            )
        {
            // Same as the hagoita builder without the cover plate: the end plate is centred on
            // zVec and both wing plates share a frame centred along -basisY. Codes run from -1 to
            // -5, and solids built before a failure stay in their ref parameters.
            XYZ zVec = basisX.CrossProduct(basisY);
            Transform endLoc = RvGeom.RvGeomFuncs.GetTransformFromVector(RvGeom.RvGeomFuncs.MmToFeet(orign),
                                                                    basisX,
                                                                    basisY,
                                                                    zVec);
            if (endLoc == null)
            {
                return -1;								// 座標変換行列の生成に失敗
            }

            Transform wingLoc = RvGeom.RvGeomFuncs.GetTransformFromVector(RvGeom.RvGeomFuncs.MmToFeet(orign),
                                                                          basisX,
                                                                          zVec,
                                                                          basisY.Negate());
            if (wingLoc == null)
            {
                return -2;								// 座標変換行列の生成に失敗
            }

            // Both frames are centred before the polygons draw in them, so each plate runs half
            // its thickness to each side of orign's plane.
            ExtrudTransformAdjust(ref endLoc,
                                   zVec,
                                   dEndPlT);

            ExtrudTransformAdjust(ref wingLoc,
                                   basisY.Negate(),
                                   dWingPlT);

            // The three curve loops go straight into the extrusions; a failure there is reported
            // with -3, -4 or -5.
            CurveLoop endCurves = polyEndPl.CreateCurveLoop(endLoc);
            CurveLoop wing1Curves = polyWingPl1.CreateCurveLoop(wingLoc);
            CurveLoop wing2Curves = polyWingPl2.CreateCurveLoop(wingLoc);

            endGus = RvGeom.RvGeomFuncs.CreateExtrusionSolid(new List<CurveLoop>() { endCurves },
                                                              RvGeom.RvGeomFuncs.MmToFeet(dEndPlT),
                                                              endLoc.BasisZ,
                                                              this.MaterialId,
                                                              this.GraphicsStyleId);
            if (endGus == null)
            {
                return -3;								// エンドガセットのSolidが生成されていない
            }

            wingGus1 = RvGeom.RvGeomFuncs.CreateExtrusionSolid(new List<CurveLoop>() { wing1Curves },
                                                                RvGeom.RvGeomFuncs.MmToFeet(dWingPlT),
                                                                wingLoc.BasisZ,
                                                                this.MaterialId,
                                                                this.GraphicsStyleId);
            if (wingGus1 == null)
            {
                return -4;								// ウイングガセット１のSolidが生成されていない
            }

            wingGus2 = RvGeom.RvGeomFuncs.CreateExtrusionSolid(new List<CurveLoop>() { wing2Curves },
                                                                RvGeom.RvGeomFuncs.MmToFeet(dWingPlT),
                                                                wingLoc.BasisZ,
                                                                this.MaterialId,
                                                                this.GraphicsStyleId);
            if (wingGus2 == null)
            {
                return -5;								// ウイングガセット２のSolidが生成されていない
            }

            return 0;
        }

        /// <summary>
        /// 端部補強2　ガセット型　(BraceType29-36で使用)のDirectShape生成
        /// </summary>
        /// <param name="dEndPlT">エンドプレート板厚</param>
        /// <param name="polyEndPl">エンドプレート外形</param>
        /// <param name="dWingPlT">ウイングプレート板厚</param>
        /// <param name="polyWingPl1">ウイングプレート台形</param>
        /// <param name="polyWingPl2">ウイングプレート台形</param>
        /// <param name="rvtDoc">ドキュメント</param>
        /// <param name="orign">原点</param>
        /// <param name="basisX">ベースベクトル</param>
        /// <param name="basisY">ベースベクトル</param>
        /// <param name="sMark">紐づけるシェイプマーク</param>
        /// <returns></returns>
        public int CreateBraceJointCrossSectionGusset(ref DirectShape drShape,
                                            Document rvtDoc,
                                            XYZ orign,
                                            XYZ basisX,
                                            XYZ basisY,
                                            double dEndPlT,
                                            RvPolygon polyEndPl,
                                            double dWingPlT,
                                            RvPolygon polyWingPl1,
                                            RvPolygon polyWingPl2,
                                            string sMark
                                            )
        {
            Solid endGus = null;
            Solid wingGus1 = null;
            Solid wingGus2 = null;
            // Non-zero codes come back unchanged and no element is created.
            int nRet = CreateBraceJointCrossSectionGusset(ref endGus,
                                                            ref wingGus1,
                                                            ref wingGus2,
                                                            rvtDoc,
                                                            orign,
                                                            basisX,
                                                            basisY,
                                                            dEndPlT,
                                                            polyEndPl,
                                                            dWingPlT,
                                                            polyWingPl1,
                                                            polyWingPl2,
                                                            sMark);

            if (nRet != 0)
            {
                return nRet;
            }

            // The three solids go into one DirectShape in the order end, wing 1, wing 2.
            List<Solid> lstSolid = new List<Solid>();
            lstSolid.Add(endGus);
            lstSolid.Add(wingGus1);
            lstSolid.Add(wingGus2);

            drShape = CreateDirectShapeTransWarning(lstSolid, sMark);

            return 0;
        }
        #endregion

        #region DirectShapeタイプ生成

        /// <summary>
        /// Places an instance of dsType at dsMatrix in DbDoc under Category, using sTypeId both as
        /// the definition id and as the mark, then writes dicParam through RvSharedParameter when
        /// it is given. The other CreateDirectShapeType overloads build dsMatrix and end here.
        /// </summary>
        public DirectShape CreateDirectShapeType(DirectShapeType dsType,
                                                  string sTypeId,
                                                  Transform dsMatrix,
                                                  Dictionary<string, string> dicParam = null)
        {
            // No geometry is built: the instance takes its shape from dsType and is placed by the
            // transform passed in, which must already be in feet.
            DirectShape drShape = DirectShape.CreateElementInstance(DbDoc,
                                                                     dsType.Id,
                                                                     new ElementId(this.Category),
                                                                     sTypeId,
                                                                     dsMatrix);
            // The type id is set explicitly after creation, on top of the one passed to
            // CreateElementInstance.
            drShape.SetTypeId(dsType.Id);

            // 付加情報設定
            if (drShape != null)
            {
                // The mark is sTypeId; the result of SetDirectShapeMark is not checked, so a
                // failed mark still returns the shape.
                SetDirectShapeMark(drShape, sTypeId);
            }

            //DirectShapeにパラメータをセット
            if (dicParam != null)
            {
                // false is passed as the third argument of SetParameter for every instance placed
                // by this class.
                RvSharedParameter.Instance.SetParameter(drShape, dicParam, false);
            }

            return drShape;
        }

        /// <summary>
        /// Builds the placement frame from orign and the two basis vectors, with the normal basisX
        /// × basisY, then defers to the Transform overload.
        /// </summary>
        public DirectShape CreateDirectShapeType(DirectShapeType dsType,
                                                  string sTypeId,
                                                  XYZ orign,
                                                  XYZ basisX,
                                                  XYZ basisY,
                                                  Dictionary<string, string> dicParam = null,
                                                  bool bMmToFeet = true)
        {
            XYZ newOrign = orign;

            // With bMmToFeet true (the default) orign is taken as mm and converted; false means
            // orign is already in feet.
            if (bMmToFeet == true)
            {
                newOrign = RvGeom.RvGeomFuncs.MmToFeet(orign);
            }

            XYZ zVec = basisX.CrossProduct(basisY);
            Transform dsMatrix = RvGeom.RvGeomFuncs.GetTransformFromVector(newOrign,
                                                                            basisX,
                                                                            basisY,
                                                                            zVec);
            return CreateDirectShapeType(dsType, sTypeId, dsMatrix, dicParam);
        }

        /// <summary>
        /// Like the plain frame overload, but flips the placement when the frame normal points
        /// against vecExtrud, so an instance whose type extrudes along its own Z ends up facing
        /// vecExtrud.
        /// </summary>
        public DirectShape CreateDirectShapeType(DirectShapeType dsType,
                                                  string sTypeId,
                                                  XYZ orign,
                                                  XYZ basisX,
                                                  XYZ basisY,
                                                  XYZ vecExtrud,
                                                  Dictionary<string, string> dicParam = null,
                                                  bool bMmToFeet = true)
        {

            XYZ newOrign = orign;

            if (bMmToFeet == true)
            {
                newOrign = RvGeom.RvGeomFuncs.MmToFeet(orign);
            }

            XYZ zVec = basisX.CrossProduct(basisY);
            Transform dsMatrix = RvGeom.RvGeomFuncs.GetTransformFromVector(newOrign,
                                                                            basisX,
                                                                            basisY,
                                                                            zVec);
            //押し出し方向が逆のときは回転して押し出し方向を合わせる
            if (zVec.DotProduct(vecExtrud) < 0)
            {
                // Applied only when the dot product is below zero; a vecExtrud perpendicular to
                // the frame normal (dot exactly 0) leaves the frame as is.
                dsMatrix = RvGeom.RvGeomFuncs.RotatedTransform(dsMatrix, 0, Math.PI);
            }

            return CreateDirectShapeType(dsType, sTypeId, dsMatrix, dicParam);
        }

        /// <summary>
        /// Like the plain frame overload, but when the frame normal points against vecOffset and
        /// dOffset is not zero, the origin moves dOffset mm back along the local Z.
        /// </summary>
        public DirectShape CreateDirectShapeType(DirectShapeType dsType,
                                                  string sTypeId,
                                                  XYZ orign,
                                                  XYZ basisX,
                                                  XYZ basisY,
                                                  XYZ vecOffset,
                                                  double dOffset,
                                                  Dictionary<string, string> dicParam = null,
                                                  bool bMmToFeet = true)
        {
            XYZ newOrign = orign;

            if (bMmToFeet == true)
            {
                newOrign = RvGeom.RvGeomFuncs.MmToFeet(orign);
            }

            XYZ zVec = basisX.CrossProduct(basisY);
            Transform dsMatrix = RvGeom.RvGeomFuncs.GetTransformFromVector(newOrign,
                                                                            basisX,
                                                                            basisY,
                                                                            zVec);
            //オフセット方向が逆のときにオフセット量だけ原点を移動する
            if (zVec.DotProduct(vecOffset) < 0 && RvGeom.RvGeomFuncs.IsZero(dOffset) == false)
            {
                // Example: dOffset 12 mm with vecOffset opposite the normal moves the instance 12
                // mm along -Z; the offset is always taken as mm, whatever bMmToFeet says.
                dsMatrix.Origin = dsMatrix.OfPoint(new XYZ(0.0, 0.0, -RvGeom.RvGeomFuncs.MmToFeet(dOffset)));
            }

            return CreateDirectShapeType(dsType, sTypeId, dsMatrix, dicParam);
        }


        /// <summary>
        /// Places one instance of dsType per UV, each at (U, V, dOffset) in the local frame at
        /// orign, and returns them in the order of uvBoltList; an empty list returns an empty
        /// result without touching the document. Each instance gets sTypeId as mark and the same
        /// dicParam.
        /// </summary>
        public List<DirectShape> CreateDirectShapeTypeBolt(DirectShapeType dsType,
                                                             string sTypeId,
                                                             XYZ orign,
                                                             XYZ basisX,
                                                             XYZ basisY,
                                                             List<UV> uvBoltList,
                                                             double dOffset,
                                                             Dictionary<string, string> dicParam = null,
                                                             bool bMmToFeet = true)
        {
            List<DirectShape> boltList = new List<DirectShape>();
            XYZ newOrign = orign;

            if (bMmToFeet == true)
            {
                newOrign = RvGeom.RvGeomFuncs.MmToFeet(orign);
            }

            XYZ zVec = basisX.CrossProduct(basisY);
            Transform dsMatrix = RvGeom.RvGeomFuncs.GetTransformFromVector(newOrign,
                                                                            basisX,
                                                                            basisY,
                                                                            zVec);
            // Each bolt gets its own copy of the frame, so the shared dsMatrix is never moved and
            // every offset is measured from orign.
            foreach (UV uv in uvBoltList)
            {
                Transform loc = new Transform(dsMatrix);
                // U, V and dOffset are always converted from mm; bMmToFeet affects only orign.
                // Example: UV (40, 60) with dOffset 9 places the bolt at local (40, 60, 9) mm.
                XYZ orignUp = loc.OfPoint(RvGeom.RvGeomFuncs.MmToFeet(new XYZ(uv.U, uv.V, dOffset)));
                loc.Origin = orignUp;

                // The bolt placement is created here directly, as in the Transform overload,
                // instead of calling it, so creation, mark and parameters are repeated per bolt.
                DirectShape drShape = DirectShape.CreateElementInstance(DbDoc,
                                                                         dsType.Id,
                                                                         new ElementId(this.Category),
                                                                         sTypeId,
                                                                         loc);
                drShape.SetTypeId(dsType.Id);

                // 付加情報設定
                if (drShape != null)
                {
                    SetDirectShapeMark(drShape, sTypeId);
                }

                //DirectShapeにパラメータをセット
                if (dicParam != null)
                {
                    RvSharedParameter.Instance.SetParameter(drShape, dicParam, false);
                }

                // Every created instance is added, in input order, so the list index matches the
                // UV index.
                boltList.Add(drShape);
            }

            return boltList;
        }

        /// <summary>
        /// Places one instance with origin converted from mm and the frame from the basis vectors;
        /// dOffset does not move it here. Always returns 0, and the mark is sTypeId.
        /// </summary>
        public int CreateDirectShapeTypeBolt(ref DirectShape drShape,
                                                DirectShapeType dsType,
                                                string sTypeId,
                                                XYZ orign,
                                                XYZ basisX,
                                                XYZ basisY,
                                                double dOffset,
                                                Dictionary<string, string> dicParam)
        {
            XYZ zVec = basisX.CrossProduct(basisY);
            // Origin is always treated as mm here; there is no bMmToFeet switch in this overload.
            Transform loc = RvGeom.RvGeomFuncs.GetTransformFromVector(RvGeom.RvGeomFuncs.MmToFeet(orign),
                                                                      basisX,
                                                                      basisY,
                                                                      zVec);

            drShape = DirectShape.CreateElementInstance(DbDoc,
                                                                 dsType.Id,
                                                                 new ElementId(this.Category),
                                                                 sTypeId,
                                                                 loc);
            drShape.SetTypeId(dsType.Id);

            // 付加情報設定
            if (drShape != null)
            {
                SetDirectShapeMark(drShape, sTypeId);
            }

            //DirectShapeにパラメータをセット
            if (dicParam != null)
            {
                RvSharedParameter.Instance.SetParameter(drShape, dicParam, false);
            }


            return 0;
        }
        #endregion

        #region 旧マクロ
        #region D_SHAPE_BREP.cを少し改造したもの
        /// <summary>
        /// Copies every face of the shell into DicBrepSolid under nSolidNo: for each face, loops
        /// flagged inner are collected as openings and any other loop becomes the outer boundary.
        /// Null faces, loops and vertices are skipped, and the returned count includes skipped
        /// faces.
        /// </summary>
        public int SetBrepShellLoop(CCalBrepShellCLI brShell, int nSolidNo)
        {
            // The face count is read once and also returned, so a shell whose faces are all null
            // still reports a positive count.
            int nFaceCount = brShell.GetFaceCount();

            //fase -> loop -> vertex
            for (int i = 0; i < nFaceCount; i++)
            {
                //faseからloop取得
                CCalBrepFaceCLI Face = brShell.GetFace(i);
                if (Face == null)
                {
                    continue;
                }

                List<XYZ> outer = new List<XYZ>();
                List<List<XYZ>> inner = new List<List<XYZ>>();

                // Loops are read in index order, and each loop's vertices go into a new list in
                // vertex order.
                for (int j = 0, nLoopCount = Face.GetLoopCount(); j < nLoopCount; j++)
                {
                    CCalBrepLoopCLI Loop = Face.GetLoop(j);
                    if (Loop == null)
                    {
                        continue;
                    }

                    //loopから頂点群を取得
                    int nVertexCount = Loop.GetVertexCount();

                    List<XYZ> outDol = new List<XYZ>();
                    for (int ii = 0; ii < nVertexCount; ii++)
                    {
                        CCalBrepVertexCLI vertex = Loop.GetVertex(ii);
                        if (vertex == null)
                        {
                            continue;
                        }

                        // Coordinates are copied without unit conversion;
                        // GetTessellatedShapeGeomList later treats them as mm.
                        double x = 0.0, y = 0.0, z = 0.0;
                        vertex.GetPoint(ref x, ref y, ref z);
                        XYZ koko = new XYZ(x, y, z);
                        outDol.Add(koko);
                    }

                    // An inner loop is appended as an opening, so a face may carry several.
                    if (Loop.GetInner() == true)
                    {
                        inner.Add(outDol);
                    }
                    else
                    {
                        // A non-inner loop replaces the outer list, so with more than one outer
                        // loop the last one read wins.
                        outer = outDol;
                    }
                }

                // Called for every non-null face; if no loop gave any vertices, GetBrepSolid
                // rejects the face, although the solid entry is still created.
                AddSolidFace(nSolidNo, outer, inner);
            }

            // Callers treat zero or less as failure, which here happens only for a shell with no
            // faces.
            return nFaceCount;
        }

        /// <summary>
        /// Numbers the solids from 1 in list order and copies each outer shell's faces into
        /// DicBrepSolid under that number. Returns false at the first solid without an outer shell
        /// or with a face count of zero or less, keeping whatever was added before; an empty list
        /// returns true. Existing entries are not cleared, so ClearBrepSolid has to run first for a
        /// fresh set.
        /// </summary>
        public bool SetBrepSolid(List<CCalBrepSolidCLI> brSolidList)
        {
            // Numbering starts at 1, so these entries don't share key 0, which the index-less
            // AddSolidFace uses.
            int nSolid = 1;

            foreach (CCalBrepSolidCLI solid in brSolidList)
            {
                CCalBrepShellCLI outer = solid.GetOuter();
                if (outer == null)
                {
                    // Returning here leaves earlier solids' faces in DicBrepSolid, and later
                    // solids in the list are not read.
                    return false;
                }

                if (SetBrepShellLoop(outer, nSolid) <= 0)
                {
                    return false;
                }

                // The number grows only after a solid's faces are stored, so keys follow list
                // order without gaps up to the first failure.
                nSolid++;
            }

            return true;
        }
        #endregion

        #endregion

        #region クラス
        /// <summary>
        /// Brep用の面
        /// </summary>
        public class BrepFace
        {
            /// <summary>
            /// Ordered outer boundary vertices in mm; an empty list marks a face that tessellation
            /// skips.
            /// </summary>
            public List<XYZ> OuterFace { get; set; }
            /// <summary>
            /// Openings, one vertex list per inner loop, each in mm.
            /// </summary>
            public List<List<XYZ>> InnerFaces { get; set; }

            /// <summary>
            /// BrepFaceのコンストラクタ
            /// </summary>
            public BrepFace()
            {
                // Both lists start empty, so AddOuter and AddInner work at once and the count
                // checks in GetBrepSolid never see null.
                OuterFace = new List<XYZ>();
                InnerFaces = new List<List<XYZ>>();
            }

            /// <summary>
            /// Facesの外周線に頂点を追加する
            /// </summary>
            /// <param name="vertex">外周面の頂点</param>
            public void AddOuter(XYZ vertex)
            {
                OuterFace.Add(vertex);
            }

            /// <summary>
            /// Facesの内周線に追加する
            /// </summary>
            /// <param name="InnLoop">内周面のリスト</param>
            public void AddInner(List<XYZ> InnLoop)
            {
                // Stores the list reference itself, not a copy.
                InnerFaces.Add(InnLoop);
            }
        }

        /// <summary>
        /// Brepソリッド
        /// </summary>
        public class BrepSolid
        {
            /// <summary>
            /// All faces of one solid; GetTessellatedShapeGeomList puts every face with an outer
            /// boundary into a single connected face set.
            /// </summary>
            public List<BrepFace> Faces { get; set; }

            /// <summary>
            /// ブレプソリッドのコンストラクタ
            /// </summary>
            public BrepSolid()
            {
                // Starts empty, so a solid created by AddSolidFace can hold zero faces when its
                // first face is rejected.
                Faces = new List<BrepFace>();
            }

            /// <summary>
            /// ブレプソリッドをクリア
            /// </summary>
            public void Clear()
            {
                Faces.Clear();
            }

            /// <summary>
            /// Facesに面を追加する
            /// </summary>
            /// <param name="face">フェース</param>
            public void Add(BrepFace face)
            {
                Faces.Add(face);
            }
        }
        #endregion
    }
}
