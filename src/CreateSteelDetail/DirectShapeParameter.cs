/*
 * Builds ten hollow square-tube DirectShape elements in the Generic Model category and gives each
 * a shared text parameter holding its loop index. Execute first points the application at a shared
 * parameter file beside the add-in assembly and stores its "APIGroup" definition group in a field,
 * which AddParameterBase reads, so that setup must come first. For each element, CreateDirectShape
 * builds the geometry in its own transaction, AddParameterBase creates or reuses the definition
 * and its instance binding, and Execute sets the value in a third transaction. Once the first
 * element has the definition and binding in place, later elements reuse both.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Media.Media3D;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Application = Autodesk.Revit.ApplicationServices.Application;

namespace CreateSteelDetail;
/// <summary>
/// DirectShape に共有パラメータを追加してみる
/// <br></br>共有パラメータ化されていないパラメータはその場に作ったとしても文字列としてしかスケジュールできない
/// <br></br>共有パラメータ化されているといろいろといい
/// <br></br>ここではスケジュール作ったり、ビューを作ったりまではしない
/// </summary>
[Transaction(TransactionMode.Manual)]
public class DirectShapeParameter : IExternalCommand
{
    /// <summary>
    /// 自分の定義したグループを使う
    /// </summary>
    private DefinitionGroup m_apiGroup;

    /// <summary>
    /// 実行
    /// </summary>
    /// <param name="commandData">RevitAppデータ</param>
    /// <param name="msg">メッセージ</param>
    /// <param name="elems">エレメント</param>
    /// <returns>結果</returns>
    public Result Execute(ExternalCommandData commandData, ref string msg, ElementSet elems)
    {
        UIApplication uiApp = commandData.Application;
        UIDocument uiDoc = uiApp.ActiveUIDocument;
        Application app = uiApp.Application;
        Document doc = uiDoc.Document;

        //ここから、トランザクション開始
        Transaction trans = new Transaction(doc, "External Tool");
        // The transaction wraps only the file and group setup. On failure the catch rolls back, so
        // the status is no longer Started and the finally block skips Commit; the early return in
        // the catch still passes through that finally. On success the finally block commits.
        try
        {
            trans.Start();
            //自分で作った共有パラメータファイルを指定出来る
            DefinitionFile sharedParameterFile = AccessOrCreateSharedParameterFile(app);
            // The Groups indexer gives null when no group of that name exists in the file, so a
            // missing group is created there once and found by name on later runs.
            m_apiGroup = sharedParameterFile.Groups["APIGroup"];
            if (m_apiGroup == null)
            {
                m_apiGroup = sharedParameterFile.Groups.Create("APIGroup");
            }
        }
        catch (Exception ex)
        {
            RvCommon.RvMessageBox.Error($"共有パラメータファイル取得とグループ作成に失敗\n例外:{ex.Message}", null);
            trans.RollBack();
            return Result.Cancelled;
        }
        finally
        {
            if (trans.GetStatus() == TransactionStatus.Started)
            {
                trans.Commit();
            }
        }

        //10個ダイレクトシェイプを作成
        for (int i = 0; i < 10; i++)
        {
            // Each cube spans ±100 around its offset, so stepping 200 along X makes neighbours
            // touch without overlapping: i = 1 covers x from 100 to 300.
            XYZ xyz = new XYZ(200d * i, 0, 0);
            DirectShape ds = CreateDirectShape(doc, BuiltInCategory.OST_GenericModel, xyz);
            //パラメータを追加
            Parameter p = AddParameterBase(doc, ds, "Test Name", SpecTypeId.String.Text);
            if (p != null)
            {
                Transaction t = new Transaction(doc, "Set Value");
                try
                {
                    t.Start();
                    // The value is the loop index as text, which matches the String.Text spec the
                    // definition was created with. For i = 3 the stored value is "3".
                    string val = i.ToString();
                    p.Set(val);
                    t.Commit();
                }
                catch
                {
                    // A failed Set is rolled back silently. That element keeps an empty parameter
                    // and the loop goes on to the next one.
                    t.RollBack();
                }
            }
        }
        // Succeeded is returned even when some shapes or values failed, because those failures
        // were reported or swallowed inside the loop.
        return Result.Succeeded;
    }

    /// <summary>
    /// 共有パラメータファイル取得アンドオルクリエート
    /// </summary>
    /// <param name="rvtApp">Revitアプリケーション</param>
    /// <returns>定義ファイル オア ヌル</returns>
    private static DefinitionFile AccessOrCreateSharedParameterFile(Application rvtApp)
    {
        // The file lives in the folder of the executing add-in assembly. The name is joined with a
        // backslash, so the path is built Windows-style.
        string dllParentFolderPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        //MySharedParameterFile.txtという名前のファイルを作成
        dllParentFolderPath += @"\MySharedParameterFile.txt";

        FileInfo fi = new FileInfo(dllParentFolderPath);
        if (fi.Exists == false)
        {
            // File.Create returns an open stream, and closing it at once releases the handle so
            // Revit can open the new empty file.
            File.Create(dllParentFolderPath).Close();
        }
        //そのテキストファイルを使って
        rvtApp.SharedParametersFilename = dllParentFolderPath;
        //オープン
        return rvtApp.OpenSharedParameterFile();
    }

    /// <summary>
    /// パラメータベースを追加
    /// </summary>
    /// <param name="doc">ドキュメント</param>
    /// <param name="element">対象のエレメント</param>
    /// <param name="parameterName">パラメータ名</param>
    /// <param name="parameterType">パラメータのデータ型</param>
    private Parameter AddParameterBase(Document doc, Element element, string parameterName, ForgeTypeId parameterType)
    {
        // Each early return gives null, which the caller treats as "no parameter to set".
        if (element == null)
        {
            return null;
        }
        Category category = element.Category;
        if (category == null)
            return null;
        // A subcategory is replaced by its parent before binding. IsDisallowedCategory would
        // otherwise reject it, since it refuses any category that has a parent.
        if (category.Parent != null)
            category = category.Parent;
        //共有パラメータに登録できないカテゴリー
        //プロジェクト情報は
        if (IsDisallowedCategory(category))
        {
            return null;
        }
        DefinitionGroup definitionGroup = m_apiGroup;
        bool isNewDefinition = false;
        // The definition is looked up by name in the shared group. It exists already when an
        // earlier run or an earlier loop pass created it, and then the document binding is checked
        // instead of assumed new.
        Definition definition = definitionGroup.Definitions[parameterName];
        if (definition == null)
        {
            // Creating a definition writes it into the shared parameter file and gives it a GUID,
            // which is used below to find the parameter on the element.
            ExternalDefinitionCreationOptions creationOptions = new ExternalDefinitionCreationOptions(parameterName, parameterType);
            definition = definitionGroup.Definitions.Create(creationOptions);
            isNewDefinition = true;
        }
        // 2. パラメータ作成済み定義・パラメータをElementに付加するか
        Parameter p = null;
        if (definition != null)
        {
            ElementBinding elementBinding = null;
            bool bindingAlreadyExists = false;

            // 既に登録したことがあるパラメータ名の場合
            if (!isNewDefinition)
            {
                //同じ名前のパラメータが既に登録されているかを調べる
                elementBinding = doc.ParameterBindings[definition] as ElementBinding;
                // A binding counts as existing only when the document maps this definition to an
                // ElementBinding, either instance or type.
                bindingAlreadyExists = elementBinding != null;
            }

            // A fresh InstanceBinding starts with an empty category set, so the Contains check
            // below always adds the category and forces an Insert.
            if (!bindingAlreadyExists)
            {
                // DocumentにあるParameterBindingsにこのElementと作った
                // パラメータの組み合わせが無ければ新しく作る

                // Parameter will apply to Instance not Type
                // to effect type create categoryset and TypeBinging
                // そのパラメータはインスタンスに対して登録
                // パラメータタイプがインスタンスでなくタイプがほしい場合は
                // TypeBingingを持つcategoryセットを作り、doc.ParameterBindings.Insert
                elementBinding = new InstanceBinding();
            }
            bool categoryAdded = false;
            //Elementのカテゴリがバインディングマップのカテゴリセットに含まれているかどうか
            if (!elementBinding.Categories.Contains(category))
            {
                // The binding is written only when its category set changed. In the common reuse
                // case (same definition, same Generic Model category) no transaction is opened and
                // the code goes straight to the GUID lookup.
                categoryAdded = true;
                elementBinding.Categories.Insert(category);
            }

            try
            {
                if (categoryAdded)
                {
                    // The method opens its own transaction because Execute has none open when it
                    // calls in.
                    Transaction trans = new Transaction(doc, "External Tool");
                    try
                    {
                        //定義済みのグループ
                        //https://www.revitapidocs.com/2022.1/196c3fe5-f778-f428-d728-1acb6719459c.htm
                        ForgeTypeId groupTypeId = RvCommon.RvCommonFuncs.GetShareBuiltInGroup("PG_IFC");

                        trans.Start();
                        // ReInsert replaces the document's existing binding for this definition
                        // with the enlarged category set. Insert registers a binding that the
                        // document did not have.
                        if (bindingAlreadyExists)
                        {
                            doc.ParameterBindings.ReInsert(definition, elementBinding, groupTypeId);
                        }
                        else
                        {
                            doc.ParameterBindings.Insert(definition, elementBinding, groupTypeId);
                        }
                        trans.Commit();
                    }
                    catch (Exception ex)
                    {
                        // A failed insert is reported and rolled back, but execution still falls
                        // through to the GUID lookup below.
                        RvCommon.RvMessageBox.Error($"バインディングインサートに失敗\n例外:{ex.Message}", null);
                        trans.RollBack();
                    }
                }

                // The cast holds for definitions from a shared parameter file group. The element
                // is then searched by GUID rather than by name, so a project parameter of the same
                // name is not picked up.
                Guid guid = (definition as ExternalDefinition).GUID;
                p = element.get_Parameter(guid);

            }
            catch (Exception ex2)
            {
                //カテゴリは登録出来ないケースあり
                RvCommon.RvMessageBox.Error($"An error occured\nException:{ex2.Message}", null);
            }
        }
        // p stays null when the definition could not be made, the lookup failed, or an exception
        // was caught.
        return p;
    }

    /// <summary>
    /// 共有パラメータに登録出来ないカテゴリー判定
    /// </summary>
    /// <param name="category">カテゴリー</param>
    /// <returns>True 登録できない しかしファイルの問題かも:原因不明 False 登録出来るはず</returns>
    private static bool IsDisallowedCategory(Category category)
    {
        //null指定、サブカテゴリーだったら登録出来なし
        if (category == null || category.Parent != null)
        {
            // Null and any subcategory are refused before the id test is reached.
            return true;
        }

        ElementId categoryId = category.Id;
        // ElementId.Value is a long, and built-in categories have negative ids, so the comparisons
        // below use negative long literals.
        long idVal = categoryId.Value;

        //IDから省く
        if (idVal == -2000095L
            || idVal == -2000090L)
        {
            // The two fixed category ids listed here are refused; any other top-level category
            // passes.
            return true;
        }
        return false;
    }

    /// <summary>
    /// ダイレクトシェイプ作成
    /// </summary>
    /// <param name="doc">ドキュメント</param>
    /// <param name="catId">ビルドインカテゴリー</param>
    /// <param name="offset">オフセット</param>
    /// <returns>ダイレクトシェイプ</returns>
    private DirectShape CreateDirectShape(Document doc, BuiltInCategory catId, XYZ offset)
    {
        // Passing true to OpenConnectedFaceSet declares that the faces should enclose a solid. The
        // shape is a 200-wide cube around the offset with a 100-wide square hole running through
        // it along Z.
        TessellatedShapeBuilder TessBldr = new TessellatedShapeBuilder();
        TessBldr.OpenConnectedFaceSet(true);

        ElementId invalidElementId = ElementId.InvalidElementId;

        //外周の枠を作る(立方体から中身をくり抜く)
        IList<IList<XYZ>> outerSetOfVertexArrays = new List<IList<XYZ>>();
        IList<XYZ> listOuter0 = new List<XYZ>
            {
                new XYZ(-100.0, -100.0, -100.0) + offset,
                new XYZ(100.0, -100.0, -100.0) + offset,
                new XYZ(100.0, 100.0, -100.0) + offset,
                new XYZ(-100.0, 100.0, -100.0) + offset
            };
        outerSetOfVertexArrays.Add(listOuter0);

        List<XYZ> listInner0 = new List<XYZ>();
        listInner0.Add(new XYZ(-50, -50, -100) + offset);
        listInner0.Add(new XYZ(50, -50, -100) + offset);
        listInner0.Add(new XYZ(50, 50, -100) + offset);
        listInner0.Add(new XYZ(-50, 50, -100) + offset);
        //穴をあける
        outerSetOfVertexArrays.Add(listInner0);
        // The bottom face at z = -100 is a square ring: the first loop is the outer boundary and
        // the second loop, added to the same list, becomes a hole in it.
        TessBldr.AddFace(new TessellatedFace(outerSetOfVertexArrays, invalidElementId));

        IList<IList<XYZ>> outerSetOfVertexArrays2 = new List<IList<XYZ>>();
        IList<XYZ> listOuter = new List<XYZ>
            {
                new XYZ(-100.0, -100.0, 100.0) + offset,
                new XYZ(100.0, -100.0, 100.0) + offset,
                new XYZ(100.0, 100.0, 100.0) + offset,
                new XYZ(-100.0, 100.0, 100.0) + offset
            };
        outerSetOfVertexArrays2.Add(listOuter);

        List<XYZ> listInner = new List<XYZ>();
        listInner.Add(new XYZ(-50, -50, 100) + offset);
        listInner.Add(new XYZ(50, -50, 100) + offset);
        listInner.Add(new XYZ(50, 50, 100) + offset);
        listInner.Add(new XYZ(-50, 50, 100) + offset);
        outerSetOfVertexArrays2.Add(listInner);
        // The top face at z = +100 mirrors the bottom ring.
        TessBldr.AddFace(new TessellatedFace(outerSetOfVertexArrays2, invalidElementId));

        IList<IList<XYZ>> outerSetOfVertexArrays3 = new List<IList<XYZ>>();
        IList<XYZ> listOuter1 = new List<XYZ>
            {
                new XYZ(-100.0, -100.0, -100.0) + offset,
                new XYZ(-100.0, 100.0, -100.0) + offset,
                new XYZ(-100.0, 100.0, 100.0) + offset,
                new XYZ(-100.0, -100.0, 100.0) + offset
            };
        outerSetOfVertexArrays3.Add(listOuter1);
        // The four outer walls follow, at x = -100, x = +100, y = -100 and y = +100, each a single
        // loop.
        TessBldr.AddFace(new TessellatedFace(outerSetOfVertexArrays3, invalidElementId));
        IList<IList<XYZ>> outerSetOfVertexArrays4 = new List<IList<XYZ>>();
        IList<XYZ> listOuter2 = new List<XYZ>
            {
                new XYZ(100.0, -100.0, -100.0) + offset,
                new XYZ(100.0, 100.0, -100.0) + offset,
                new XYZ(100.0, 100.0, 100.0) + offset,
                new XYZ(100.0, -100.0, 100.0) + offset
            };
        outerSetOfVertexArrays4.Add(listOuter2);
        TessBldr.AddFace(new TessellatedFace(outerSetOfVertexArrays4, invalidElementId));

        IList<IList<XYZ>> outerSetOfVertexArrays5 = new List<IList<XYZ>>();
        IList<XYZ> listOuter3 = new List<XYZ>
            {
                new XYZ(-100.0, -100.0, -100.0) + offset,
                new XYZ(100.0, -100.0, -100.0) + offset,
                new XYZ(100.0, -100.0, 100.0) + offset,
                new XYZ(-100.0, -100.0, 100.0) + offset
            };
        outerSetOfVertexArrays5.Add(listOuter3);
        TessBldr.AddFace(new TessellatedFace(outerSetOfVertexArrays5, invalidElementId));

        IList<IList<XYZ>> outerSetOfVertexArrays6 = new List<IList<XYZ>>();
        IList<XYZ> listOuter4 = new List<XYZ>
            {
                new XYZ(-100.0, 100.0, -100.0) + offset,
                new XYZ(100.0, 100.0, -100.0) + offset,
                new XYZ(100.0, 100.0, 100.0) + offset,
                new XYZ(-100.0, 100.0, 100.0) + offset
            };
        outerSetOfVertexArrays6.Add(listOuter4);
        TessBldr.AddFace(new TessellatedFace(outerSetOfVertexArrays6, invalidElementId));


        IList<IList<XYZ>> outerSetOfVertexArrays7 = new List<IList<XYZ>>();
        IList<XYZ> listOute7 = new List<XYZ>
            {
                new XYZ(-50.0, -50.0, -100.0) + offset,
                new XYZ(-50.0, 50.0, -100.0) + offset,
                new XYZ(-50.0, 50.0, 100.0) + offset,
                new XYZ(-50.0, -50.0, 100.0) + offset
            };
        outerSetOfVertexArrays7.Add(listOute7);
        // The four inner walls at ±50 line the hole. With them, ten faces in total close the
        // surface, as the solid request needs.
        TessBldr.AddFace(new TessellatedFace(outerSetOfVertexArrays7, invalidElementId));
        IList<IList<XYZ>> outerSetOfVertexArrays8 = new List<IList<XYZ>>();
        IList<XYZ> listOute8 = new List<XYZ>
            {
                new XYZ(50.0, -50.0, -100.0) + offset,
                new XYZ(50.0, 50.0, -100.0) + offset,
                new XYZ(50.0, 50.0, 100.0) + offset,
                new XYZ(50.0, -50.0, 100.0) + offset
            };
        outerSetOfVertexArrays8.Add(listOute8);
        TessBldr.AddFace(new TessellatedFace(outerSetOfVertexArrays8, invalidElementId));

        IList<IList<XYZ>> outerSetOfVertexArrays9 = new List<IList<XYZ>>();
        IList<XYZ> listOute9 = new List<XYZ>
            {
                new XYZ(-50.0, -50.0, -100.0) + offset,
                new XYZ(50.0, -50.0, -100.0) + offset,
                new XYZ(50.0, -50.0, 100.0) + offset,
                new XYZ(-50.0, -50.0, 100.0) + offset
            };
        outerSetOfVertexArrays9.Add(listOute9);
        TessBldr.AddFace(new TessellatedFace(outerSetOfVertexArrays9, invalidElementId));

        IList<IList<XYZ>> outerSetOfVertexArrays10 = new List<IList<XYZ>>();
        IList<XYZ> listOute10 = new List<XYZ>
            {
                new XYZ(-50.0, 50.0, -100.0) + offset,
                new XYZ(50.0, 50.0, -100.0) + offset,
                new XYZ(50.0, 50.0, 100.0) + offset,
                new XYZ(-50.0, 50.0, 100.0) + offset
            };
        outerSetOfVertexArrays10.Add(listOute10);
        TessBldr.AddFace(new TessellatedFace(outerSetOfVertexArrays10, invalidElementId));

        TessBldr.CloseConnectedFaceSet();
        TessBldr.Build();

        // Only the first geometrical object of the result is used. The as-cast gives null if it is
        // not a Solid.
        Solid solid = TessBldr.GetBuildResult().GetGeometricalObjects().First()
            as Solid;

        DirectShape directShape = null;
        using (Transaction trans = new Transaction(doc, "Create tessellated direct shape"))
        {
            try
            {
                trans.Start();
                // The BuiltInCategory passed in becomes the element's category, which
                // AddParameterBase later reads and binds the parameter to.
                ElementId categoryId = new ElementId(catId);
                //https://www.revitapidocs.com/2022.1/b562091c-f8a2-f133-a1e7-1e41a7b56383.htm

                directShape = DirectShape.CreateElement(doc, categoryId);

                //変形の作成
                Transform trf = Autodesk.Revit.DB.Transform.CreateTranslation(new XYZ(0.0, 0.0, 0.0));

                //変形したソリッドの作成
                Solid transformedSolid = SolidUtils.CreateTransformed(solid, trf);

                //ジオメトリオブジェクト配列
                GeometryObject[] geometryObjects = new GeometryObject[1] { transformedSolid };

                //ダイレクトシェイプにジオメトリオブジェクトを登録(Face→Solidだったからここはソリッド扱い)
                directShape.SetShape(geometryObjects);
                // Geometry creation and element creation share this one transaction, so a failure
                // in either rolls back both.
                trans.Commit();
            }
            catch (Exception ex)
            {
                // The error is shown and the transaction rolled back, and the method still returns
                // whatever directShape holds.
                RvCommon.RvMessageBox.Error($"ダイレクトシェイプ作成に失敗\n例外:{ex.Message}", null);
                trans.RollBack();
            }
        }
        // The caller passes this straight to AddParameterBase, which returns null for a null
        // element.
        return directShape;
    }
}
