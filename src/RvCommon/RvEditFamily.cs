// 初回コミットの欠落を補うために追加：RvSteel のシンボル管理（RvSteelSymbolManager）が呼ぶファミリ編集
// クラス RvEditFamily。ロード済みファミリとそのタイプを検索し、ファミリドキュメント
// (Document.EditFamily) 経由でファミリを編集する（指定パラメータ値での新規タイプ(プロジェクトのトランザクション中は既存タイプの複製)、パラメータの名前変更・追加、
// 値の変更）。編集後のファミリはプロジェクトに再ロードする。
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

        /// <summary>指定名のロード済みファミリを取得する（無ければ null）</summary>
        public Family GetFamily(string famName)
        {
            // Returns the first Family whose name matches exactly (case-sensitive comparison), or
            // null when none match.
            return new FilteredElementCollector(DbDoc).OfClass(typeof(Family)).Cast<Family>().FirstOrDefault(f => f.Name == famName);
        }

        /// <summary>指定ファミリの指定名タイプを取得し、無ければ次のファミリから取得する（どちらにも無ければ null）</summary>
        public FamilySymbol GetNextFamilyTypeSymbol(string famName, string sNextFamName, string famTypeName)
        {
            // The second family is searched only when the first lookup returns null.
            return RvCommonFuncs.GetFamilySymbol(DbDoc, famName, famTypeName)
                ?? RvCommonFuncs.GetFamilySymbol(DbDoc, sNextFamName, famTypeName);
        }

        /// <summary>
        /// ロード済みファミリに指定パラメータ値（長さは mm）のタイプを追加し、ファミリを再ロードする。
        /// 0:成功、1:ファミリ無し、2:値を設定できない、-1:編集失敗
        /// プロジェクトのトランザクション実行中はファミリを編集できないため、既存タイプを複製して値を設定する
        /// </summary>
        public int AddFamilyTypes(string famName, string famTypeName, Dictionary<string, string> dicFamParamValue)
        {
            Family family = GetFamily(famName);
            if (family == null)
            {
                return 1;
            }
            if (DbDoc.IsModifiable)
            {
                // An existing type of that name is reused; otherwise the family's first type is
                // duplicated under the new name, so a family with no types would throw at First().
                FamilySymbol symbol = RvCommonFuncs.GetFamilySymbol(DbDoc, famName, famTypeName)
                    ?? (FamilySymbol)((FamilySymbol)DbDoc.GetElement(family.GetFamilySymbolIds().First())).Duplicate(famTypeName);
                // All() stops at the first failing pair, so earlier values stay set and a
                // duplicated type remains in the project when 2 is returned; a null dictionary
                // counts as success.
                return (dicFamParamValue ?? new Dictionary<string, string>()).All(pv => SetValue(symbol.LookupParameter(pv.Key), pv.Value)) ? 0 : 2;
            }
            // From here the family document is changed in its own transaction, and the family is
            // reloaded into the project only after that transaction commits.
            Document docEdit = DbDoc.EditFamily(family);
            using (Transaction trans = new Transaction(docEdit, "AddFamilyTypes"))
            {
                trans.Start();
                FamilyManager fm = docEdit.FamilyManager;
                FamilyType type = fm.Types.FirstOrDefault(t => t.Name == famTypeName);
                // Selecting an existing type makes later SetValue calls write to it; NewType
                // creates the type and makes it current, so values go to the named type either
                // way.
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
                        // Rolling back discards every value set so far in this pass, so the family
                        // keeps no partial changes when 2 is returned.
                        trans.RollBack();
                        return 2;
                    }
                }
                trans.Commit();
            }
            LoadFamilyToDoc(docEdit);
            return 0;
        }

        /// <summary>ファミリパラメータの名前を変更する（キー:現在の名前、値:新しい名前）。0、パラメータが無ければ 1</summary>
        public int ChangeParameterName(Document docEdit, string famName, Dictionary<string, RvCommonFuncs.ParamInfo> chgFamParam, Transaction trans)
        {
            FamilyManager fm = docEdit.FamilyManager;
            foreach (var change in chgFamParam)
            {
                // Pairs are renamed in dictionary order; a missing name returns 1 at once, while
                // earlier renames stay in effect inside the caller's transaction.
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
        /// ファミリに未定義のファミリパラメータを追加し、既定値があれば（全タイプに）設定する。
        /// 0、既定値を設定できなければ 1
        /// </summary>
        public int AddParameterSet(Document docEdit, string famName, List<RvCommonFuncs.ParamInfo> addFamParam, Transaction trans)
        {
            FamilyManager fm = docEdit.FamilyManager;
            foreach (RvCommonFuncs.ParamInfo info in addFamParam)
            {
                // A name that already exists is skipped, so calling this again with the same list
                // adds no duplicates and does not reset existing values.
                if (fm.get_Parameter(info.sName) != null)
                {
                    continue;
                }
                fm.AddParameter(info.sName, new ForgeTypeId(info.sGroup), RvCommonFuncs.GetSpecTypeId(info.sType), info.bInstance);
                // Only type parameters with a non-empty value get that value on every type;
                // instance parameters are added without a value.
                if (!info.bInstance && !string.IsNullOrEmpty(info.sValue) && !SetOnEveryType(fm, info.sName, info.sValue))
                {
                    return 1;
                }
            }
            return 0;
        }

        /// <summary>全タイプのファミリパラメータに指定値（長さは mm）を設定する。0、設定できなければ 1</summary>
        public int ChangeParameterValue(Document docEdit, string famName, Dictionary<string, string> chgFamValue, Transaction trans)
        {
            FamilyManager fm = docEdit.FamilyManager;
            foreach (var pv in chgFamValue)
            {
                // Stops at the first parameter that fails; values set before it remain in place.
                if (!SetOnEveryType(fm, pv.Key, pv.Value))
                {
                    return 1;
                }
            }
            return 0;
        }

        /// <summary>編集したファミリをプロジェクトに再ロードし、ファミリドキュメントを閉じる</summary>
        public void LoadFamilyToDoc(Document docEdit)
        {
            // The family document loads itself into the project document, then closes without
            // saving, so the reloaded project copy is the only place the edits live.
            docEdit.LoadFamily(DbDoc);
            docEdit.Close(false);
        }

        private static bool SetOnEveryType(FamilyManager fm, string name, string value)
        {
            // The current type is saved and restored in finally, so the family's current type is
            // unchanged even when a value fails or an exception is thrown.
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

        /// <summary>タイプのパラメータに文字列の値（長さは mm）を設定する。合わなければ false</summary>
        private static bool SetValue(Parameter param, string value)
        {
            // Only length parameters stored as double are parsed here with the invariant culture
            // and passed through MmToFeet; "300" parses to 300.0 before conversion, while "300mm"
            // fails TryParse and returns false. Other parameters go to the shared setter as text.
            if (param != null && param.StorageType == StorageType.Double && param.Definition.GetDataType() == SpecTypeId.Length)
            {
                return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) && param.Set(RvGeomFuncs.MmToFeet(d));
            }
            return RvCommonFuncs.SetParameterValue(param, value);
        }

        /// <summary>現在のタイプのファミリパラメータに文字列の値（長さは mm）を設定する。合わなければ false</summary>
        private static bool SetValue(FamilyManager fm, string name, string value)
        {
            FamilyParameter fp = fm.get_Parameter(name);
            // A null value fails here instead of being stored as an empty string.
            if (fp == null || value == null)
            {
                return false;
            }
            switch (fp.StorageType)
            {
                case StorageType.Double:
                    if (!double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d)) return false;
                    // Doubles that are not lengths are stored as parsed, with no unit conversion.
                    fm.Set(fp, fp.Definition.GetDataType() == SpecTypeId.Length ? RvGeomFuncs.MmToFeet(d) : d);
                    return true;
                case StorageType.Integer:
                    // Integer text only; "1.5" fails int.TryParse, so the call returns false.
                    if (!int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int n)) return false;
                    fm.Set(fp, n);
                    return true;
                case StorageType.String:
                    fm.Set(fp, value);
                    return true;
                case StorageType.ElementId:
                    // The id is parsed as a long and wrapped in an ElementId without checking that
                    // such an element exists.
                    if (!long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out long id)) return false;
                    fm.Set(fp, new ElementId(id));
                    return true;
                // Other storage types cannot be set from text and report failure.
                default:
                    return false;
            }
        }
    }
}
