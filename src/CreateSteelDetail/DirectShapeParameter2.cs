/*
 * Registers a text shared parameter on the active document and attaches it to ten generated hollow
 * box shapes. Execute first opens or creates a shared parameter file beside the add-in assembly,
 * then finds or creates the group APIGroup and stores it in m_apiGroup. Only after that can
 * AddParameterBase look up or create definitions. For each shape, CreateDirectShape builds the
 * solid in its own transaction, AddParameterBase binds the definition to the shape's category in a
 * second transaction, and Execute then writes a value. Each helper starts its own Transaction, so
 * none of them may be called while another transaction is open on the document.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

namespace CreateSteelDetail
{
  [Transaction(TransactionMode.Manual)]
  public class DirectShapeParameter2 : IExternalCommand
  {
    /// <summary>
    /// Group from the shared parameter file. Execute sets it before any call to AddParameterBase,
    /// which reads it without a null check.
    /// </summary>
    DefinitionGroup m_apiGroup;

    /// <summary>
    /// 追加パラメータの設定
    /// </summary>
    /// <param name="commandData">外部コマンド情報</param>
    /// <param name="msg">メッセージ</param>
    /// <param name="elems">要素セット</param>
    /// <returns>処理結果</returns>
    public Result Execute(
      ExternalCommandData commandData,
      ref string msg,
      ElementSet elems)
    {
      UIApplication uiapp = commandData.Application;
      UIDocument uidoc = uiapp.ActiveUIDocument;
      Autodesk.Revit.ApplicationServices.Application app = uiapp.Application;
      Document doc = uidoc.Document;
      Result result = Result.Succeeded;

      // Covers only the shared parameter file and group setup. With no exception the finally block
      // commits it; the catch rolls it back first, so its status is no longer Started and the
      // finally leaves it alone.
      Transaction transaction = new Transaction(commandData.Application.ActiveUIDocument.Document, "External Tool");

      try
      {
        transaction.Start();
        // Parameter Access and Creation
        DefinitionFile definitionFile = AccessOrCreateSharedParameterFile(app);

        // Find the category you want the parameter applied to.
        Category category = commandData.Application.ActiveUIDocument.Document.Settings.Categories.get_Item(BuiltInCategory.OST_StructuralColumns);

        // Access a modifiable categories object. This is required to bind the parameters to the desired category(s).
        CategorySet categorySet = app.Create.NewCategorySet();

        // Insert your desired category(s) into the category object.
        categorySet.Insert(category);

        InstanceBinding instanceBinding = app.Create.NewInstanceBinding(categorySet);

        // APIGroupがあればそれを使用する、なければ新規作成
        m_apiGroup = definitionFile.Groups.get_Item("APIGroup");
        // get_Item returns null when the file has no group of that name, so the group is created
        // on the first run and reused afterwards.
        if (m_apiGroup == null)
        {
          m_apiGroup = definitionFile.Groups.Create("APIGroup");
        }
      }
      catch (Exception)
      {
        transaction.RollBack();
        return Result.Failed;

      }
      finally
      {
        if (transaction.GetStatus() == TransactionStatus.Started)
        {
          transaction.Commit();
        }
      }

      // Ten shapes are laid out along X, 200 units apart, and each box is 200 wide, so shape i
      // spans x = 200i-100 to 200i+100. For example, i = 3 covers 500 to 700 and touches its
      // neighbours.
      for (int i = 0; i < 10; i++)
      {
        // DirectShape の位置
        XYZ offset = new XYZ(200 * i, 0, 0);

        DirectShape ds = CreateDirectShape(doc, offset);

        // Returns null when the category is missing or excluded, or when the parameter cannot be
        // read back. The binding itself is committed inside AddParameterBase.
        Parameter myPara = AddParameterBase(doc, ds, "Test Name", SpecTypeId.String.Text);

        Transaction t = new Transaction(commandData.Application.ActiveUIDocument.Document, "Set Value");

        try
        {
          transaction.Start();
          // here I try to set the value.
          string value = (i % 3).ToString();
          // The value cycles through "0", "1", "2": i = 4 gives 4 % 3 = 1, so "1". An exception in
          // this step is caught, so the loop goes on with the next shape.
          myPara.Set(value);
          transaction.Commit();
        }
        catch
        {
          transaction.RollBack();
        }
      }

      // result is never changed after it is initialised, so reaching here returns Succeeded even
      // if some values could not be set.
      return result;
    }

    /// <summary>
    /// 共有パラメータファイルの取得（無ければ作成して取得）
    /// </summary>
    /// <param name="app">Revit APIのアプリケーション</param>
    /// <returns>共有パラメータファイル</returns>
    private static DefinitionFile AccessOrCreateSharedParameterFile(
      Autodesk.Revit.ApplicationServices.Application app)
    {
      // Find the Shared Parameter file.  If it doesn't exist, create one.
      string sharedParamFile = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
      // The file name is joined to the folder that holds the executing assembly, so each
      // installation location has its own shared parameter file.
      sharedParamFile = sharedParamFile + "\\MySharedParameterFile.txt";

      FileInfo fileInfo = new FileInfo(sharedParamFile);

      // A missing file is created empty and closed at once so Revit can open it. An existing file
      // is kept with its groups and definitions.
      if(fileInfo.Exists == false)
      {
        // File does not exists, create it
        File.Create(sharedParamFile).Close();
      }

      // Set the current shared parameters file.
      app.SharedParametersFilename = sharedParamFile;

      // OpenSharedParameterFile reads the file just assigned to SharedParametersFilename, so the
      // assignment must come first.
      return app.OpenSharedParameterFile();
    }

    /// <summary>
    /// 既に追加済みの共有パラメータかどうか確認
    /// </summary>
    /// <param name="doc">Revitドキュメント</param>
    /// <param name="paraName">パラメータ名称</param>
    /// <param name="boundCategory">カテゴリ</param>
    /// <returns>true(すでに追加済み)</returns>
    private static bool AlreadyAddedSharedParameter(Document doc, String paraName, BuiltInCategory boundCategory)
    {
      // Returns true only when a binding's definition name matches paraName exactly and that
      // binding's categories include one whose id equals the BuiltInCategory value. Any exception
      // while walking the map yields false.
      try
      {
        DefinitionBindingMapIterator iter = doc.ParameterBindings.ForwardIterator();
        while (iter.MoveNext())
        {
          if (iter.Key.Name.Equals(paraName))
          {
            foreach (Category item in ((ElementBinding)iter.Current).Categories)
            {
              // Built-in category ids are the enum's values, so the enum is cast to long to
              // compare with ElementId.Value.
              if (item.Id.Value.Equals((long)boundCategory))
              {
                return true;
              }
            }
          }
        }
      }
      catch
      {
        return false;
      }
      return false;
    }

    /// <summary>
    /// パラメータの追加
    /// </summary>
    /// <param name="doc">Revitドキュメント</param>
    /// <param name="element">ファミリ要素</param>
    /// <param name="parameterName">>パラメータ名称</param>
    /// <param name="parameterType">パラメータタイプ</param>
    /// <returns>共有パラメータ</returns>
    private Parameter AddParameterBase(Document doc, Element element, String parameterName, ForgeTypeId parameterType)
    {
      // Returns null without touching the document when the element has no category or
      // IsDisallowedCategory rejects it.
      Category category = element.Category;
      if(category == null)
      {
        return null;
      }

      if(IsDisallowedCategory(category))
      {
        return null;
      }

      // APIGroupがあればそれを使用する、なければ新規作成
      DefinitionGroup apiGroup = m_apiGroup;

      // テンポラリでグループを作り、プロジェクトパラメータに追記する
      bool isNew = false;
      // Definitions are looked up by name in m_apiGroup. A missing one is created with the given
      // spec and written to the shared parameter file, and isNew records that it has no binding in
      // this document yet.
      Definition definition = apiGroup.Definitions.get_Item(parameterName);
      if (definition == null)
      {
        ExternalDefinitionCreationOptions options = new ExternalDefinitionCreationOptions(parameterName, parameterType);
        definition = apiGroup.Definitions.Create(options);
        isNew = true;
      }

      // The GUID is read from the shared definition and used at the end to fetch the parameter
      // from the element.
      Guid guid = (definition as ExternalDefinition).GUID;

      // Associate the shared paramter with the desired category.
      Parameter para = null;
      if (definition != null)
      {
        ElementBinding binding = null;
        bool alreadyEntered = false;
        bool changed = false;
        // For an existing definition the current binding is reused, so categories already bound to
        // it are kept. alreadyEntered then decides between ReInsert and Insert.
        if (!isNew)
        {
          binding = doc.ParameterBindings.get_Item(definition) as ElementBinding;
          alreadyEntered = binding != null;
        }

        // With no existing binding a fresh instance binding is used, so the parameter is created
        // per element rather than per type.
        if (binding == null) binding = new InstanceBinding();

        if (category != null)
        {
          // Model Lineでは Parent がセットされるので、それを使用する
          if (category.Parent != null)
          {
            category = category.Parent;
          }
          // A new entry, or a category missing from the binding, sets changed. If the category is
          // already bound, no transaction is opened.
          if ((!alreadyEntered) || (!binding.Categories.Contains(category)))
          {
            changed = true;
            binding.Categories.Insert(category);
          }

          try
          {
            if (changed)
            {
              // Runs in its own transaction, so the caller must not have one open. A failure here
              // is rolled back and swallowed, and the method still goes on to look the parameter
              // up.
              Transaction t1 = new Transaction(doc, "External Tool");
              try
              {
                // The parameter group comes from RvCommonFuncs.GetShareBuiltInGroup with the key
                // "PG_IFC".
                ForgeTypeId typeGroup = RvCommon.RvCommonFuncs.GetShareBuiltInGroup("PG_IFC");
                t1.Start();
                if (alreadyEntered)
                {
                  doc.ParameterBindings.ReInsert(definition, (Binding)binding, typeGroup);
                }
                else
                {
                  doc.ParameterBindings.Insert(definition, (Binding)binding, typeGroup);
                }
                t1.Commit();
              }
              catch(Exception)
              {
                t1.RollBack();
              }
            }

            // Reading by GUID finds the shared parameter only once the binding covers the
            // element's category. Any exception leaves para null.
            para = element.get_Parameter(guid);
          }
          catch (Exception)
          {
          }
        }
      }
      return para;
    }

    /// <summary>
    /// DirectShapeやPart等のGUIDが存在しないカテゴリの確認
    /// </summary>
    /// <param name="category">カテゴリ</param>
    /// <returns>true(DirectShapeやPart等のカテゴリ)</returns>
    static bool IsDisallowedCategory(Category category)
    {
      // A null category or a subcategory (one with a Parent) is rejected.
      if (category == null || category.Parent != null)
      {
        return true;
      }

      long categoryId = category.Id.Value;
      // Two fixed built-in category ids are also rejected; every other top-level category is
      // allowed.
      if (categoryId == -2000095L ||
          categoryId == -2000090L)
      {
        return true;
      }

      return false;
    }

    private DirectShape CreateDirectShape(Document doc, XYZ offset)
    {
      // Builds a hollow square tube in one connected face set. It is a 200-unit cube centred on
      // offset with a 100-unit square hole along Z. The faces are two ring faces at z = -100 and z
      // = 100 (each an outer plus an inner loop), four outer walls and four inner walls.
      TessellatedShapeBuilder builder = new TessellatedShapeBuilder();
      builder.OpenConnectedFaceSet(true);

      // InvalidElementId leaves the faces without an assigned material.
      ElementId brickCategoryId = ElementId.InvalidElementId;

      IList<IList<XYZ>> loops = new List<IList<XYZ>>();
      IList<XYZ> external = new List<XYZ>();

      external.Add(new XYZ(-100, -100, -100) + offset);
      external.Add(new XYZ(100, -100, -100) + offset);
      external.Add(new XYZ(100, 100, -100) + offset);
      external.Add(new XYZ(-100, 100, -100) + offset);

      loops.Add(external);

      // A second loop in the same face is treated as a hole, leaving a ring between ±50 and ±100
      // in X and Y.
      IList<XYZ> internalLoop = new List<XYZ>();
      internalLoop.Add(new XYZ(-50, -50, -100) + offset);
      internalLoop.Add(new XYZ(50, -50, -100) + offset);
      internalLoop.Add(new XYZ(50, 50, -100) + offset);
      internalLoop.Add(new XYZ(-50, 50, -100) + offset);
      loops.Add(internalLoop);

      TessellatedFace face = new TessellatedFace(loops, brickCategoryId);
      builder.AddFace(face);

      // Next face
      IList<IList<XYZ>> loopsft = new List<IList<XYZ>>();
      IList<XYZ> external_f = new List<XYZ>();

      external_f.Add(new XYZ(-100, -100, 100) + offset);
      external_f.Add(new XYZ(100, -100, 100) + offset);
      external_f.Add(new XYZ(100, 100, 100) + offset);
      external_f.Add(new XYZ(-100, 100, 100) + offset);

      loopsft.Add(external_f);

      IList<XYZ> internalLoop_f = new List<XYZ>();
      internalLoop_f.Add(new XYZ(-50, -50, 100) + offset);
      internalLoop_f.Add(new XYZ(50, -50, 100) + offset);
      internalLoop_f.Add(new XYZ(50, 50, 100) + offset);
      internalLoop_f.Add(new XYZ(-50, 50, 100) + offset);
      loopsft.Add(internalLoop_f);

      TessellatedFace face_f = new TessellatedFace(loopsft, brickCategoryId);
      builder.AddFace(face_f);

      // Next face
      IList<IList<XYZ>> loopslf = new List<IList<XYZ>>();
      IList<XYZ> external_lf = new List<XYZ>();

      external_lf.Add(new XYZ(-100, -100, -100) + offset);
      external_lf.Add(new XYZ(-100, 100, -100) + offset);
      external_lf.Add(new XYZ(-100, 100, 100) + offset);
      external_lf.Add(new XYZ(-100, -100, 100) + offset);

      loopslf.Add(external_lf);

      TessellatedFace face_lf = new TessellatedFace(loopslf, brickCategoryId);
      builder.AddFace(face_lf);

      // Next face
      IList<IList<XYZ>> loopsrf = new List<IList<XYZ>>();
      IList<XYZ> external_rf = new List<XYZ>();

      external_rf.Add(new XYZ(100, -100, -100) + offset);
      external_rf.Add(new XYZ(100, 100, -100) + offset);
      external_rf.Add(new XYZ(100, 100, 100) + offset);
      external_rf.Add(new XYZ(100, -100, 100) + offset);

      loopsrf.Add(external_rf);

      TessellatedFace face_rf = new TessellatedFace(loopsrf, brickCategoryId);
      builder.AddFace(face_rf);

      // Next face
      IList<IList<XYZ>> loopsbf = new List<IList<XYZ>>();
      IList<XYZ> external_bf = new List<XYZ>();

      external_bf.Add(new XYZ(-100, -100, -100) + offset);
      external_bf.Add(new XYZ(100, -100, -100) + offset);
      external_bf.Add(new XYZ(100, -100, 100) + offset);
      external_bf.Add(new XYZ(-100, -100, 100) + offset);

      loopsbf.Add(external_bf);

      TessellatedFace face_bf = new TessellatedFace(loopsbf, brickCategoryId);
      builder.AddFace(face_bf);

      // Next face
      IList<IList<XYZ>> loopstf = new List<IList<XYZ>>();
      IList<XYZ> external_tf = new List<XYZ>();

      external_tf.Add(new XYZ(-100, 100, -100) + offset);
      external_tf.Add(new XYZ(100, 100, -100) + offset);
      external_tf.Add(new XYZ(100, 100, 100) + offset);
      external_tf.Add(new XYZ(-100, 100, 100) + offset);

      loopstf.Add(external_tf);

      TessellatedFace face_tf = new TessellatedFace(loopstf, brickCategoryId);
      builder.AddFace(face_tf);

      // ウェブ
      IList<IList<XYZ>> loopsl0f = new List<IList<XYZ>>();
      // Inner walls at x = ±50 and y = ±50 line the hole, so together with the rings and outer
      // walls the faces form a closed shell.
      IList<XYZ> internalLoop0_f = new List<XYZ>();

      internalLoop0_f.Add(new XYZ(-50, -50, -100) + offset);
      internalLoop0_f.Add(new XYZ(-50, 50, -100) + offset);
      internalLoop0_f.Add(new XYZ(-50, 50, 100) + offset);
      internalLoop0_f.Add(new XYZ(-50, -50, 100) + offset);

      loopsl0f.Add(internalLoop0_f);

      TessellatedFace face_l0f = new TessellatedFace(loopsl0f, brickCategoryId);
      builder.AddFace(face_l0f);

      // ウェブ
      IList<IList<XYZ>> loopsr0f = new List<IList<XYZ>>();
      IList<XYZ> internalLoop1_f = new List<XYZ>();

      internalLoop1_f.Add(new XYZ(50, -50, -100) + offset);
      internalLoop1_f.Add(new XYZ(50, 50, -100) + offset);
      internalLoop1_f.Add(new XYZ(50, 50, 100) + offset);
      internalLoop1_f.Add(new XYZ(50, -50, 100) + offset);

      loopsr0f.Add(internalLoop1_f);

      TessellatedFace face_r0f = new TessellatedFace(loopsr0f, brickCategoryId);
      builder.AddFace(face_r0f);

      // ウェブ
      IList<IList<XYZ>> loopst0f = new List<IList<XYZ>>();
      IList<XYZ> internalLoop2_f = new List<XYZ>();

      internalLoop2_f.Add(new XYZ(-50, -50, -100) + offset);
      internalLoop2_f.Add(new XYZ(50, -50, -100) + offset);
      internalLoop2_f.Add(new XYZ(50, -50, 100) + offset);
      internalLoop2_f.Add(new XYZ(-50, -50, 100) + offset);

      loopst0f.Add(internalLoop2_f);

      TessellatedFace face_t0f = new TessellatedFace(loopst0f, brickCategoryId);
      builder.AddFace(face_t0f);

      // ウェブ
      IList<IList<XYZ>> loopsb0f = new List<IList<XYZ>>();
      IList<XYZ> internalLoop3_f = new List<XYZ>();

      internalLoop3_f.Add(new XYZ(-50, 50, -100) + offset);
      internalLoop3_f.Add(new XYZ(50, 50, -100) + offset);
      internalLoop3_f.Add(new XYZ(50, 50, 100) + offset);
      internalLoop3_f.Add(new XYZ(-50, 50, 100) + offset);

      loopsb0f.Add(internalLoop3_f);

      TessellatedFace face_b0f = new TessellatedFace(loopsb0f, brickCategoryId);
      builder.AddFace(face_b0f);

      builder.CloseConnectedFaceSet();
      builder.Build();

      // Build must follow CloseConnectedFaceSet. The first geometrical object of the result is
      // cast to Solid and is null if the builder produced something else.
      Solid solid = builder.GetBuildResult().GetGeometricalObjects()[0] as Solid;

      #region ダイレクトシェイプ作成
      DirectShape ds = null;
      using (Transaction tr = new Transaction(doc, "Create tessellated direct shape"))
      {
        tr.Start();
        // The shape is created in the Generic Model category, which is the category
        // AddParameterBase later checks and binds to.
        ds = DirectShape.CreateElement(doc, new ElementId(BuiltInCategory.OST_GenericModel));

        XYZ origin = new XYZ(0, 0, 0);
        // A translation by (0,0,0) leaves the solid where it was built, since offset is already
        // added to every vertex.
        Transform transform = Transform.CreateTranslation(origin);
        Solid moveSolid = SolidUtils.CreateTransformed(solid, transform);
        ds.SetShape(new GeometryObject[] { moveSolid });
        tr.Commit();
      }
      #endregion

      return ds;
    }
  }
}
