/*
 * Supplies Revit family symbols for steel elements, loading family files from disk only when the
 * document lacks them, and edits parameters inside family documents. CheckExistFamily must run
 * first: it fills m_FamilyPath with each family already in the document, with a null path, and
 * each requested missing family with the first .rfa found under the family folder. The
 * GetFamilySymbol methods look a symbol up and load its file once when a path is recorded, then
 * null that path. When parameter values are given, CheckSymbolParameter picks a matching type, or
 * RvEditFamily adds one. ParameterChangeAdd renames, adds and revalues parameters of a family and
 * reloads it into the project.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;

using Autodesk.Revit.DB;

using RvCommon;
using RvGeom;

namespace RvSteel
{
    public class RvSteelSymbolManager
    {
        #region ファミリ記号管理クラス
        //ドキュメント
        private Document m_Doc;

        //ロックボタン用ファミリ管理クラス
        private RvEditFamily m_EditFamily;
        /// <summary>
        /// Built in the constructor with the same document and log as this manager, so family edits
        /// made through it act on the same project.
        /// </summary>
        public RvEditFamily EditFamily { get { return m_EditFamily; } }

        //ログ出力クラス
        private RvLogOut m_LogOut;

        /// <summary>
        /// ファミリ管理クラスコンストラクタ
        /// </summary>
        /// <param name="rvtDoc">Document情報</param>
        public RvSteelSymbolManager(Document rvtDoc, RvLogOut rvLogOut)
        {
            m_Doc = rvtDoc;

            m_EditFamily = new RvEditFamily(m_Doc, rvLogOut);

            m_LogOut = rvLogOut;
        }

        //コンポーネント名に対するファミリ格納パスのディクショナリ
        Dictionary<string, string> m_FamilyPath = new Dictionary<string, string>();

        /// <summary>CheckExistFamilyで登録した、ドキュメントにないファミリのファイルパス</summary>
        public string[] LoadFamilyPaths { get { return m_FamilyPath.Values.Where(p => p != null).ToArray(); } }

        /// <summary>
        /// Revitドキュメントにロードされているファミリの存在確認後、ロードされていないものについてファミリパスを登録します。
        /// </summary>
        /// <param name="famFolder">ファミリ格納フォルダ</param>
        /// <param name="famNameList">ファミリ名のリスト</param>
        public int CheckExistFamily(string famFolder, List<string> famNameList)
        {
            //ファミリ格納パスをクリア
            m_FamilyPath.Clear();

            //現在のドキュメントに存在するファミリをリストアップ
            FilteredElementIterator fltElemIter = new FilteredElementCollector(m_Doc).OfClass(typeof(Family)).GetElementIterator();
            // Every family already in the document is registered with a null path, meaning present
            // and not to be loaded; later lookups read a null path this way.
            while (fltElemIter.MoveNext())
            {
                Family fm = (Autodesk.Revit.DB.Family)fltElemIter.Current;
                m_FamilyPath.Add(fm.Name, null);
            }

            //XMLファイルからファミリ名を取得
            foreach (string fnm in famNameList)
            {
                //存在しないファミリをリストアップ
                if (!(m_FamilyPath.ContainsKey(fnm)))
                {
                    //ファミリ格納フォルダから指定されたファミリファイルを検索
                    string sFamilyFile = fnm + ".rfa";
                    string[] files;
                    try
                    {
                        // Searches famFolder and all its subfolders for the name plus .rfa, e.g.
                        // BaseA gives BaseA.rfa. Names already in the table are not searched, so a
                        // name repeated in famNameList is searched once.
                        files = Directory.GetFiles(famFolder, sFamilyFile, SearchOption.AllDirectories);
                    }
                    catch (System.Exception e)
                    {
                        RvMessageBox.Error(
                            string.Format("ファミリ格納フォルダ[{0}]からファミリファイル[{1}]を検索できませんでした({2})",
                            famFolder, sFamilyFile, e.Message));
                        // On a search error, such as a missing folder, the table is left partly
                        // filled and -1 is returned; otherwise the result is 0 even when some
                        // files were not found.
                        return -1;
                    }

                    // A family with no file found is not added to the table, so GetFamilySymbol
                    // later returns null for it unless the document has it by then.
                    if (files.Length == 0)
                    {
                        string sErrMsg = string.Format(
                            "鋼材定義ファイルに定義されているファミリファイル[{0}]がファミリ格納フォルダ[{1}]以下に存在するか確認して下さい。\n", 
                            sFamilyFile, famFolder);
                    }
                    else
                    {
                        // If several subfolders hold a file of that name, the first path returned
                        // by the search is used.
                        string familyPath = files[0];
                        m_FamilyPath.Add(fnm, familyPath);
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// 該当するファミリ（ファミリシンボル）がドキュメントにロードされているかを確認して、
        /// ロードされていなければファミリパスからロードする
        /// </summary>
        /// <param name="famName">入手したいファミリ名</param>
        /// <param name="famTypeName">入手したいタイプ名</param>
        /// <returns>ドキュメントにロードされているファミリ（ファミリシンボル）</returns>
        public FamilySymbol GetFamilySymbol(
            string famName, string famTypeName,
            Dictionary<string, string> dicFamParamValue = null, string sNextFamName = null,
            Transaction transObj = null)
        {
            string sFailKey = null;
            RvLogOut transLogOut = null;
            // The caller's failure-handler log and key are read before the commit below, so the
            // same handler can be attached again after the restart. When no handler log is found,
            // the manager's own log is used.
            if (transObj != null)
            {
                transLogOut = RvCommonFuncs.GetFailureHandlerLogInfo(transObj, out sFailKey);
                if (transLogOut == null && m_LogOut != null)
                    transLogOut = m_LogOut;
            }

            // The caller's open transaction is committed before the lookup. This keeps changes
            // made so far and normally leaves the document unmodifiable, which sends family loads
            // to LoadFamily with its own transaction. A rolled-back transaction is left as it is.
            if (transObj != null && transObj.GetStatus() != TransactionStatus.RolledBack)
            {
                transObj.Commit();
            }

            FamilySymbol fsym = GetFamilySymbolEx(famName, famTypeName, dicFamParamValue, sNextFamName);

            // The caller's transaction, committed or rolled back above, gets a failure handler again
            // and is restarted, so the caller gets back a started transaction.
            if (transObj != null && transObj.GetStatus() != TransactionStatus.Started)
            {
                RvCommonFuncs.CreateFailureHandler(transObj, transLogOut, sFailKey);
                transObj.Start();
            }

            // The symbol may be null; the caller's transaction is restarted either way.
            return fsym;
        }

        /// <summary>
        /// Lookup shared by the public GetFamilySymbol overloads. It returns null when the family
        /// is neither in the document nor loadable, or when a needed type cannot be added.
        /// </summary>
        private FamilySymbol GetFamilySymbolEx(
            string famName, string famTypeName,
            Dictionary<string, string> dicFamParamValue = null, string sNextFamName = null)
        {
            FamilySymbol fs = null;

            // With sNextFamName, the symbol is resolved through
            // RvEditFamily.GetNextFamilyTypeSymbol instead of a plain family and type name lookup;
            // the same choice is repeated after loading.
            if (sNextFamName != null)
                fs = m_EditFamily.GetNextFamilyTypeSymbol(famName, sNextFamName, famTypeName);
            else
            {
                fs = RvCommonFuncs.GetFamilySymbol(m_Doc, famName, famTypeName);
            }

            //ファミリがドキュメントにある場合はそのまま返す。
            if (fs != null)
            {
                // A symbol found by name is returned only if no parameter values were asked for or
                // all of them match; otherwise the search continues below.
                if (dicFamParamValue == null || CheckSymbolParameter(fs, dicFamParamValue))
                    return fs;
            }

            //ドキュメントにないファミリは、ファミリパスに格納されているデータがnullかどうかでチェック
            string path;
            // A name absent from the table gives null here, even if a symbol with other parameter
            // values exists. This happens when the family was not in the document during
            // CheckExistFamily and no file was found, or when CheckExistFamily was never called.
            if (!(m_FamilyPath.TryGetValue(famName, out path)))
            {
                return null;
            }

            // A non-null path means the file has not been loaded yet. A SubTransaction can only
            // start inside an open transaction, so LoadFamilySubTrans is used while the document
            // is modifiable, and LoadFamily, which opens its own transaction, is used otherwise.
            if (!(path == null))
            {
                //パスがnullでなければロードする(トランザクション実行中はサブトランザクションで)。
                if (!(m_Doc.IsModifiable ? LoadFamilySubTrans(path) : LoadFamily(path)))
                {
                    // A failed load keeps the path, so a later call tries the file again.
                    return null;
                }

                //一度ロードしたファミリは、nullを再登録しておく（無駄にロードしないように）。
                m_FamilyPath[famName] = null;

                if (sNextFamName != null)
                    fs = m_EditFamily.GetNextFamilyTypeSymbol(famName, sNextFamName, famTypeName);
                else
                {
                    fs = RvCommonFuncs.GetFamilySymbol(m_Doc, famName, famTypeName);
                }
            }

            // Without parameter values, the symbol found by name is returned; it is null if the
            // family has no type of that name.
            if (dicFamParamValue == null)
                return fs;

            //一致するファミリシンボルをチェック
            fs = null;
            // Scans every type of the family by FamilyName, whatever its type name, and takes the
            // first whose parameters all match, so an existing type with another name can be
            // reused.
            FilteredElementCollector faminsCollector = new FilteredElementCollector(m_Doc);
            foreach (var famSym in faminsCollector.OfClass(typeof(FamilySymbol)).ToElements().Select(elem => new { elem, famSym = elem as FamilySymbol })
                .Where(a => a.famSym != null && a.famSym.FamilyName == famName)
                .Select(a => a.famSym))
            {
                if (CheckSymbolParameter(famSym, dicFamParamValue))
                {
                    fs = famSym;
                    break;
                }
            }

            if (fs == null)
            {
                // When no type matches, AddFamilyTypes creates famTypeName with the given values.
                // A nonzero result gives null; otherwise the new type is fetched by name.
                if (m_EditFamily.AddFamilyTypes(famName, famTypeName, dicFamParamValue) != 0)
                {
                    return null;
                }
                fs = RvCommonFuncs.GetFamilySymbol(m_Doc, famName, famTypeName);
            }

            return fs;
        }

        /// <summary>
        /// 該当するファミリ（ファミリシンボル）がドキュメントにロードされているかを確認して、
        /// ロードされていなければファミリパスからロードする(SubTransaction版)
        /// </summary>
        /// <param name="famName">入手したいファミリ名</param>
        /// <param name="famTypeName">入手したいタイプ名</param>
        /// <returns>ドキュメントにロードされているファミリ（ファミリシンボル）</returns>
        public FamilySymbol GetFamilySymbolSubTrans(
            string famName, string famTypeName)
        {
            FamilySymbol fs = null;

            // Works like GetFamilySymbolEx, but without parameter matching or sNextFamName. It
            // always loads through a SubTransaction, so it must be called while a transaction is
            // open on the document.
            fs = RvCommonFuncs.GetFamilySymbol(m_Doc, famName, famTypeName);

            //ファミリがドキュメントにある場合はそのまま返す。
            if (fs != null)
            {
                return fs;
            }

            //ドキュメントにないファミリは、ファミリパスに格納されているデータがnullかどうかでチェック
            string path;
            if (!(m_FamilyPath.TryGetValue(famName, out path)))
            {
                return null;
            }

            if (!(path == null))
            {
                //パスがnullでなければロードする。
                if (!LoadFamilySubTrans(path))
                {
                    return null;
                }

                //一度ロードしたファミリは、nullを再登録しておく（無駄にロードしないように）。
                m_FamilyPath[famName] = null;

                // The type is looked up by name after loading; the result is null if the loaded
                // family has no such type.
                fs = RvCommonFuncs.GetFamilySymbol(m_Doc, famName, famTypeName);
            }

            return fs;
        }

        /// <summary>
        /// 該当するファミリ（ファミリシンボル）がドキュメントにロードされているかを確認して、
        /// ロードされていなければファミリパスからロードする
        /// </summary>
        /// <param name="famName">入手したいファミリ名</param>
        /// <param name="famTypeName">入手したいタイプ名</param>
        /// <param name="dicFamParamValue">ファミリ形状パラメータのDictionary</param>
        /// <param name="transObj">使用中のトランザクション</param>
        /// <returns>ドキュメントにロードされているファミリ（ファミリシンボル）</returns>
        public FamilySymbol GetFamilySymbol(
            string famName, string famTypeName,
            Dictionary<string, RvCommonFuncs.ParamValue> dicFamParamValue,
             Transaction transObj = null)
        {
            // Only the sValue string of each entry is kept, e.g. a length given as 250, which
            // CheckSymbolParameter parses later. dicFamParamValue must not be null, since it is
            // enumerated, and sNextFamName is passed as null.
            Dictionary<string, string> dic = new Dictionary<string, string>();
            foreach (var stPV in dicFamParamValue)
            {
                dic[stPV.Key] = stPV.Value.sValue;
            }
            return GetFamilySymbol(famName, famTypeName, dic, null, transObj);
        }

        /// <summary>
        /// 指定パスからファミリをロードします。
        /// </summary>
        /// <param name="famPath">ロードするファミリのファイルパス</param>
        /// <returns>ロードの成否</returns>
        private bool LoadFamily(string famPath, Transaction transObj = null)
        {
            bool boolFamilyLoad = false;
            // With no caller transaction, a local transaction named LoadFamily wraps the load; a
            // transaction supplied by the caller must already be started.
            Transaction trans = transObj;
            if (trans == null)
            {
                trans = new Transaction(m_Doc, "LoadFamily");
                if (trans == null)
                {
                    return boolFamilyLoad;
                }
                trans.Start();
            }
            try
            {
                // When Document.LoadFamily returns false, nothing was loaded and the transaction
                // is rolled back.
                boolFamilyLoad = m_Doc.LoadFamily(famPath);
                if (boolFamilyLoad)
                { 
                    trans.Commit();
                    if (transObj != null)
                        trans.Start();
                }
                else
                {
                    trans.RollBack();
                }
            }
            catch (System.ArgumentException)
            {
                // An ArgumentException from the load rolls back and leaves false; other exceptions
                // propagate after the finally block.
                trans.RollBack();
            }
            finally
            {
                if (trans != null)
                    trans.Dispose();
            }
            return boolFamilyLoad;
        }

        /// <summary>
        /// 指定パスからファミリをロードします。(SubTransaction版)
        /// </summary>
        /// <param name="famPath">ロードするファミリのファイルパス</param>
        /// <returns>ロードの成否</returns>
        private bool LoadFamilySubTrans(string famPath)
        {
            bool boolFamilyLoad = false;
            // The load is wrapped in its own SubTransaction inside the caller's transaction. It is
            // committed on success and rolled back on false or ArgumentException, so the outer
            // transaction stays open either way.
            using (SubTransaction trans = new SubTransaction(m_Doc))
            {
                trans.Start();
                try
                {
                    boolFamilyLoad = m_Doc.LoadFamily(famPath);
                    if (boolFamilyLoad)
                    {
                        trans.Commit();
                    }
                    else
                    {
                        trans.RollBack();
                    }
                }
                catch (System.ArgumentException)
                {
                    trans.RollBack();
                }
            }
            return boolFamilyLoad;
        }

        /// <summary>
        /// ファミリシンボルのパラメータをチェック
        /// </summary>
        /// <param name="dicFamParamValue">チェックするファミリ形状パラメータのDictionary</param>
        /// <param name="fs">ファミリシンボル</param>
        private bool CheckSymbolParameter(FamilySymbol fs, Dictionary<string, string> dicFamParamValue)
        {
            // Starts true, so an empty dictionary matches any symbol; every entry must match for
            // the result to stay true.
            bool bCheck = true;

            foreach (var stPV in dicFamParamValue)
            {
                Parameter par = fs.LookupParameter(stPV.Key);
                // A parameter missing from the symbol fails the whole match.
                if (par == null)
                    return false;

                if (par.StorageType == StorageType.Double)
                {
                    double dVal = par.AsDouble();
                    // Length values are stored in feet and converted to millimetres before
                    // comparing, so expected lengths are written in mm: a stored 1.0 ft becomes
                    // 304.8 and matches 304.8. Other double parameters are compared as stored.
                    if (par.Definition.GetDataType() == SpecTypeId.Length)
                        dVal = RvGeomFuncs.FeetToMm(par.AsDouble());
                    // double.Parse uses the current culture and throws on text that is not a
                    // number; that exception reaches the caller, as do those from int.Parse and
                    // long.Parse below.
                    double dTypeVal = double.Parse(stPV.Value);
                    // A CompareDouble result of 0 is taken as equal.
                    bCheck = RvGeomFuncs.CompareDouble(dVal, dTypeVal) == 0;
                }
                else if (par.StorageType == StorageType.Integer)
                {
                    int nVal = par.AsInteger();
                    int nTypeVal = int.Parse(stPV.Value);
                    bCheck = nVal == nTypeVal;
                }
                else if (par.StorageType == StorageType.String)
                {
                    // Exact, case-sensitive text match.
                    bCheck = par.AsString() == stPV.Value;
                }
                else if (par.StorageType == StorageType.ElementId)
                {
                    ElementId id = par.AsElementId();
                    long idTypeVal = long.Parse(stPV.Value);
                    // ElementId values are compared by their numeric id.
                    bCheck = id.Value == idTypeVal;
                }
                // Stops at the first mismatch. A parameter whose storage type is none of the four
                // above leaves bCheck as it was, so it counts as a match.
                if (!bCheck)
                    break;
            }
            return bCheck;
        }

        /// <summary>
        /// ファミリシンボルのパラメータを変更し、パラメータ値がダイアログの値と異なるものをパラメータ値の変更を行います。
        /// ファミリの変更に使用するドキュメントは、RevitドキュメントのEditFamilyメソッドで得られるドキュメントを利用します。
        /// </summary>
        /// <param name="doc">変更に利用するファミリエディットドキュメント</param>
        /// <param name="famName">変更するファミリ名</param>
        /// <param name="chgFamParam">名の変更情報（ファミリシンボルをもとに作成）</param>
        /// <param name="addFamParam">追加する情報</param>
        /// <param name="chgFamValue">名前で検索して値のみ変更する情報</param>
        /// <returns>変更の成否</returns>
        public int ParameterChangeAdd(Document doc, string famName,
            Dictionary<string, RvCommonFuncs.ParamInfo> chgFamParam,
            List<RvCommonFuncs.ParamInfo> addFamParam,
            Dictionary<string, string> chgFamValue,
            RvTreadProgressBar prgBar = null)
        {
            if (chgFamParam == null && addFamParam == null && chgFamValue == null)
                return 0;

            // When all three inputs are null or empty, nothing changes and no family document is
            // opened.
            if ((chgFamParam == null || chgFamParam.Count <= 0) &&
                (addFamParam == null || addFamParam.Count <= 0) &&
                (chgFamValue == null || chgFamValue.Count <= 0))
                return 0;

            // A family document passed in is edited directly; otherwise the family is found by
            // name and opened with Document.EditFamily.
            Document docEdit = doc;
            if (docEdit == null)
            {
                //ファミリ取得
                Family family = m_EditFamily.GetFamily(famName);
                if (family == null)
                {
                    // Return codes: 0 when done or nothing to do, 1 when the family is not found,
                    // 2 when there is no family document, 3 to 5 when the rename, add or revalue
                    // step fails, and -1 on an exception.
                    return 1;
                }

                //ドキュメント取得
                docEdit = m_Doc.EditFamily(family);
            }

            if (docEdit == null)
            {
                return 2;
            }

            // All three steps run in one transaction on the family document, in the order rename,
            // add, revalue.
            using (Transaction trans = new Transaction(docEdit, "ParameterChangeAdd"))
            {
                try
                {
                    //トランザクション初期化
                    bool bLoadFamily = false;

                    if (prgBar != null)
                    {
                        // The progress bar gets three sub-steps, each advanced after its step
                        // whether or not that step had work.
                        prgBar.SetSubRange(0, 3, 0);
                    }

                    //トランザクション開始
                    trans.Start();

                    // Each helper receives the transaction. A nonzero result returns early,
                    // leaving the using block, so the transaction is disposed without being
                    // committed.
                    if (chgFamParam != null && chgFamParam.Count > 0)
                    {
                        if (prgBar != null)
                        {
                            prgBar.Message = "パラメータ変更中･･･";
                        }
                        //パラメータ名の変更を行います。 ③
                        if (m_EditFamily.ChangeParameterName(docEdit, famName, chgFamParam, trans) != 0)
                        {
                            //トランザクションの終了
                            return 3;
                        }

                        // Any step that ran marks the family for reloading into the project.
                        bLoadFamily = true;
                    }
                    if (prgBar != null)
                    {
                        prgBar.SubStep();
                    }

                    if (addFamParam != null && addFamParam.Count > 0)
                    {
                        if (prgBar != null)
                        {
                            prgBar.Message = "パラメータ追加中･･･";
                        }
                        //ユーザパラメータを追加します。  ④
                        if (m_EditFamily.AddParameterSet(docEdit, famName, addFamParam, trans) != 0)
                        {
                            //トランザクションの終了
                            return 4;
                        }

                        bLoadFamily = true;
                    }

                    if (prgBar != null)
                    {
                        prgBar.SubStep();
                    }

                    if (chgFamValue != null && chgFamValue.Count > 0)
                    {
                        if (prgBar != null)
                        {
                            prgBar.Message = "パラメータ値変更中･･･";
                        }
                        //値のみを変更するパラメータの時は、ダイアログによる入力値を@Type_On_Plate、@Type_Offに変更します。
                        //高さ方向用一覧の値は、ダイアログの値からIF文の設定高さより大きい設定可能値に変更します。
                        if (m_EditFamily.ChangeParameterValue(docEdit, famName, chgFamValue, trans) != 0)
                        {
                            //トランザクションの終了
                            return 5;
                        }

                        bLoadFamily = true;
                    }

                    if (prgBar != null)
                    {
                        prgBar.SubStep();
                    }

                    //トランザクション終了
                    if (trans.GetStatus() != TransactionStatus.RolledBack)
                    {
                        // The commit is skipped when a helper has already rolled the transaction
                        // back.
                        trans.Commit();
                    }

                    // Only a family that was actually changed is reloaded into the project through
                    // RvEditFamily.LoadFamilyToDoc; its result is not checked.
                    if (bLoadFamily)
                    {
                        //ロック操作用ドキュメントをロードしなおす。
                        if (prgBar != null)
                        {
                            prgBar.Message = "ファミリロード中･･･";
                            prgBar.StartDummySubProgress();
                        }
                        m_EditFamily.LoadFamilyToDoc(docEdit);
                        if (prgBar != null)
                        {
                            prgBar.StartDummySubProgress();
                        }
                    }
                }
                catch (System.Exception)
                {
                    // Any exception rolls back a transaction that is still open and returns -1.
                    if (trans.GetStatus() == TransactionStatus.Started)
                    {
                        trans.RollBack();
                    }
                    return -1;
                }
            }
            return 0;
        }
        #endregion
    }
}
