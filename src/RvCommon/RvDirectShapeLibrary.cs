/*
 * Builds Revit DirectShapeType elements from plates, steel sections, bolts or caller-supplied
 * geometry, and registers each one by type name in the document's DirectShapeLibrary. The
 * constructor binds the document, the two id strings and that library, then resets the library.
 * Each Add method except AddGeometryObjectType follows the same path: it resolves a material id,
 * gives it with the ids to a fresh RvDirectShape that builds the solids about the origin, creates
 * a DirectShapeType in builtCategory, sets its shape and registers its name. The shape-building
 * Add methods return null before creating any element when their builder fails. GetDirectShapeType
 * reads the registered names back, and because the Add methods create elements they need an open
 * Revit transaction.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace RvCommon
{
    /// <summary>
    /// DirectShapeLibrary追加オブジェクトクラス
    /// </summary>
    public class RvDirectShapeLibrary
    {
        /// <summary>
        /// ライブラリに登録するダイレクトシェイプタイプのカテゴリ(各Add～Typeの既定値と同じ)
        /// </summary>
        public static readonly BuiltInCategory DS_CATEGORY = BuiltInCategory.OST_GenericModel;

        /// <summary>
        /// ドキュメント
        /// </summary>
        public Document DbDoc { get; set; }

        /// <summary>
        /// DirectShapeLibrary
        /// </summary>
        public DirectShapeLibrary Library { get; set; }

        /// <summary>
        /// AppGUID
        /// </summary>
        public string AppGUID { get; set; }

        /// <summary>
        /// AppDataGUID
        /// </summary>
        public string AppDataGUID { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="doc">ドキュメント</param>
        /// <param name="sAppGUID">AppGUID</param>
        /// <param name="sAppDataGUID">AppDataGUID</param>
        public RvDirectShapeLibrary(Document doc, string sAppGUID, string sAppDataGUID)
        {
            // The document and both id strings are kept for the life of the instance, and each Add
            // method hands them to every RvDirectShape it builds.
            DbDoc = doc;
            AppGUID = sAppGUID;
            AppDataGUID = sAppDataGUID;

            // GetDirectShapeLibrary returns the library held by the document, so every instance
            // built on the same document works on one shared set of registered names.
            Library = DirectShapeLibrary.GetDirectShapeLibrary(DbDoc);
            // Resetting the shared library removes its registered definitions. Creating a second
            // instance on the same document therefore drops the names registered through the
            // first, and GetDirectShapeType stops finding them, so create one instance before
            // adding types and keep using it.
            Library.Reset(); // リストリセット
        }

        /// <summary>
        /// 板ポリゴンDStypeを設定
        /// </summary>
        /// <returns>DirectShapeType</returns>
        public DirectShapeType AddPlatePolygonType(RvPolygon poly,
                                                   Double dThick,
                                                   Int32 nExtrudFlg,
                                                   String sDsTypeName,
                                                   Material? material = null,
                                                   ElementId? grapStyleId = null,
                                                   BuiltInCategory builtCategory = BuiltInCategory.OST_GenericModel)
        {
            // 材料を決める
            ElementId matID = null;
            // With a null material no id is taken here, and the next line supplies the fallback.
            if (material != null) matID = material.Id;
            // The fallback ensures RvDirectShape always receives a non-null ElementId. The same
            // two-step resolution opens every Add method.
            if (matID == null) matID = ElementId.InvalidElementId;

            // 板モデルを生成
            RvDirectShape dsEle = new RvDirectShape(DbDoc, null, AppGUID, AppDataGUID, matID, grapStyleId, BuiltInCategory.OST_GenericModel);
            // 押し出し方向は手前が＋
            XYZ extrudVec = new XYZ(0, 0, 1);
            // inFlg is the extrusion mode actually passed to the builder. It starts as the
            // caller's flag, and only INDOUBLE changes it.
            int inFlg = nExtrudFlg;
            // Example: with the INDOUBLE flag the builder receives INSIDE and the direction
            // (0,0,-1). Any other flag is passed unchanged with the direction (0,0,1).
            if (nExtrudFlg == (int)RvPolygon.ExtrudType.INDOUBLE)
            {
                // Negate returns a new vector, so the reassignment is what switches the direction
                // to -Z.
                extrudVec = extrudVec.Negate();
                inFlg = (int)RvPolygon.ExtrudType.INSIDE; // 片側にして反転
            }
            // The builder returns its solid through this ref variable, and it stays null if
            // nothing could be built.
            Solid? outGeo = null;
            // The plate is built in a local frame at the origin, with X and Y as its in-plane axes
            // and the chosen extrusion vector as its thickness direction.
            dsEle.CreatePlatePolygon(ref outGeo, poly, dThick, inFlg,
                                         XYZ.Zero, new XYZ(1, 0, 0), new XYZ(0, 1, 0), extrudVec);
            // A null solid means the polygon plate could not be built. Returning before
            // DirectShapeType.Create leaves no partly built type or library name in the document.
            if (outGeo == null) return null;

            // ジオメトリオブジェクトリストをセット
            List<GeometryObject> geoList = new List<GeometryObject>();
            // SetShape takes a list of GeometryObject, so the single solid is wrapped in one. The
            // type is then created in builtCategory, given that shape and registered under
            // sDsTypeName so that GetDirectShapeType can find it.
            geoList.Add(outGeo);

            // DirectShapeを作成
            DirectShapeType dsType = DirectShapeType.Create(DbDoc, sDsTypeName, new ElementId(builtCategory));

            // ジオメトリをセット
            dsType.SetShape(geoList);

            // 名前を付けて登録
            Library.AddDefinitionType(sDsTypeName, dsType.Id); // 登録

            // Callers may keep the returned type, or keep only its name and recover the type later
            // through GetDirectShapeType.
            return dsType;
        }

        /// <summary>
        /// 板矩形のDStypeを設定
        /// </summary>
        /// <returns>DirectShapeType</returns>
        public DirectShapeType AddPlateRectangleType(Double dWidth, Double dHeight, Double dThick,
                                                     Int32 nExtrudFlg, String sDsTypeName,
                                                     Autodesk.Revit.DB.Material? material = null,
                                                     RvPolygon.VertexType conerType = RvPolygon.VertexType.POINT,
                                                     Double dConerR = 0.0,
                                                     ElementId? grapStyleId = null,
                                                     BuiltInCategory builtCategory = BuiltInCategory.OST_GenericModel)
        {
            // 材料を決める
            ElementId matID = null;
            // Material handling matches AddPlatePolygonType: no material gives InvalidElementId.
            if (material != null) matID = material.Id;
            if (matID == null) matID = ElementId.InvalidElementId;

            // 板モデルを生成
            RvDirectShape dsEle = new RvDirectShape(DbDoc, null, AppGUID, AppDataGUID, matID, grapStyleId, BuiltInCategory.OST_GenericModel);
            // 押し出し方向は手前が＋
            XYZ extrudVec = new XYZ(0, 0, 1);
            int inFlg = nExtrudFlg;
            // The INDOUBLE remapping is the same as in the polygon variant, so a double-sided
            // request becomes a one-sided INSIDE extrusion along -Z.
            if (nExtrudFlg == (int)RvPolygon.ExtrudType.INDOUBLE)
            {
                extrudVec = extrudVec.Negate();
                inFlg = (int)RvPolygon.ExtrudType.INSIDE; // 片側にして反転
            }

            // Filled by the rectangle builder, and left null when it fails.
            Solid? outGeo = null;
            // Width, height and thickness are forwarded in that order, with the corner type and
            // corner radius appended. With the defaults, POINT and 0.0 are passed.
            dsEle.CreatePlateRectangle(ref outGeo, dWidth, dHeight, dThick, inFlg,
                                         XYZ.Zero, new XYZ(1, 0, 0), new XYZ(0, 1, 0), extrudVec,
                                         conerType, dConerR);
            // Any failure of the rectangle builder ends here with null and creates no type.
            if (outGeo == null) return null;

            // ジオメトリオブジェクトリストをセット
            List<GeometryObject> geoList = new List<GeometryObject>();
            // A single solid forms the whole shape of the new type.
            geoList.Add(outGeo);

            // DirectShapeを作成
            DirectShapeType dsType = DirectShapeType.Create(DbDoc, sDsTypeName, new ElementId(builtCategory));

            // ジオメトリをセット
            dsType.SetShape(geoList);

            // 名前を付けて登録
            Library.AddDefinitionType(sDsTypeName, dsType.Id); // 登録

            // The returned type is already registered in the library under sDsTypeName.
            return dsType;
        }

        /// <summary>
        /// 板円のDStypeを設定
        /// </summary>
        /// <returns>DirectShapeType</returns>
        public DirectShapeType AddPlateRoundType(Double dDiameterh, Double dThick,
                                                 Int32 nExtrudFlg, String sDsTypeName,
                                                 Autodesk.Revit.DB.Material? material = null,
                                                 ElementId? grapStyleId = null,
                                                 BuiltInCategory builtCategory = BuiltInCategory.OST_GenericModel)
        {
            // 材料を決める
            ElementId matID = null;
            // An absent material resolves to InvalidElementId, as in the other plate methods.
            if (material != null) matID = material.Id;
            if (matID == null) matID = ElementId.InvalidElementId;

            // 板モデルを生成
            RvDirectShape dsEle = new RvDirectShape(DbDoc, null, AppGUID, AppDataGUID, matID, grapStyleId, BuiltInCategory.OST_GenericModel);
            // 押し出し方向は手前が＋
            XYZ extrudVec = new XYZ(0, 0, 1);
            int inFlg = nExtrudFlg;
            // The extrusion mode is remapped exactly as in the other plate variants.
            if (nExtrudFlg == (int)RvPolygon.ExtrudType.INDOUBLE)
            {
                extrudVec = extrudVec.Negate();
                inFlg = (int)RvPolygon.ExtrudType.INSIDE; // 片側にして反転
            }

            Solid? outGeo = null;
            // dDiameterh is forwarded as the size of the round plate, followed by the thickness,
            // the mode and the same origin-based frame used by the polygon and rectangle plates.
            dsEle.CreatePlateRound(ref outGeo, dDiameterh, dThick, inFlg,
                                         XYZ.Zero, new XYZ(1, 0, 0), new XYZ(0, 1, 0), extrudVec);
            // A null solid from the round-plate builder makes the method return null.
            if (outGeo == null) return null;

            // ジオメトリオブジェクトリストをセット
            List<GeometryObject> geoList = new List<GeometryObject>();
            // The round plate's solid is the only geometry object of the type.
            geoList.Add(outGeo);

            // DirectShapeを作成
            DirectShapeType dsType = DirectShapeType.Create(DbDoc, sDsTypeName, new ElementId(builtCategory));

            // ジオメトリをセット
            dsType.SetShape(geoList);

            // 名前を付けて登録
            Library.AddDefinitionType(sDsTypeName, dsType.Id); // 登録

            return dsType;
        }

        /// <summary>
        /// 板台形のDStypeを設定
        /// </summary>
        /// <returns>DirectShapeType</returns>
        public DirectShapeType AddPlateTrapezoid(Double dBotWidth, Double dUpWidth,
                                                 Double dRHeight, Double dLHeight, Double dAdjust, Double dThick,
                                                 Int32 nExtrudFlg, String sDsTypeName,
                                                 Autodesk.Revit.DB.Material? material = null,
                                                 ElementId? grapStyleId = null,
                                                 BuiltInCategory builtCategory = BuiltInCategory.OST_GenericModel)
        {
            // 材料を決める
            ElementId matID = null;
            // Material resolution is the same as in the methods above.
            if (material != null) matID = material.Id;
            if (matID == null) matID = ElementId.InvalidElementId;

            // 板モデルを生成
            RvDirectShape dsEle = new RvDirectShape(DbDoc, null, AppGUID, AppDataGUID, matID, grapStyleId, BuiltInCategory.OST_GenericModel);
            // 押し出し方向は手前が＋
            XYZ extrudVec = new XYZ(0, 0, 1);
            int inFlg = nExtrudFlg;
            // INDOUBLE is again turned into INSIDE with the direction reversed to -Z.
            if (nExtrudFlg == (int)RvPolygon.ExtrudType.INDOUBLE)
            {
                extrudVec = extrudVec.Negate();
                inFlg = (int)RvPolygon.ExtrudType.INSIDE; // 片側にして反転
            }

            Solid outGeo = null;
            // Bottom width, top width, right height, left height and dAdjust are forwarded in that
            // order to CreatePzPlate, which defines what each of them shapes.
            dsEle.CreatePzPlate(ref outGeo, dBotWidth, dUpWidth, dRHeight, dLHeight, dAdjust, dThick, inFlg,
                                         XYZ.Zero, new XYZ(1, 0, 0), new XYZ(0, 1, 0), extrudVec);
            // If CreatePzPlate produces no solid, nothing is created or registered.
            if (outGeo == null) return null;

            // ジオメトリオブジェクトリストをセット
            List<GeometryObject> geoList = new List<GeometryObject>();
            // The trapezoid solid alone becomes the shape of the type.
            geoList.Add(outGeo);

            // DirectShapeを作成
            DirectShapeType dsType = DirectShapeType.Create(DbDoc, sDsTypeName, new ElementId(builtCategory));

            // ジオメトリをセット
            dsType.SetShape(geoList);

            // 名前を付けて登録
            Library.AddDefinitionType(sDsTypeName, dsType.Id); // 登録

            return dsType;
        }

        /// <summary>
        /// ベースプレートDStypeを設定
        /// </summary>
        /// <returns>DirectShapeType</returns>
        public DirectShapeType AddPlateBaseType(Autodesk.Revit.DB.Material? mate,
                                                Double dWidth, Double dHeight, Double dThick,
                                                Int32 nExtrudFlg, Double dHenWidth, Double dHenHeight,
                                                List<RvSteelSection.CornerCut> corner,
                                                String sDsTypeName,
                                                ElementId? grapStyleId = null,
                                                BuiltInCategory builtCategory = BuiltInCategory.OST_GenericModel)
        {
            // 材料を決める
            ElementId matID = null;
            // The material parameter is named mate here, but it resolves the same way as in the
            // other methods.
            if (mate != null) matID = mate.Id;
            if (matID == null) matID = ElementId.InvalidElementId;

            // 板モデルを生成
            RvDirectShape dsEle = new RvDirectShape(DbDoc, null, AppGUID, AppDataGUID, matID, grapStyleId, BuiltInCategory.OST_GenericModel);
            // 押し出し方向は手前が＋
            XYZ extrudVec = new XYZ(0, 0, 1);
            // Unlike the other plate methods, the direction here is always -Z, and nExtrudFlg goes
            // to the builders unchanged, INDOUBLE included.
            extrudVec = extrudVec.Negate();

            Solid? outGeo = null;
            // A zero width or a zero height, as judged by RvGeomFuncs.IsZero, switches from the
            // base-plate builder to the round-plate builder.
            if ((RvGeom.RvGeomFuncs.IsZero(dWidth) == true) || (RvGeom.RvGeomFuncs.IsZero(dHeight) == true))
            {
                // 幅か高さが0なら円形プレートを作成
                double dRadius = dWidth;
                // The nonzero dimension becomes the round size. Width 0 with height 300 gives 300,
                // and width 200 with height 0 gives 200. When both are zero the height, 0, is
                // used.
                if (RvGeom.RvGeomFuncs.IsZero(dWidth) == true) dRadius = dHeight;
                // The round size is passed in the first size argument of CreatePlateRound, the
                // same slot that AddPlateRoundType fills with its diameter.
                dsEle.CreatePlateRound(ref outGeo, dRadius, dThick, nExtrudFlg,
                                             XYZ.Zero, new XYZ(1, 0, 0), new XYZ(0, 1, 0), extrudVec);
            }
            else
            {
                // In the other case the width, the height, the dHenWidth and dHenHeight values and
                // the corner-cut list are forwarded unchanged to CreateBasePlate.
                dsEle.CreateBasePlate(ref outGeo, dWidth, dHeight, dHenWidth, dHenHeight, corner,
                                          dThick, nExtrudFlg,
                             XYZ.Zero, new XYZ(1, 0, 0), new XYZ(0, 1, 0), extrudVec);
            }
            // This null check covers both branches, so a failed round plate and a failed base
            // plate end the same way.
            if (outGeo == null) return null;

            // ジオメトリオブジェクトリストをセット
            List<GeometryObject> geoList = new List<GeometryObject>();
            // Whichever branch ran, its one solid becomes the type's shape.
            geoList.Add(outGeo);

            // DirectShapeを作成
            DirectShapeType dsType = DirectShapeType.Create(DbDoc, sDsTypeName, new ElementId(builtCategory));

            // ジオメトリをセット
            dsType.SetShape(geoList);

            // 名前を付けて登録
            Library.AddDefinitionType(sDsTypeName, dsType.Id); // 登録

            return dsType;
        }

        /// <summary>
        /// 鉄骨DStpye追加
        /// </summary>
        /// <param name="code">部材コード</param>
        /// <param name="size">部材サイズリスト</param>
        /// <param name="dLength">長さ</param>
        /// <param name="sDsTypeName">タイプ名</param>
        /// <returns>DirectShapeType</returns>
        public DirectShapeType AddSteelType(RvSteelSection.SteelCode code, List<double> size,
                                             double dLength, String sDsTypeName,
                                             Autodesk.Revit.DB.Material? material = null,
                                             XYZ? startCutNorm = null, XYZ? endCutNorm = null,
                                             ElementId? grapStyleId = null,
                                             BuiltInCategory builtCategory = BuiltInCategory.OST_GenericModel)
        {
            // 材料を決める
            ElementId matID = null;
            // Material resolution is the same as for the plates.
            if (material != null) matID = material.Id;
            if (matID == null) matID = ElementId.InvalidElementId;

            // 板モデルを生成
            RvDirectShape dsEle = new RvDirectShape(DbDoc, null, AppGUID, AppDataGUID, matID, grapStyleId, BuiltInCategory.OST_GenericModel);

            // 軸方向をセット
            // Revitでは、Y軸方向に伸びるため、Z方向に長さを作成し、部材上面がY方向に向くように部材全ての座標軸を90度回転（下記の引数）
            XYZ vecZ = new XYZ(0.0, 0.0, dLength); // Z方向のベクトルで引き渡して実際はY方向に作成してある

            Solid? outGeo = null;
            // CreateSteel receives the member code, the size list, (0,1,0) as its first axis, the
            // origin, the length vector and the optional end-cut normals. For dLength 5.0 the
            // length vector is (0,0,5). A status of 0 means success.
            if (dsEle.CreateSteel(ref outGeo, code, size, new XYZ(0.0, 1.0, 0.0), XYZ.Zero, vecZ, startCutNorm, endCutNorm) != 0)
            { // X方向=S鋼材座標系の-Y方向なので注意
                // Any nonzero status from CreateSteel returns null before a type exists.
                return null;
            }

            // ジオメトリオブジェクトリストをセット
            List<GeometryObject> geoList = new List<GeometryObject>();
            // The section solid is added without further checks, since success was already
            // signalled by the status code.
            geoList.Add(outGeo);

            // DirectShapeを作成
            DirectShapeType dsType = DirectShapeType.Create(DbDoc, sDsTypeName, new ElementId(builtCategory));

            // ジオメトリをセット
            dsType.SetShape(geoList);

            // 名前を付けて登録
            Library.AddDefinitionType(sDsTypeName, dsType.Id); // 登録

            // The type is registered under sDsTypeName in the shared library before it is
            // returned.
            return dsType;
        }

        /// <summary>
        /// 鉄骨CT DStpye追加
        /// </summary>
        /// <returns>DirectShapeType</returns>
        public DirectShapeType AddSteelCTType(List<double> sizeList, double dLength, String sDsTypeName,
                                              Autodesk.Revit.DB.Material? material = null,
                                              ElementId? grapStyleId = null,
                                              BuiltInCategory builtCategory = BuiltInCategory.OST_GenericModel)
        {
            // 材料を決める
            ElementId matID = null;
            // Material resolution is the same as in the other Add methods.
            if (material != null) matID = material.Id;
            if (matID == null) matID = ElementId.InvalidElementId;

            // 板モデルを生成
            RvDirectShape dsEle = new RvDirectShape(DbDoc, null, AppGUID, AppDataGUID, matID, grapStyleId, BuiltInCategory.OST_GenericModel);

            // 形状生成
            Solid? outGeo = null;
            // The CT builder gets the document, the origin with BasisX and BasisY, the size list,
            // the length and the type name. A status of 0 means success.
            if (dsEle.CreateSteelCT(ref outGeo, DbDoc,
                                          XYZ.Zero, XYZ.BasisX, XYZ.BasisY, sizeList, dLength, sDsTypeName) != 0)
            {
                // A nonzero status from CreateSteelCT returns null, and no type is created.
                return null;
            }

            // ジオメトリオブジェクトリストをセット
            List<GeometryObject> geoList = new List<GeometryObject>();
            // The CT section is a single solid.
            geoList.Add(outGeo);

            // DirectShapeを作成
            DirectShapeType dsType = DirectShapeType.Create(DbDoc, sDsTypeName, new ElementId(builtCategory));

            // ジオメトリをセット
            dsType.SetShape(geoList);

            // 名前を付けて登録
            Library.AddDefinitionType(sDsTypeName, dsType.Id); // 登録

            return dsType;
        }

        /// <summary>
        /// 鉄骨BT(ビルドT) DStpye追加
        /// </summary>
        /// <returns>DirectShapeType</returns>
        public DirectShapeType AddSteelBTType(List<double> sizeList, String sDsTypeName,
                                              Autodesk.Revit.DB.Material? material = null,
                                              ElementId? grapStyleId = null,
                                              BuiltInCategory builtCategory = BuiltInCategory.OST_GenericModel)
        {
            // 材料を決める
            ElementId matID = null;
            // Material resolution is the same as in the other Add methods.
            if (material != null) matID = material.Id;
            if (matID == null) matID = ElementId.InvalidElementId;

            // 板モデルを生成
            RvDirectShape dsEle = new RvDirectShape(DbDoc, null, AppGUID, AppDataGUID, matID, grapStyleId, BuiltInCategory.OST_GenericModel);

            // BT形状生成
            Solid? outGeoH = null;
            Solid? outGeoV = null;
            // sizeList is read at indexes 0 through 5, each value as its own argument. A list with
            // fewer than six entries throws ArgumentOutOfRangeException before the builder runs.
            if (dsEle.CreateSteelBuildT(ref outGeoH, ref outGeoV, DbDoc,
                                                XYZ.Zero, XYZ.BasisX, XYZ.BasisY, sizeList[0], sizeList[1], sizeList[2],
                                                sizeList[3], sizeList[4], sizeList[5], sDsTypeName) != 0)
            {
                // A nonzero status from CreateSteelBuildT returns null.
                return null;
            }

            // ジオメトリオブジェクトリストをセット
            List<GeometryObject> geoList = new List<GeometryObject>();
            // The builder returns two solids, outGeoH then outGeoV, and both go into the one type
            // in that order.
            geoList.Add(outGeoH);
            geoList.Add(outGeoV);

            // DirectShapeを作成
            DirectShapeType dsType = DirectShapeType.Create(DbDoc, sDsTypeName, new ElementId(builtCategory));

            // ジオメトリをセット
            dsType.SetShape(geoList);

            // 名前を付けて登録
            Library.AddDefinitionType(sDsTypeName, dsType.Id); // 登録

            return dsType;
        }

        /// <summary>
        /// 鉄骨PLT(板継ぎ) DStpye追加
        /// </summary>
        /// <param name="nCoverMode">被せ板モード（0:未使用, 1:被せ板 → 片側被せ板Cタイプの部材、2: 両側被せ板H、3: 片側被せ板C/Eタイプの部材）</param>
        /// <param name="offset">原点基準の移動オフセット(水平位置と被せ板プレートの見た目の座標系を完全に一致出来ないため、ここで調整できるようにしておく)</param>
        /// <param name="dCoverW">被せ板幅</param>
        /// <param name="dCoverH">被せ板高さ</param>
        /// <param name="dCoverT">被せ板厚さ</param>
        /// <param name="dEdgeT">被せ板端部プレート厚さ</param>
        /// <param name="sDsTypeName">タイプ名</param>
        /// <returns>DirectShapeType</returns>
        public DirectShapeType AddSteelPLTType(int nCoverMode, XYZ offset,
                                                double dCoverW, double dCoverH, double dCoverT, double dEdgeT,
                                                RvPolygon polyEdge, String sDsTypeName,
                                                Autodesk.Revit.DB.Material? material = null,
                                                ElementId? grapStyleId = null,
                                                BuiltInCategory builtCategory = BuiltInCategory.OST_GenericModel)
        {
            // 材料を決める
            ElementId matID = null;
            // Material resolution is the same as in the other Add methods.
            if (material != null) matID = material.Id;
            if (matID == null) matID = ElementId.InvalidElementId;

            // 板モデルを生成
            RvDirectShape dsEle = new RvDirectShape(DbDoc, null, AppGUID, AppDataGUID, matID, grapStyleId, BuiltInCategory.OST_GenericModel);

            Solid? outGeoCover = null;
            Solid? outGeoEdge = null;
            // nCoverMode and offset are passed straight to CreateSteelPLT together with the cover
            // width, height and thickness, the edge thickness and the edge polygon. The cover and
            // edge solids come back separately by ref.
            if (dsEle.CreateSteelPLT(ref outGeoCover, ref outGeoEdge, DbDoc, nCoverMode,
                                         XYZ.Zero, XYZ.BasisX, XYZ.BasisY, offset, dCoverW, dCoverH, dCoverT, dEdgeT, polyEdge, sDsTypeName) != 0)
            {
                // A nonzero status from CreateSteelPLT returns null.
                return null;
            }

            // ジオメトリオブジェクトリストをセット
            List<GeometryObject> geoList = new List<GeometryObject>();
            // The cover solid comes first and the edge solid second, and together they make up the
            // single type's shape.
            geoList.Add(outGeoCover);
            geoList.Add(outGeoEdge);

            // DirectShapeを作成
            DirectShapeType dsType = DirectShapeType.Create(DbDoc, sDsTypeName, new ElementId(builtCategory));

            // ジオメトリをセット
            dsType.SetShape(geoList);

            // 名前を付けて登録
            Library.AddDefinitionType(sDsTypeName, dsType.Id); // 登録

            return dsType;
        }

        /// <summary>
        /// 鉄骨ブレースBH 十字組み断面DStpye追加 端部はめ込み仕様
        /// </summary>
        /// <param name="dOffsetX">原点基準の移動オフセット(水平位置と被せ板プレートの見た目の座標系を完全に一致出来ないため、ここで調整できるようにしておく)</param>
        /// <param name="dCoverPlT">端部外部被せ板厚さ</param>
        /// <param name="dColverPlH">端部補強板の高さ</param>
        /// <param name="dColverPlW">端部補強板の幅</param>
        /// <param name="dEndPlT">端部裏当て板の厚さ</param>
        /// <param name="polyEndPl">裏当て板ポリゴン。nullでも可</param>
        /// <param name="dWingPlT">鉄骨翼部の厚さ</param>
        /// <param name="polyWingPl1">翼板1ポリゴン。nullでも可</param>
        /// <param name="polyWingPl2">翼板2ポリゴン。nullでも可</param>
        /// <param name="sDsTypeName">タイプ名</param>
        /// <returns>DirectShapeType</returns>
        public DirectShapeType AddSteelCrossSectionHagoita(double dOffsetX,
                                                double dCoverPlT, double dColverPlH, double dColverPlW, double dEndPlT, RvPolygon polyEndPl,
                                                double dWingPlT, RvPolygon polyWingPl1, RvPolygon polyWingPl2, String sDsTypeName,
                                                Autodesk.Revit.DB.Material? material = null,
                                                ElementId? grapStyleId = null,
                                                BuiltInCategory builtCategory = BuiltInCategory.OST_GenericModel)
        {
            // 材料を決める
            ElementId matID = null;
            // Material resolution is the same as in the other Add methods.
            if (material != null) matID = material.Id;
            if (matID == null) matID = ElementId.InvalidElementId;

            // 板モデルを生成
            RvDirectShape dsEle = new RvDirectShape(DbDoc, null, AppGUID, AppDataGUID, matID, grapStyleId, BuiltInCategory.OST_GenericModel);

            Solid? outGeoCover = null;
            Solid? outGeoEnd = null;
            Solid? outGeoWing1 = null;
            Solid? outGeoWing2 = null;
            // Four solids come back by ref. Null end or wing polygons, which the doc comment
            // allows, are forwarded as given, and their handling is left to the builder. A status
            // of 0 means success.
            if (dsEle.CreateBraceJointCrossSectionHagoita(ref outGeoCover, ref outGeoEnd, ref outGeoWing1, ref outGeoWing2,
                                                 DbDoc, XYZ.Zero, XYZ.BasisX, XYZ.BasisY, dOffsetX,
                                                 dCoverPlT, dColverPlH, dColverPlW, dEndPlT, polyEndPl, dWingPlT,
                                                 polyWingPl1, polyWingPl2, sDsTypeName) != 0)
            {
                // A nonzero status from the builder returns null.
                return null;
            }

            // ジオメトリオブジェクトリストをセット
            List<GeometryObject> geoList = new List<GeometryObject>();
            // The solids are stored in a fixed order: cover, end plate, wing 1, wing 2.
            geoList.Add(outGeoCover);
            geoList.Add(outGeoEnd);
            geoList.Add(outGeoWing1);
            geoList.Add(outGeoWing2);

            // DirectShapeを作成
            DirectShapeType dsType = DirectShapeType.Create(DbDoc, sDsTypeName, new ElementId(builtCategory));

            // ジオメトリをセット
            dsType.SetShape(geoList);

            // 名前を付けて登録
            Library.AddDefinitionType(sDsTypeName, dsType.Id); // 登録

            return dsType;
        }

        /// <summary>
        /// 鉄骨ブレースBG ガセットプレート鉄骨ブレース 端部はめ込み仕様
        /// DirectShapeType追加
        /// </summary>
        /// <param name="dEndPlT">端部裏当て板の厚さ</param>
        /// <param name="polyEndPl">裏当て板ポリゴン。nullでも可</param>
        /// <param name="dWingPlT">鉄骨翼部の厚さ</param>
        /// <param name="polyWingPl1">翼板1ポリゴン。nullでも可</param>
        /// <param name="polyWingPl2">翼板2ポリゴン。nullでも可</param>
        /// <param name="sDsTypeName">タイプ名</param>
        /// <returns>DirectShapeType</returns>
        public DirectShapeType AddSteelCrossSectionGusset(double dEndPlT, RvPolygon polyEndPl,
                                    double dWingPlT, RvPolygon polyWingPl1, RvPolygon polyWingPl2, String sDsTypeName,
                                    Autodesk.Revit.DB.Material? material = null,
                                    ElementId? grapStyleId = null,
                                    BuiltInCategory builtCategory = BuiltInCategory.OST_GenericModel)
        {
            // 材料を決める
            ElementId matID = null;
            // Material resolution is the same as in the other Add methods.
            if (material != null) matID = material.Id;
            if (matID == null) matID = ElementId.InvalidElementId;

            // 板モデルを生成
            RvDirectShape dsEle = new RvDirectShape(DbDoc, null, AppGUID, AppDataGUID, matID, grapStyleId, BuiltInCategory.OST_GenericModel);

            Solid outGeoEnd = null;
            Solid? outGeoWing1 = null;
            Solid? outGeoWing2 = null;
            // Same flow as the cross-section variant above, without the cover plate and the X
            // offset. The builder returns three solids.
            if (dsEle.CreateBraceJointCrossSectionGusset(ref outGeoEnd, ref outGeoWing1, ref outGeoWing2,
                                                 DbDoc, XYZ.Zero, XYZ.BasisX, XYZ.BasisY,
                                                 dEndPlT, polyEndPl, dWingPlT,
                                                 polyWingPl1, polyWingPl2, sDsTypeName) != 0)
            {
                // A nonzero status from CreateBraceJointCrossSectionGusset returns null.
                return null;
            }

            // ジオメトリオブジェクトリストをセット
            List<GeometryObject> geoList = new List<GeometryObject>();
            // The end plate comes first, then the two wing plates, in the order the builder
            // returned them.
            geoList.Add(outGeoEnd);
            geoList.Add(outGeoWing1);
            geoList.Add(outGeoWing2);

            // DirectShapeを作成
            DirectShapeType dsType = DirectShapeType.Create(DbDoc, sDsTypeName, new ElementId(builtCategory));

            // ジオメトリをセット
            dsType.SetShape(geoList);

            // 名前を付けて登録
            Library.AddDefinitionType(sDsTypeName, dsType.Id); // 登録

            return dsType;
        }

        /// <summary>
        /// 六角高力ボルトDStypeを設定
        /// </summary>
        /// <param name="dDiameter">定着幅</param>
        /// <param name="dLeng">定着長さ</param>
        /// <param name="dOffset">中心からのオフセット。定着では不要だが、間隔を知るために取得する</param>
        /// <param name="sDsTypeName">タイプ名</param>
        /// <returns>DirectShapeType</returns>
        public DirectShapeType AddHTBType(Double dDiameter, Double dLeng, Double dOffset, String sDsTypeName,
                                          Autodesk.Revit.DB.Material? material = null,
                                          ElementId? grapStyleId = null,
                                          BuiltInCategory builtCategory = BuiltInCategory.OST_GenericModel)
        {
            // 材料を決める
            ElementId matID = null;
            // Material resolution is the same as in the other Add methods.
            if (material != null) matID = material.Id;
            if (matID == null) matID = ElementId.InvalidElementId;

            // DirectShape作成の準備
            RvDirectShape dsEle = new RvDirectShape(DbDoc, null, AppGUID, AppDataGUID, matID, grapStyleId, BuiltInCategory.OST_GenericModel);
            // Unlike the other builders, the bolt builder fills a whole list of solids, so the
            // variable starts as a null list.
            List<Solid> outGeoList = null;
            // The bolt kind is fixed to PREFIX_ANCHOR, and the frame uses X and Y with (0,0,-1) as
            // its last axis. The diameter, length and offset pass through unchanged.
            if (dsEle.CreateBoltShape(ref outGeoList, (int)RvRebarMemberBolt.TYPE.PREFIX_ANCHOR,
                                                        new XYZ(0.0, 0.0, 0.0),
                                                        new XYZ(1.0, 0.0, 0.0),
                                                        new XYZ(0.0, 1.0, 0.0),
                                                        new XYZ(0.0, 0.0, -1.0),
                                                        dDiameter, dLeng, dOffset) != 0 || outGeoList == null)
            {
                // Failure is either a nonzero status or a list the builder left null. Either one
                // returns null before any type is created.
                return null;
            }
            // ソリッドをリストに格納
            List<GeometryObject> geoList = new List<GeometryObject>();
            // Each returned solid is copied in order into the GeometryObject list that SetShape
            // expects.
            foreach (Solid outgeo in outGeoList) geoList.Add(outgeo);

            // DirectShapeを作成
            DirectShapeType dsType = DirectShapeType.Create(DbDoc, sDsTypeName, new ElementId(builtCategory));

            // ジオメトリをセット
            dsType.SetShape(geoList);

            // 名前を付けて登録
            Library.AddDefinitionType(sDsTypeName, dsType.Id); // 登録

            // The returned type holds every bolt solid from the builder.
            return dsType;
        }

        /// <summary>
        /// ジオメトリオブジェクトリストからDirectShapeTypeを追加
        /// VectorもSolidも格納可能なので、柔軟に組み合わせて使えるようにしておく
        /// </summary>
        /// <param name="geoList">ジオメトリオブジェクトリスト</param>
        /// <param name="sDsTypeName">タイプ名</param>
        /// <returns>DirectShapeType</returns>
        public DirectShapeType AddGeometryObjectType(List<GeometryObject> geoList, String sDsTypeName,
                                                     Autodesk.Revit.DB.Material? material = null,
                                                     ElementId? grapStyleId = null,
                                                     BuiltInCategory builtCategory = BuiltInCategory.OST_GenericModel)
        {
            // 材料を決める
            ElementId matID = null;
            // Material resolution is the same as in the other Add methods.
            if (material != null) matID = material.Id;
            if (matID == null) matID = ElementId.InvalidElementId;

            // DirectShape作成の準備
            RvDirectShape dsEle = new RvDirectShape(DbDoc, null, AppGUID, AppDataGUID, matID, grapStyleId, BuiltInCategory.OST_GenericModel);

            // DirectShapeを作成
            DirectShapeType dsType = DirectShapeType.Create(DbDoc, sDsTypeName, new ElementId(builtCategory));

            // ジオメトリをセット
            dsType.SetShape(geoList);

            // 名前を付けて登録
            Library.AddDefinitionType(sDsTypeName, dsType.Id); // 登録

            // The geometry comes from the caller, so this method has no failure path that returns
            // null. The type is always created in builtCategory, given geoList as it is and
            // registered under sDsTypeName.
            return dsType;
        }

        /// <summary>
        /// タイプ名からライブラリ内の同名DirectShapeTypeを取得
        /// ライブラリは同一ドキュメント内で最初の1度作成するだけのようなので、Revit内でスコープを共用しておいて、呼び出し側から値を取得する
        /// </summary>
        /// <param name="sDsTypeName">タイプ名</param>
        /// <returns>DirectShapeType。登録が無い場合はnull</returns>
        public DirectShapeType? GetDirectShapeType(String sDsTypeName)
        {
            // ライブラリから呼び出し
            ElementId findID = Library.FindDefinitionType(sDsTypeName);

            // FindDefinitionType yields InvalidElementId for a name that is not registered, and
            // GetElement then returns null. The as cast also turns any element that is not a
            // DirectShapeType into null, so the caller gets null in both cases. Names dropped by a
            // later constructor's Reset are not found.
            return DbDoc.GetElement(findID) as DirectShapeType;
        }
    }
}
