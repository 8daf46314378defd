// Written to fill a gap in the first commit: RvEditFamily, the family editor RvSteel's symbol
// manager calls. It finds loaded families and their types, and edits a family through its family
// document (Document.EditFamily): new types with given parameter values, renamed and added
// parameters, changed values; the edited family is then loaded back into the project.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.Revit.DB;
using RvGeom;

namespace RvCommon
{
    /// <summary>
    /// ファミリ編集クラス
    /// </summary>
    public class RvEditFamily
    {
        protected Document DbDoc { get; private set; }
        protected RvLogOut LogOut { get; private set; }

        public RvEditFamily(Document dbDoc, RvLogOut rvLogOut)
        {
            DbDoc = dbDoc;
            LogOut = rvLogOut;
        }

        /// <summary>The loaded family of that name, or null.</summary>
        public Family GetFamily(string famName)
        {
            return new FilteredElementCollector(DbDoc).OfClass(typeof(Family)).Cast<Family>().FirstOrDefault(f => f.Name == famName);
        }

        /// <summary>The type of that name in the family, or else in the next family; null in neither.</summary>
        public FamilySymbol GetNextFamilyTypeSymbol(string famName, string sNextFamName, string famTypeName)
        {
            return RvCommonFuncs.GetFamilySymbol(DbDoc, famName, famTypeName)
                ?? RvCommonFuncs.GetFamilySymbol(DbDoc, sNextFamName, famTypeName);
        }

        /// <summary>
        /// Adds a type to a loaded family with the given parameter values (lengths in mm) and loads
        /// the family back. 0 on success; 1 no such family, 2 a value cannot be set, -1 the edit failed.
        /// Not while a transaction of the project is open.
        /// </summary>
        public int AddFamilyTypes(string famName, string famTypeName, Dictionary<string, string> dicFamParamValue)
        {
            Family family = GetFamily(famName);
            if (family == null)
            {
                return 1;
            }
            Document docEdit = DbDoc.EditFamily(family);
            using (Transaction trans = new Transaction(docEdit, "AddFamilyTypes"))
            {
                trans.Start();
                FamilyManager fm = docEdit.FamilyManager;
                FamilyType type = fm.Types.FirstOrDefault(t => t.Name == famTypeName);
                if (type != null)
                {
                    fm.CurrentType = type;
                }
                else
                {
                    fm.NewType(famTypeName);
                }
                foreach (var pv in dicFamParamValue ?? new Dictionary<string, string>())
                {
                    if (!SetValue(fm, pv.Key, pv.Value))
                    {
                        trans.RollBack();
                        return 2;
                    }
                }
                trans.Commit();
            }
            LoadFamilyToDoc(docEdit);
            return 0;
        }

        /// <summary>Renames family parameters (key: present name, value: the new name). 0, or 1 when one is missing.</summary>
        public int ChangeParameterName(Document docEdit, string famName, Dictionary<string, RvCommonFuncs.ParamInfo> chgFamParam, Transaction trans)
        {
            FamilyManager fm = docEdit.FamilyManager;
            foreach (var change in chgFamParam)
            {
                FamilyParameter fp = fm.get_Parameter(change.Key);
                if (fp == null)
                {
                    return 1;
                }
                fm.RenameParameter(fp, change.Value.sName);
            }
            return 0;
        }

        /// <summary>
        /// Adds family parameters that the family does not have yet, with their default value (on
        /// every type) when one is given. 0, or 1 when a default value cannot be set.
        /// </summary>
        public int AddParameterSet(Document docEdit, string famName, List<RvCommonFuncs.ParamInfo> addFamParam, Transaction trans)
        {
            FamilyManager fm = docEdit.FamilyManager;
            foreach (RvCommonFuncs.ParamInfo info in addFamParam)
            {
                if (fm.get_Parameter(info.sName) != null)
                {
                    continue;
                }
                fm.AddParameter(info.sName, new ForgeTypeId(info.sGroup), RvCommonFuncs.GetSpecTypeId(info.sType), info.bInstance);
                if (!info.bInstance && !string.IsNullOrEmpty(info.sValue) && !SetOnEveryType(fm, info.sName, info.sValue))
                {
                    return 1;
                }
            }
            return 0;
        }

        /// <summary>Sets family parameters to the given values (lengths in mm) on every type. 0, or 1 when one cannot be set.</summary>
        public int ChangeParameterValue(Document docEdit, string famName, Dictionary<string, string> chgFamValue, Transaction trans)
        {
            FamilyManager fm = docEdit.FamilyManager;
            foreach (var pv in chgFamValue)
            {
                if (!SetOnEveryType(fm, pv.Key, pv.Value))
                {
                    return 1;
                }
            }
            return 0;
        }

        /// <summary>Loads the edited family back into the project and closes its family document.</summary>
        public void LoadFamilyToDoc(Document docEdit)
        {
            docEdit.LoadFamily(DbDoc);
            docEdit.Close(false);
        }

        private static bool SetOnEveryType(FamilyManager fm, string name, string value)
        {
            FamilyType current = fm.CurrentType;
            try
            {
                foreach (FamilyType type in fm.Types)
                {
                    fm.CurrentType = type;
                    if (!SetValue(fm, name, value))
                    {
                        return false;
                    }
                }
                return true;
            }
            finally
            {
                fm.CurrentType = current;
            }
        }

        /// <summary>Sets a family parameter of the current type from text (a length in mm). False when it does not fit.</summary>
        private static bool SetValue(FamilyManager fm, string name, string value)
        {
            FamilyParameter fp = fm.get_Parameter(name);
            if (fp == null || value == null)
            {
                return false;
            }
            switch (fp.StorageType)
            {
                case StorageType.Double:
                    if (!double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d)) return false;
                    fm.Set(fp, fp.Definition.GetDataType() == SpecTypeId.Length ? RvGeomFuncs.MmToFeet(d) : d);
                    return true;
                case StorageType.Integer:
                    if (!int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int n)) return false;
                    fm.Set(fp, n);
                    return true;
                case StorageType.String:
                    fm.Set(fp, value);
                    return true;
                case StorageType.ElementId:
                    if (!long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out long id)) return false;
                    fm.Set(fp, new ElementId(id));
                    return true;
                default:
                    return false;
            }
        }
    }
}
