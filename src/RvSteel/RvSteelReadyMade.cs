/*
 * Holds the settings for ready-made steel bases in two string-keyed tables. The first holds free
 * parameters. The second is a matching table from a steel product number to a family name and type
 * pair. RvSteelReadyMadeHiBase fills both tables from an XML file: LoadXml opens the file and
 * finds the top node, then LoadXmlChildNode walks its child elements, sending each parameter
 * attribute to AddParameter and each MATCHING_TABLE entry to AddMatching. Readers query the tables
 * through the Get and Contains methods, which report a miss by returning false rather than
 * throwing. Loading never clears the tables, so a second file merges into them and overwrites
 * equal keys.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Xml;

using Autodesk.Revit.DB;

using RvCommon;

namespace RvSteel
{
    /// <summary>
    /// 既製品ベース共用クラス
    /// </summary>
    public class RvSteelReadyMade
    {
        /// <summary>
        /// 既製品ベース共用パラメータディクショナリ
        /// </summary>
        private Dictionary<string, string> m_dtParam = new Dictionary<string, string>();

        /// <summary>
        /// 既製品ベース共用パラメータプロパティ
        /// </summary>
        public Dictionary<string, string> Parameters { get { return m_dtParam; } }

        /// <summary>
        /// 既製品ベース共用鋼材品番に対するファミリ情報
        /// </summary>
        public Dictionary<string, RvSteelReadyMadeFamily> m_dtMatch = new Dictionary<string, RvSteelReadyMadeFamily>();

        /// <summary>
        /// 既製品ベース共用鋼材品番に対するファミリ情報プロパティ
        /// </summary>
        public Dictionary<string, RvSteelReadyMadeFamily> MatchingTable { get { return m_dtMatch; } }

        /// <summary>
        /// 指定されたキーでパラメータを追加
        /// </summary>
        /// <param name="sKey">指定キー</param>
        /// <param name="sParam">追加パラメータ</param>
        public void AddParameter(string sKey, string sParam)
        {
            // Indexer assignment overwrites any existing value for the same key instead of
            // throwing, so the last value loaded for a key wins.
            Parameters[sKey] = sParam;
        }

        /// <summary>
        /// 既製品ベースの情報を取得
        /// </summary>
        /// <param name="sKey">取得したい情報のキー</param>
        /// <returns>指定キーに対する情報</returns>
        public bool GetParameter(ref string sParam, string sKey)
        {
            // On a miss the out value is an empty string, not null, and false is returned; the
            // string overload of GetMatchingFamily leaves null instead.
            sParam = "";
            if (!(Parameters.ContainsKey(sKey)))
            {
                return false;
            }

            sParam = Parameters[sKey];

            return true;
        }

        /// <summary>
        /// 鋼材品番情報を追加
        /// </summary>
        /// <param name="sSklHinban">鋼材品番</param>
        /// <param name="sFamilyName">ファミリ名</param>
        /// <param name="sFamilyType">ファミリタイプ名</param>
        public void AddMatching(string sSklHinban, string sFamilyName, string sFamilyType)
        {
            // A product number registered twice keeps only its last family, while several product
            // numbers may map to the same family.
            MatchingTable[sSklHinban] = new RvSteelReadyMadeFamily(sFamilyName, sFamilyType);
        }

        /// <summary>
        /// 鋼材品番情報を取得
        /// </summary>
        /// <param name="rmFamily">鋼材品番情報</param>
        /// <param name="sSklHinban">鋼材品番</param>
        public bool GetMatchingFamily(out RvSteelReadyMadeFamily rmFamily, string sSklHinban)
        {
            // rmFamily is null whenever false is returned.
            rmFamily = null;
            if (!(MatchingTable.ContainsKey(sSklHinban)))
            {
                return false;
            }

            rmFamily = MatchingTable[sSklHinban];
            return true;
        }

        /// <summary>
        /// 鋼材品番情報を文字列で取得
        /// </summary>
        /// <param name="sSklHinban">鋼材品番</param>
        /// <param name="sFamilyName">ファミリ名</param>
        /// <param name="sFamilyType">ファミリタイプ名</param>
        public bool GetMatchingFamily(out string sFamilyName, out string sFamilyType, string sSklHinban)
        {
            RvSteelReadyMadeFamily rmFamily = null;
            sFamilyName = sFamilyType = null;
            // Delegates to the object overload, so both overloads agree on which product numbers
            // exist.
            if (!(GetMatchingFamily(out rmFamily, sSklHinban)))
                return false;

            sFamilyName = rmFamily.FamilyName;
            sFamilyType = rmFamily.FamilyType;
            return true;
        }

        /// <summary>
        /// 指定ファミリ名およびファミリタイプ名の鋼材品番情報を取得
        /// </summary>
        /// <param name="sKey">鋼材品番</param>
        /// <param name="sFamilyName">ファミリ名</param>
        /// <param name="sFamilyType">ファミリタイプ名</param>
        public bool GetMatchingKey(out string sKey, string sFamilyName, string sFamilyType)
        {
            sKey = "";
            // Reverse lookup by linear scan using RvSteelReadyMadeFamily.CompareFamily. If several
            // product numbers map to a matching family, the first in the dictionary's enumeration
            // order is returned. sKey stays empty on a miss.
            foreach (KeyValuePair<string, RvSteelReadyMadeFamily> mp in MatchingTable)
            {
                if (mp.Value.CompareFamily(sFamilyName, sFamilyType))
                {
                    sKey = mp.Key;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 指定ファミリ名の情報をチェック
        /// </summary>
        /// <param name="sFamilyName">ファミリ名</param>
        public bool ContainsMatchingFamilyName(string sFamilyName)
        {
            foreach (KeyValuePair<string, RvSteelReadyMadeFamily> mp in MatchingTable)
            {
                // Only the family name is compared, with ordinal case-sensitive equality; the type
                // is ignored, so any entry of that family counts.
                if (mp.Value.FamilyName == sFamilyName)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 鋼材品番情報のチェック
        /// </summary>
        /// <param name="sSktonName">鋼材品番</param>
        public bool ContainsMatchingSktonName(string sSktonName)
        {
            // Same key test as GetMatchingFamily, without fetching the value.
            return MatchingTable.ContainsKey(sSktonName);
        }
    }

    /// <summary>
    /// 既製品ベース共用クラス（HiBaseとBasePack用）
    /// </summary>
    public class RvSteelReadyMadeHiBase : RvSteelReadyMade
    {
        /// <summary>
        /// 既製品ベース共用パラメータキー
        /// </summary>
        public enum ParamKey
        {
            /// <summary>
            /// ベースプレートキー
            /// </summary>
            HiBase = 0,
            /// <summary>
            /// ベースプレートキー
            /// </summary>
            BasePack = 1,
            /// <summary>
            /// スケルトンベースキー
            /// </summary>
            SktonBase = 2,
            /// <summary>
            /// メーカーキー
            /// </summary>
            MAKER = 3,
            /// <summary>
            /// アンカーキー
            /// </summary>
            ANCHOR_BOLT = 4,
            /// <summary>
            /// アンカーキー
            /// </summary>
            ANCHOR_LENG = 5,
            /// <summary>
            /// 鋼材品番情報キー
            /// </summary>
            MATCHING_TABLE = 6,
            /// <summary>
            /// 鋼材品番情報キー
            /// </summary>
            parameter = 7,
            /// <summary>
            /// 鋼材品番情報キー
            /// </summary>
            skeleton_name = 8,
            /// <summary>
            /// 鋼材品番情報キー
            /// </summary>
            family_name = 9,
        }
	
        /// <summary>
        /// 既製品ベース情報のロード
        /// </summary>
        /// <param name="sFilePath">既製品ベースファイルパス</param>
        /// <param name="sFileName">既製品ベースファイル名</param>
        /// <param name="sTopNodeName">既製品ベーストップノード名</param>
        public int LoadXml(string sFilePath, string sFileName, string sTopNodeName)
        {
            // Plain concatenation, so sFilePath must already end with a separator: folder data\
            // plus base.xml gives data\base.xml, while data alone would give database.xml.
            string  sXmlFile = sFilePath + sFileName;
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external DTDs and entities referenced by the file are not fetched.
            xmlDoc.XmlResolver = null;
            try
            {
                xmlDoc.Load(sXmlFile);

                // The XPath is evaluated relative to the root element, so sTopNodeName names an
                // element below the root, not the root itself.
                XmlNode xmlHiBaseNode = xmlDoc.DocumentElement.SelectSingleNode(sTopNodeName);
                if (xmlHiBaseNode == null)
                {
                    // Return codes are 0 when loaded, 1 when the top node is not found, and 2 when
                    // the file could not be read or parsed, after an error box.
                    return 1;
                }
                // Its return value is ignored; it returns 0 in every case.
                LoadXmlChildNode(xmlHiBaseNode);
            }
            catch (System.Exception e)
            {
                // Errors from Load, such as a missing file or malformed XML, are reported with the
                // full path before 2 is returned.
                RvMessageBox.Error(
                    string.Format("既製品XML({0})の読み込みに失敗しました\n例外:{1}",
                    sXmlFile, e.Message));
                return 2;
            }
            return 0;
        }

        /// <summary>
        /// 既製品ベース情報のロード
        /// </summary>
        /// <param name="topNode">取得XMLノード</param>
        public int LoadXmlChildNode(XmlNode topNode)
        {
            try
            {
                // The selector * matches only child elements, so text and comment nodes are
                // skipped.
                foreach (XmlNode xmlDataNode in topNode.SelectNodes("*"))
                {
                    XmlAttributeCollection dataNodeAtr = xmlDataNode.Attributes;

                    //パラメータ情報読み込んでダイアログに登録
                    XmlAttribute parNode = dataNodeAtr[ParamKey.parameter.ToString()];
                    if (parNode != null)
                    {
                        // The element name itself becomes the key: an element ANCHOR_BOLT with
                        // parameter="X" stores X under ANCHOR_BOLT.
                        AddParameter(xmlDataNode.Name, parNode.Value);
                    }

                    //鋼材品番対応情報読み込んで登録
                    if (xmlDataNode.Name == ParamKey.MATCHING_TABLE.ToString())
                    {
                        foreach (XmlNode xmlMatchNode in xmlDataNode.SelectNodes("*"))
                        {
                            XmlAttributeCollection matNodeAtr = xmlMatchNode.Attributes;
                            XmlAttribute sklNode = matNodeAtr[ParamKey.skeleton_name.ToString()];
                            XmlAttribute familyNode = matNodeAtr[ParamKey.family_name.ToString()];
                            // Entries lacking either attribute are skipped without notice.
                            if (sklNode != null && familyNode != null)
                            {
                                string sFamilyName = "";
                                string sFamilyType = "";
                                // family_name is split on the full-width slash '／', not the ASCII
                                // '/'. FamA／Type1 gives family FamA and type Type1, FamA alone
                                // gives FamA for both, and A／B／C is skipped.
                                string[] sNameList = familyNode.Value.Split('／');
                                if (sNameList.Length == 1)
                                {
                                    sFamilyName = sFamilyType = sNameList[0];
                                }
                                else if (sNameList.Length == 2)
                                {
                                    sFamilyName = sNameList[0];
                                    sFamilyType = sNameList[1];
                                }
                                else
                                    continue;

                                // skeleton_name becomes the product-number key of the matching
                                // table.
                                AddMatching(sklNode.Value, sFamilyName, sFamilyType);
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            // An exception ends the walk early, keeping the entries already added, and 0 is still
            // returned.
            return 0;
        }
    }
}
