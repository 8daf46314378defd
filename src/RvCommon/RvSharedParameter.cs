/*
 * Reads shared parameter definitions and the categories to bind them to from an XML file into one
 * process-wide instance, registers them through a temporary Revit shared parameter text file,
 * binds them to a document, and then reads and writes element values by each definition's GUID.
 * LoadSharedParameter runs ReadXml first, which replaces m_defines, m_categories and m_sGroupName,
 * and every later get or set looks keys up in that state. Before any definitions are read, every
 * lookup fails as "no definition". Setting goes SetParameter → SetValue, which converts the text
 * to the parameter's storage type. AddParameterFamilyInstance loads the definitions beside the
 * assembly on demand before it sets values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Autodesk.Revit.DB;

namespace RvCommon
{
    /// <summary>
    /// 共有パラメータ管理クラス(シングルトン)
    /// DLLと同じフォルダの SharedParameter.xml に定義した共有パラメータを
    /// ドキュメントへ読み込み(カテゴリへバインド)、要素へ値を設定・取得する
    /// </summary>
    public class RvSharedParameter
    {
        #region 定義
        /// <summary>
        /// 共有パラメータのキー(SharedParameter.xml の Key 属性と同じ名前)
        /// </summary>
        public enum ParameterKey
        {
            /// <summary>
            /// Lookups use key.ToString(), so a member's spelling must equal a Key attribute in the
            /// XML; renaming a member without the XML makes its gets and sets fail.
            /// </summary>
            ListName,                       //!< 鋼材名称
            Size,                           //!< サイズ
            Kikaku,                         //!< 規格
            Weight,                         //!< 重量
            Mark,                           //!< 符号
            Aiban,                          //!< 合番
            Seihin,                         //!< 製品符号
            Koku,                           //!< 工区
            PLThick,                        //!< 板厚
            BoltKei,                        //!< ボルト径
            Len,                            //!< 長さ
            Material,                       //!< マテリアル
            Area,                           //!< 面積
            Volume,                         //!< 体積
            TotalWeight,                    //!< 総重量
            StudD,                          //!< スタッド径
            StudLen,                        //!< スタッド長さ
            StudPit,                        //!< スタッドピッチ
            StudCol,                        //!< スタッド列数
            SplicePlateOutFlangeSize,       //!< スプライスプレート(フランジ外)サイズ
            SplicePlateOutFlangeMaterial,   //!< スプライスプレート(フランジ外)材質
            SplicePlateInFlangeSize,        //!< スプライスプレート(フランジ内)サイズ
            SplicePlateInFlangeMaterial,    //!< スプライスプレート(フランジ内)材質
            SplicePlateWebSize,             //!< スプライスプレート(ウエブ)サイズ
            SplicePlateWebMaterial,         //!< スプライスプレート(ウエブ)材質
            SplicePlateFlangeBoltSize,      //!< スプライスプレート(フランジ部ボルト径)
            SplicePlateFlangeBoltMaterial,  //!< スプライスプレート(フランジ部ボルト材質)
            SplicePlateWebBoltSize,         //!< スプライスプレート(ウェブ部ボルト径)
            SplicePlateWebBoltMaterial,     //!< スプライスプレート(ウェブ部ボルト材質)
        }

        /// <summary>
        /// 形状系パラメータの定義(別名参照用)
        /// </summary>
        public static class SP_SHAPE
        {
        }

        /// <summary>
        /// 共有パラメータの定義(SharedParameter.xml の1行)
        /// </summary>
        protected class ParamDefine
        {
            /// <summary>
            /// Key is the dictionary key, Name is the text shown in the definition file and
            /// document, and Guid is what element lookups use.
            /// </summary>
            public string Key { get; set; }             //!< キー
            public string Name { get; set; }            //!< パラメータ名
            public string Type { get; set; }            //!< 種類(TEXT, LENGTH, NUMBER, INTEGER, MATERIAL)
            public Guid Guid { get; set; }              //!< GUID
        }
        #endregion

        #region フィールド/プロパティ
        /// <summary>
        /// Created eagerly, so all callers and all documents share the same definitions, categories
        /// and log target.
        /// </summary>
        private static readonly RvSharedParameter m_instance = new RvSharedParameter();

        /// <summary>インスタンス</summary>
        public static RvSharedParameter Instance { get { return m_instance; } }

        /// <summary>ログ出力クラス</summary>
        public RvLogOut LogOut { get; set; } = null;

        /// <summary>キー → 定義(最後に読み込んだ SharedParameter.xml)</summary>
        private readonly Dictionary<string, ParamDefine> m_defines = new Dictionary<string, ParamDefine>();

        /// <summary>バインドするカテゴリ</summary>
        private readonly List<BuiltInCategory> m_categories = new List<BuiltInCategory>();

        /// <summary>共有パラメータのグループ名</summary>
        private string m_sGroupName = string.Empty;

        /// <summary>
        /// Prefix passed to every log call of this class.
        /// </summary>
        private const string LogHeader = "[共有パラメータ]";
        #endregion

        private RvSharedParameter()
        {
        }

        #region 読込
        /// <summary>
        /// 共有パラメータ定義(XML)を読み込み、ドキュメントにバインドする
        /// 開いているトランザクションがなければ自分で開始・コミットする
        /// </summary>
        /// <param name="dbDoc">ドキュメント</param>
        /// <param name="dbApp">アプリケーション</param>
        /// <param name="sXmlFile">SharedParameter.xml のパス</param>
        /// <param name="logOut">ログ出力クラス</param>
        /// <returns>0:正常 1:定義ファイルなし/不正 2:バインド失敗</returns>
        public int LoadSharedParameter(Document dbDoc, Autodesk.Revit.ApplicationServices.Application dbApp, string sXmlFile, RvLogOut logOut)
        {
            // A null argument keeps the previous LogOut; AddParameterFamilyInstance relies on this
            // when it passes null.
            if (logOut != null)
            {
                LogOut = logOut;
            }
            if (!ReadXml(sXmlFile))
            {
                // A missing, unreadable or parameter-less XML stops here before the application
                // setting or the document is touched.
                RvCommonFuncs.LogTraceErr(LogOut, RvLogOut.logOutLevel.Log, LogHeader, "共有パラメータ定義ファイルを読み込めません。" + sXmlFile);
                return 1;
            }

            // 共有パラメータファイル(テキスト)を一時フォルダに作成して定義を登録する
            string sOrgFile = dbApp.SharedParametersFilename;
            // The text file is named after the XML, e.g. "SharedParameter.xml" gives
            // "SharedParameter.txt" in the temp folder, and is reused across calls.
            string sTxtFile = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(sXmlFile) + ".txt");
            Transaction trans = null;
            try
            {
                // The header is written only when the file is missing, so definitions created by
                // earlier loads stay in it and are found by name below.
                if (!File.Exists(sTxtFile))
                {
                    File.WriteAllText(sTxtFile, "# This is a Revit shared parameter file.\r\n*META\tVERSION\tMINVERSION\r\nMETA\t2\t1\r\n*GROUP\tID\tNAME\r\n*PARAM\tGUID\tNAME\tDATATYPE\tDATACATEGORY\tGROUP\tVISIBLE\tDESCRIPTION\tUSERMODIFIABLE\r\n", System.Text.Encoding.Unicode);
                }
                // This is an application-wide setting; the finally block restores the caller's
                // file, also after the early return 2 below.
                dbApp.SharedParametersFilename = sTxtFile;
                DefinitionFile defFile = dbApp.OpenSharedParameterFile();
                if (defFile == null)
                {
                    RvCommonFuncs.LogTraceErr(LogOut, RvLogOut.logOutLevel.Log, LogHeader, "共有パラメータファイルを開けません。" + sTxtFile);
                    return 2;
                }
                // The group name comes from the XML Group attribute, or "SharedParameter" when it
                // is absent.
                DefinitionGroup group = defFile.Groups[m_sGroupName] ?? defFile.Groups.Create(m_sGroupName);

                // When the caller already has a transaction open, the document is modifiable, no
                // own transaction is made, and the bindings go into the caller's transaction.
                if (!dbDoc.IsModifiable)
                {
                    trans = new Transaction(dbDoc, "共有パラメータ読込");
                    trans.Start();
                }

                CategorySet catSet = dbApp.Create.NewCategorySet();
                foreach (BuiltInCategory cat in m_categories)
                {
                    catSet.Insert(Category.GetCategory(dbDoc, cat));
                }

                foreach (ParamDefine define in m_defines.Values)
                {
                    // A definition of the same name already in the text file is reused as it is,
                    // and a new one is created only when the name is missing.
                    Definition def = group.Definitions[define.Name];
                    if (def == null)
                    {
                        ExternalDefinitionCreationOptions opt = new ExternalDefinitionCreationOptions(define.Name, RvCommonFuncs.GetSpecTypeId(define.Type));
                        opt.GUID = define.Guid;
                        def = group.Definitions.Create(opt);
                    }
                    InstanceBinding binding = dbApp.Create.NewInstanceBinding(catSet);
                    // Insert returns false when the definition is already bound; ReInsert then
                    // replaces that binding with the current category set.
                    if (!dbDoc.ParameterBindings.Insert(def, binding))
                    {
                        dbDoc.ParameterBindings.ReInsert(def, binding);
                    }
                }

                // Only a transaction opened here is committed.
                if (trans != null)
                {
                    trans.Commit();
                }
            }
            catch (Exception ex)
            {
                // Only the transaction opened here is rolled back; a caller's transaction is left
                // to the caller.
                if (trans != null && trans.HasStarted() && !trans.HasEnded())
                {
                    trans.RollBack();
                }
                RvCommonFuncs.LogTraceErr(LogOut, RvLogOut.logOutLevel.Log, LogHeader, ex.Message);
                return 2;
            }
            finally
            {
                dbApp.SharedParametersFilename = sOrgFile;
            }
            return 0;
        }

        /// <summary>
        /// SharedParameter.xml を読み込む
        /// </summary>
        protected bool ReadXml(string sXmlFile)
        {
            // A missing file returns false before anything is cleared, so earlier definitions stay
            // in use.
            if (string.IsNullOrEmpty(sXmlFile) || !File.Exists(sXmlFile))
            {
                return false;
            }
            try
            {
                XElement root = XDocument.Load(sXmlFile).Root;
                // Clearing happens only after the XML has parsed.
                m_defines.Clear();
                m_categories.Clear();
                // Casting a missing attribute to string gives null, which selects the default
                // name.
                m_sGroupName = (string)root.Attribute("Group") ?? "SharedParameter";
                foreach (XElement elem in root.Elements("Parameter"))
                {
                    // A missing Type becomes TEXT; a missing or malformed Guid makes Guid.Parse
                    // throw, which the filter below turns into false.
                    ParamDefine define = new ParamDefine
                    {
                        Key = (string)elem.Attribute("Key"),
                        Name = (string)elem.Attribute("Name"),
                        Type = (string)elem.Attribute("Type") ?? "TEXT",
                        Guid = Guid.Parse((string)elem.Attribute("Guid")),
                    };
                    // With duplicate Key values, the later Parameter element wins.
                    m_defines[define.Key] = define;
                }
                foreach (XElement elem in root.Elements("Category"))
                {
                    // Each Category text must be a BuiltInCategory member name, with surrounding
                    // whitespace allowed; an unknown name throws ArgumentException and the read
                    // returns false.
                    m_categories.Add((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), elem.Value.Trim()));
                }
            }
            catch (Exception ex) when (ex is System.Xml.XmlException || ex is FormatException || ex is ArgumentException || ex is ArgumentNullException)
            {
                return false;
            }
            // A file with categories but no Parameter elements still counts as a failure.
            return m_defines.Count > 0;
        }

        #endregion

        #region 取得
        /// <summary>
        /// 要素の共有パラメータを取得する
        /// </summary>
        /// <param name="elem">要素</param>
        /// <param name="key">キー</param>
        /// <param name="param">[out]パラメータ</param>
        /// <returns>0:正常 1:定義なし 2:要素にパラメータなし</returns>
        public int GetParameter(Element elem, ParameterKey key, out Parameter param)
        {
            // param stays null on both failure results.
            param = null;
            ParamDefine define;
            if (elem == null || !m_defines.TryGetValue(key.ToString(), out define))
            {
                return 1;
            }
            // Looked up by GUID, so the parameter is found even when its display name differs from
            // the XML Name.
            param = elem.get_Parameter(define.Guid);
            return param == null ? 2 : 0;
        }
        #endregion

        #region 設定
        /// <summary>
        /// 要素に共有パラメータの値を設定する(トランザクション内で呼ぶ)
        /// </summary>
        /// <param name="elem">要素(DirectShape, FamilyInstance, AssemblyInstance)</param>
        /// <param name="dicParam">キー → 値(長さはフィート、マテリアルは要素ID)</param>
        /// <param name="bLogOut">設定できなかったキーをログに出力する場合true</param>
        /// <returns>設定できなかった数</returns>
        public int SetParameter(Element elem, Dictionary<string, string> dicParam, bool bLogOut = true)
        {
            int nErr = 0;
            // Each key is tried on its own, so one failure does not stop the rest. For example,
            // three pairs with one unknown key set two values and return 1.
            foreach (KeyValuePair<string, string> pair in dicParam)
            {
                if (!SetValue(elem, pair.Key, pair.Value))
                {
                    nErr++;
                    if (bLogOut)
                    {
                        // A null element is logged with an empty id; every key then fails.
                        RvCommonFuncs.LogTraceErr(LogOut, RvLogOut.logOutLevel.Log, LogHeader,
                            string.Format("パラメータを設定できません。要素ID[{0}], キー[{1}], 値[{2}]", elem == null ? "" : elem.Id.ToString(), pair.Key, pair.Value),
                            (int)RvLogOut.logInfoLevel.Warning);
                    }
                }
            }
            return nErr;
        }

        /// <summary>
        /// 要素に共有パラメータの値を1つ設定する(トランザクション内で呼ぶ)
        /// </summary>
        /// <returns>設定できなかった数(0または1)</returns>
        public int SetParameter(Element elem, ParameterKey key, string sValue, bool bLogOut = true)
        {
            // Wraps the single value in a one-entry dictionary so logging and counting stay in one
            // place.
            return SetParameter(elem, new Dictionary<string, string> { { key.ToString(), sValue } }, bLogOut);
        }

        /// <summary>
        /// 複数のファミリインスタンスに共有パラメータの値を設定する(トランザクション内で呼ぶ)。
        /// パラメータのないインスタンスがある場合は、DLLと同じフォルダの定義を読み込んでドキュメントにバインドしてから設定する
        /// </summary>
        /// <returns>設定できなかった数</returns>
        public int AddParameterFamilyInstance(List<FamilyInstance> instList, Dictionary<string, string> dicParam)
        {
            // Any over an empty list is false, so instList[0] is only reached for a non-empty
            // list, and an empty list returns 0. A load is triggered when a key is undefined or
            // any instance lacks the parameter.
            if (instList.Any(inst => dicParam.Keys.Any(key => !m_defines.ContainsKey(key) || inst.get_Parameter(m_defines[key].Guid) == null)))
            {
                Document doc = instList[0].Document;
                // The result of the load is not checked here; keys that are still undefined or
                // unbound fail in SetParameter and are counted and logged.
                LoadSharedParameter(doc, doc.Application, Path.Combine(Path.GetDirectoryName(typeof(RvSharedParameter).Assembly.Location), RvCommandBase.SharedXmlFileName), null);
            }
            int nErr = 0;
            foreach (FamilyInstance inst in instList)
            {
                nErr += SetParameter(inst, dicParam, true);
            }
            return nErr;
        }

        /// <summary>
        /// 値を格納形式に変換して設定する
        /// </summary>
        protected bool SetValue(Element elem, string sKey, string sValue)
        {
            ParamDefine define;
            // A null element, a null key or a key absent from the last read XML all fail without
            // touching the element.
            if (elem == null || sKey == null || !m_defines.TryGetValue(sKey, out define))
            {
                return false;
            }
            Parameter param = elem.get_Parameter(define.Guid);
            // A parameter that is missing from the element or is read-only counts as a failure.
            if (param == null || param.IsReadOnly)
            {
                return false;
            }
            // Null becomes empty text, which clears a string parameter; for numeric and ElementId
            // parameters, empty text fails to parse, so the set fails.
            sValue = sValue ?? string.Empty;
            switch (param.StorageType)
            {
                case StorageType.String:
                    return param.Set(sValue);
                case StorageType.Double:
                    double dValue;
                    // The value is stored as given, so lengths must already be in Revit internal
                    // units (feet).
                    return TryParseDouble(sValue, out dValue) && param.Set(dValue);
                case StorageType.Integer:
                    int nValue;
                    // The invariant integer parse accepts "12" but rejects "12.0" and "1,000".
                    return int.TryParse(sValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out nValue) && param.Set(nValue);
                case StorageType.ElementId:
                    long lValue;
                    // Text such as "123456" becomes ElementId 123456, e.g. for a material
                    // parameter.
                    return long.TryParse(sValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out lValue) && param.Set(new ElementId(lValue));
                default:
                    // Storage types other than the four handled (such as None) are never set.
                    return false;
            }
        }

        /// <summary>
        /// 数値文字列を変換する(現在のカルチャ、だめなら不変カルチャ)
        /// </summary>
        private static bool TryParseDouble(string sValue, out double dValue)
        {
            // Under a culture with a decimal comma, "1,5" parses as 1.5 on the first try. Under a
            // culture with a decimal point, "1,5" fails both tries, because NumberStyles.Float
            // allows no group separators.
            return double.TryParse(sValue, NumberStyles.Float, CultureInfo.CurrentCulture, out dValue)
                || double.TryParse(sValue, NumberStyles.Float, CultureInfo.InvariantCulture, out dValue);
        }
        #endregion
    }
}
