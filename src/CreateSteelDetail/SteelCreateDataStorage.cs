/*
 * Saves and loads two groups of per-document settings in Revit extensible storage, each under its
 * own schema GUID. The get methods look up or register the schema, find the first DataStorage
 * element carrying that schema's entity and copy its fields into the caller's object, returning
 * false and leaving the object unchanged when none exists. The set methods build an entity from
 * the object's fields and pass it to SetEntity, which reuses the matching storage element or
 * creates one, then commits the caller's transaction or one it starts itself. Field names must
 * match between each schema builder and its Get and Set calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace CreateSteelDetail
{
    /// <summary>
    /// ドキュメント単位の作成情報をデータストレージ(拡張ストレージ)に保存・取得する
    /// </summary>
    public class SteelCreateDataStorage
    {
        /// <summary>
        /// 共通データ01(骨データ作成情報)
        /// </summary>
        public class CommonData01
        {
            public bool isSkeletonCreate = false;                                   //!< 骨データ作成済みの場合true
            public string[] sSkeletonNameAry = new string[] { string.Empty, string.Empty }; //!< 骨データ(マスター)名称, 変換仕様
            public bool isRcSFlg = false;                                           //!< RCS接合部ありの場合true
            public List<ElementId> vLinkPriorityGridIds = new List<ElementId>();    //!< 優先通り芯
        }

        /// <summary>
        /// 共通データ03(解析オプション:解析モデルでRC柱・RC梁として扱うファミリ)
        /// </summary>
        public class CommonData03
        {
            public bool isRCOption = false;                         //!< 解析オプションを設定済みの場合true
            public List<string> listRcColm = new List<string>();    //!< RC柱のファミリ名
            public List<string> listRcBeam = new List<string>();    //!< RC梁のファミリ名
        }

        /// <summary>
        /// Saved data is found by this GUID, so changing it makes entities saved under the old GUID
        /// unreadable here.
        /// </summary>
        private static readonly Guid m_guidData03 = new Guid("6A0C5F3E-2B7D-4C1A-9E55-3F1D7B20C103");
        private const string m_schemaData03 = "SteelCreateCommonData03";

        private static readonly Guid m_guidData01 = new Guid("6A0C5F3E-2B7D-4C1A-9E55-3F1D7B20C101");
        private const string m_schemaData01 = "SteelCreateCommonData01";

        /// <summary>
        /// Created once when the class is first used; the private constructor keeps Instance the
        /// only object.
        /// </summary>
        private static readonly SteelCreateDataStorage m_instance = new SteelCreateDataStorage();

        /// <summary>
        /// 唯一のインスタンス
        /// </summary>
        public static SteelCreateDataStorage Instance { get { return m_instance; } }

        private SteelCreateDataStorage()
        {
        }

        /// <summary>
        /// スキーマを取得する(未登録の場合は登録する)
        /// </summary>
        private static Schema GetSchema01()
        {
            // Lookup returns a schema already registered in the session, so the builder below runs
            // only when it is not yet registered.
            Schema schema = Schema.Lookup(m_guidData01);
            if (schema != null)
            {
                return schema;
            }
            SchemaBuilder builder = new SchemaBuilder(m_guidData01);
            builder.SetSchemaName(m_schemaData01);
            builder.AddSimpleField("isSkeletonCreate", typeof(bool));
            builder.AddArrayField("sSkeletonNameAry", typeof(string));
            builder.AddSimpleField("isRcSFlg", typeof(bool));
            // Array fields are read and written as IList of the element type, which is why Get and
            // Set below use IList<string> and IList<ElementId>.
            builder.AddArrayField("vLinkPriorityGridIds", typeof(ElementId));
            return builder.Finish();
        }

        /// <summary>
        /// スキーマのデータを持つデータストレージを検索する
        /// </summary>
        private static DataStorage FindStorage(Document doc, Schema schema)
        {
            // GetEntity gives an invalid entity for elements without this schema, so IsValid picks
            // the first storage element holding it; the two data groups may live in separate
            // storage elements.
            return new FilteredElementCollector(doc).OfClass(typeof(DataStorage)).Cast<DataStorage>()
                .FirstOrDefault(ds => ds.GetEntity(schema).IsValid());
        }

        /// <summary>
        /// データをデータストレージに保存する
        /// </summary>
        /// <param name="entity">データ</param>
        /// <param name="doc">ドキュメント</param>
        /// <param name="tr">開始済みのトランザクション(保存後にコミットする。nullの場合はここで開始・コミットする)</param>
        /// <param name="sTransactionName">トランザクション名</param>
        /// <returns>保存できた場合true</returns>
        private static bool SetEntity(Entity entity, Document doc, Transaction tr, string sTransactionName)
        {
            Transaction ownTr = null;
            try
            {
                if (tr == null)
                {
                    ownTr = new Transaction(doc, sTransactionName);
                    ownTr.Start();
                }
                // Reusing the found element replaces its entity of this schema instead of adding a
                // second element holding the same schema.
                DataStorage storage = FindStorage(doc, entity.Schema) ?? DataStorage.Create(doc);
                storage.SetEntity(entity);
                // A passed-in transaction is committed here, so the caller needs a new one for any
                // later changes.
                return (ownTr ?? tr).Commit() == TransactionStatus.Committed;
            }
            catch (Exception)
            {
                // Only a transaction started here is rolled back; a caller's transaction is left
                // as it is and the failure is reported as false.
                if (ownTr != null && ownTr.HasStarted() && !ownTr.HasEnded())
                {
                    ownTr.RollBack();
                }
                return false;
            }
        }

        /// <summary>
        /// 共通データ01を取得する。保存されていない場合は初期値のまま
        /// </summary>
        /// <param name="data">[out]共通データ01</param>
        /// <param name="doc">ドキュメント</param>
        /// <returns>保存データがあった場合true</returns>
        public bool GetCommonData01(ref CommonData01 data, Document doc)
        {
            // Even a read registers the schema if it is not registered yet.
            Schema schema = GetSchema01();
            DataStorage storage = FindStorage(doc, schema);
            if (storage == null)
            {
                return false;
            }
            Entity entity = storage.GetEntity(schema);
            data.isSkeletonCreate = entity.Get<bool>("isSkeletonCreate");
            IList<string> names = entity.Get<IList<string>>("sSkeletonNameAry");
            // Pads or trims to exactly two entries: stored ["A"] becomes ["A", ""], stored ["A",
            // "B", "C"] becomes ["A", "B"].
            data.sSkeletonNameAry = names.Concat(new string[] { string.Empty, string.Empty }).Take(2).ToArray();
            data.isRcSFlg = entity.Get<bool>("isRcSFlg");
            // ToList gives a new list, replacing the caller's list instead of filling it.
            data.vLinkPriorityGridIds = entity.Get<IList<ElementId>>("vLinkPriorityGridIds").ToList();
            return true;
        }

        /// <summary>
        /// 共通データ01を保存する
        /// </summary>
        /// <param name="data">共通データ01</param>
        /// <param name="doc">ドキュメント</param>
        /// <param name="tr">開始済みのトランザクション(保存後にコミットする。nullの場合はここで開始・コミットする)</param>
        /// <param name="sTransactionName">トランザクション名</param>
        /// <returns>保存できた場合true</returns>
        public bool SetCommonData01(CommonData01 data, Document doc, Transaction tr, string sTransactionName)
        {
            Entity entity = new Entity(GetSchema01());
            entity.Set("isSkeletonCreate", data.isSkeletonCreate);
            // The array is turned into a list because array fields are set through IList.
            entity.Set<IList<string>>("sSkeletonNameAry", data.sSkeletonNameAry.ToList());
            entity.Set("isRcSFlg", data.isRcSFlg);
            entity.Set<IList<ElementId>>("vLinkPriorityGridIds", data.vLinkPriorityGridIds.ToList());
            return SetEntity(entity, doc, tr, sTransactionName);
        }

        /// <summary>
        /// 共通データ03のスキーマを取得する(未登録の場合は登録する)
        /// </summary>
        private static Schema GetSchema03()
        {
            Schema schema = Schema.Lookup(m_guidData03);
            if (schema != null)
            {
                return schema;
            }
            SchemaBuilder builder = new SchemaBuilder(m_guidData03);
            builder.SetSchemaName(m_schemaData03);
            builder.AddSimpleField("isRCOption", typeof(bool));
            builder.AddArrayField("listRcColm", typeof(string));
            builder.AddArrayField("listRcBeam", typeof(string));
            return builder.Finish();
        }

        /// <summary>
        /// 共通データ03を取得する。保存されていない場合は初期値のまま
        /// </summary>
        /// <param name="data">[out]共通データ03</param>
        /// <param name="doc">ドキュメント</param>
        /// <returns>保存データがあった場合true</returns>
        public bool GetCommonData03(ref CommonData03 data, Document doc)
        {
            Schema schema = GetSchema03();
            DataStorage storage = FindStorage(doc, schema);
            if (storage == null)
            {
                return false;
            }
            Entity entity = storage.GetEntity(schema);
            data.isRCOption = entity.Get<bool>("isRCOption");
            // Both lists are replaced with new lists, as in GetCommonData01.
            data.listRcColm = entity.Get<IList<string>>("listRcColm").ToList();
            data.listRcBeam = entity.Get<IList<string>>("listRcBeam").ToList();
            return true;
        }

        /// <summary>
        /// 共通データ03を保存する
        /// </summary>
        /// <param name="data">共通データ03</param>
        /// <param name="doc">ドキュメント</param>
        /// <param name="tr">開始済みのトランザクション(保存後にコミットする。nullの場合はここで開始・コミットする)</param>
        /// <param name="sTransactionName">トランザクション名</param>
        /// <returns>保存できた場合true</returns>
        public bool SetCommonData03(CommonData03 data, Document doc, Transaction tr, string sTransactionName)
        {
            // A fresh entity is built each time, so every field is written and earlier saved
            // values are not merged.
            Entity entity = new Entity(GetSchema03());
            entity.Set("isRCOption", data.isRCOption);
            entity.Set<IList<string>>("listRcColm", data.listRcColm.ToList());
            entity.Set<IList<string>>("listRcBeam", data.listRcBeam.ToList());
            return SetEntity(entity, doc, tr, sTransactionName);
        }
    }
}
