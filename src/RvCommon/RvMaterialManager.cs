/*
 * Builds a name-to-Material map from a Revit document and looks materials up by full name or by
 * their structural asset's name. Loading can keep only materials whose structural asset belongs to
 * given StructuralAssetClass values. Static helpers give a material's name with a prefix and
 * suffix removed, and its structural asset's name. ReadDocument must run before GetMaterial or
 * GetMaterialFromInfoName, since both search the map and the latter also uses the document
 * ReadDocument stored.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace RvCommon
{
    public class RvMaterialManager
    {
        protected Autodesk.Revit.DB.Document m_dbDoc = null;
        /// <summary>
        /// すべての要素を保持するマップ
        /// </summary>
        public Dictionary<string, Material> MaterialMap
        {
            get
            {
                return m_allMaterialMap;
            }
        }
        public Autodesk.Revit.DB.Document DbDoc
        {
            get { return m_dbDoc; }
        }

        /// <summary>
        /// Keyed by Material.Name. A later material with the same name replaces the earlier one,
        /// and the map is never cleared, so repeated ReadDocument calls add to it.
        /// </summary>
        protected Dictionary<string, Material> m_allMaterialMap = new Dictionary<string, Material>();

        public RvMaterialManager()
        {
        }

        public bool ReadDocument(Autodesk.Revit.DB.Document dbDoc)
        {
            return ReadDocument(dbDoc, null);
        }

        public bool ReadDocument(Autodesk.Revit.DB.Document dbDoc, List<StructuralAssetClass> addCategoly)
        {
            m_dbDoc = dbDoc;
            var FEC = new Autodesk.Revit.DB.FilteredElementCollector(dbDoc).OfClass(typeof(Material));
            Autodesk.Revit.DB.FilteredElementIterator FEI;
            FEI = FEC.GetElementIterator();
            FEI.Reset();
            bool bMove = FEI.MoveNext();
            while (bMove)
            {
                Material mat = FEI.Current as Material;
                if (mat == null)
                {
                    bMove = FEI.MoveNext();
                    continue;
                }

                bool bAddFlag = true;
                // Filtering applies only for a non-empty list. A material is then skipped if it
                // has no structural asset or if its asset is not a PropertySetElement.
                if (addCategoly != null && addCategoly.Count > 0)
                {
                    if (mat.StructuralAssetId == ElementId.InvalidElementId)
                    {
                        bMove = FEI.MoveNext();
                        continue;
                    }

                    PropertySetElement pse = dbDoc.GetElement(mat.StructuralAssetId) as PropertySetElement;
                    if (pse == null)
                    {
                        bMove = FEI.MoveNext();
                        continue;
                    }

                    Parameter prm = pse.get_Parameter(BuiltInParameter.PROPERTY_SET_ASSET_CLASS);
                    StructuralAssetClass materialType = StructuralAssetClass.Undefined;
                    if (prm != null)
                    {
                        // The class comes from PROPERTY_SET_ASSET_CLASS as an integer. If that
                        // parameter is missing, the class stays Undefined, and the material is
                        // kept only when Undefined is in the list.
                        materialType = (StructuralAssetClass)prm.AsInteger();
                    }
                    bAddFlag = false;
                    foreach (StructuralAssetClass sa_class in addCategoly)
                    {
                        if (materialType == sa_class)
                        {
                            bAddFlag = true;
                            break;
                        }
                    }
                }


                if (!bAddFlag)
                {
                    bMove = FEI.MoveNext();
                    continue;
                }

                m_allMaterialMap[mat.Name] = mat;
                bMove = FEI.MoveNext();
            }

            // Returns true on every path, even when no material was added.
            return true;
        }

        public Autodesk.Revit.DB.Material GetMaterial(string sName, string sPrefix = "", string sSuffix = "")  // 部材の情報
        {
            // Exact, case-sensitive lookup of prefix + name + suffix; for example, prefix "M_" and
            // name "Steel" look up "M_Steel". Returns null when that key is absent.
            System.Text.StringBuilder sbFind = new System.Text.StringBuilder(sPrefix + sName + sSuffix);

            if (!MaterialMap.TryGetValue(sbFind.ToString(), out Autodesk.Revit.DB.Material result))
            {
                return null;
            }
            else
            {
                return result;
            }
        }

        public Autodesk.Revit.DB.Material GetMaterialFromInfoName(string sName)
        {
            Autodesk.Revit.DB.Material mPat = null;
            // Linear scan comparing sName with each material's structural asset name; the first
            // match in dictionary order wins. An empty sName matches any material without a usable
            // asset, because GetMaterialInfoName returns string.Empty for those.
            foreach (KeyValuePair<string, Autodesk.Revit.DB.Material> pair in MaterialMap)
            {
                // name -> keyname
                if (sName != GetMaterialInfoName(DbDoc, pair.Value))
                {
                    continue;
                }

                mPat = pair.Value;
                break;
            }

            return mPat;
        }

        /// <summary>
        /// 完全一致であることを厳密にチェックする場合、sPrefix = "", sSuffix = "" のデフォルトで使用してください。
        /// </summary>
        public static string GetMaterialName(Autodesk.Revit.DB.Document dbDoc, Autodesk.Revit.DB.ElementId elmId, string sPrefix = "", string sSuffix = "")
        {
            Autodesk.Revit.DB.Material material = dbDoc.GetElement(elmId) as Autodesk.Revit.DB.Material;
            if (material == null)
            {
                return string.Empty;
            }

            return GetMaterialName(material, sPrefix, sSuffix);
        }

        /// <summary>
        /// 完全一致であることを厳密にチェックする場合、sPrefix = "", sSuffix = "" のデフォルトで使用してください。
        /// </summary>
        public static string GetMaterialName(Autodesk.Revit.DB.Material material, string sPrefix = "", string sSuffix = "")
        {
            // Replace removes every occurrence, not only a leading prefix or trailing suffix, and
            // the result is then trimmed. For example, "A_B_A_" with prefix "A_" becomes "B_".
            // With an empty prefix and suffix the name is only trimmed.
            System.Text.StringBuilder sbName = new System.Text.StringBuilder(material.Name);

            // 接頭語、接尾語を除く
            if (!String.IsNullOrEmpty(sPrefix))
            {
                sbName.Replace(sPrefix, String.Empty);
            }
            if (!String.IsNullOrEmpty(sSuffix))
            {
                sbName.Replace(sSuffix, String.Empty);
            }

            return sbName.ToString().Trim();
        }

        public static string GetMaterialInfoName(Autodesk.Revit.DB.Document dbDoc, Autodesk.Revit.DB.ElementId elmId)
        {
            Autodesk.Revit.DB.Material material = dbDoc.GetElement(elmId) as Autodesk.Revit.DB.Material;
            if (material == null)
            {
                return string.Empty;
            }

            return GetMaterialInfoName(dbDoc, material);
        }

        public static string GetMaterialInfoName(Autodesk.Revit.DB.Document dbDoc, Autodesk.Revit.DB.Material material)
        {
            // Returns string.Empty when there is no structural asset or its id does not resolve to
            // a PropertySetElement; otherwise returns the asset element's Name.
            if (material.StructuralAssetId == Autodesk.Revit.DB.ElementId.InvalidElementId)
            {
                return string.Empty;
            }

            Autodesk.Revit.DB.PropertySetElement pse = dbDoc.GetElement(material.StructuralAssetId) as Autodesk.Revit.DB.PropertySetElement;
            if (pse == null)
            {
                return string.Empty;
            }

            return pse.Name;
        }
    }
}
