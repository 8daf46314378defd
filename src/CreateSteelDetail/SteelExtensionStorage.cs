/*
 * Keeps one shared instance that reads and writes two kinds of Revit extensible-storage entities
 * on elements. One holds the ElementId of a host frame, and the other holds an integer auto-level
 * flag for a member. Each schema is fetched by its GUID and built and registered on first use, by
 * getters as well as setters, so either kind of call may create it. Setters attach a new entity
 * through SetEntity, replacing any earlier entity of that schema on the element. Getters return
 * null or false when no valid entity is stored.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace CreateSteelDetail
{
    /// <summary>
    /// 要素の拡張ストレージ(詳細部材とホストフレームの関連付け)
    /// </summary>
    public class SteelExtensionStorage
    {
        /// <summary>
        /// Created eagerly along with the class; the private constructor below keeps it the only
        /// instance.
        /// </summary>
        private static readonly SteelExtensionStorage m_instance = new SteelExtensionStorage();

        /// <summary>
        /// 唯一のインスタンス
        /// </summary>
        public static SteelExtensionStorage Instance { get { return m_instance; } }

        /// <summary>
        /// ホストフレームの情報(拡張ストレージ01)のスキーマ
        /// </summary>
        private static readonly Guid m_guidExt01 = new Guid("6A0C5F3E-2B7D-4C1A-9E55-3F1D7B20C202");

        /// <summary>
        /// 部材(柱)の情報(メイン拡張ストレージ01:自動レベルのフラグ)のスキーマ
        /// </summary>
        private static readonly Guid m_guidMainExt01 = new Guid("6A0C5F3E-2B7D-4C1A-9E55-3F1D7B20C203");

        private SteelExtensionStorage()
        {
        }

        /// <summary>
        /// ホストフレームの情報のスキーマを取得する(未登録の場合は登録する)
        /// </summary>
        private static Schema GetExt01Schema()
        {
            // Lookup finds a schema already registered in the session, so the builder below runs
            // only the first time. The field name set here must match the strings used in Set and
            // Get.
            Schema schema = Schema.Lookup(m_guidExt01);
            if (schema != null)
            {
                return schema;
            }
            SchemaBuilder builder = new SchemaBuilder(m_guidExt01);
            builder.SetSchemaName("SteelElementExtStorage01");
            builder.AddSimpleField("HostElementId", typeof(ElementId));
            return builder.Finish();
        }

        /// <summary>
        /// 要素にホストフレームのIdを設定する。開始済みのトランザクションが必要
        /// </summary>
        /// <param name="dbDoc">ドキュメント</param>
        /// <param name="elemId">要素ID</param>
        /// <param name="hostId">ホストフレームのId(nullの場合は設定しない)</param>
        public void SetElementExtStorage01(Document dbDoc, ElementId elemId, ElementId hostId)
        {
            // A null ID, an ID with no element, or a null host all end the call without writing
            // anything and without reporting an error.
            Element elem = (elemId == null) ? null : dbDoc.GetElement(elemId);
            if (elem == null || hostId == null)
            {
                return;
            }
            Entity entity = new Entity(GetExt01Schema());
            entity.Set("HostElementId", hostId);
            elem.SetEntity(entity);
        }

        /// <summary>
        /// 要素にホストフレームのIdをまとめて設定する。開始済みのトランザクションが必要
        /// </summary>
        /// <param name="dbDoc">ドキュメント</param>
        /// <param name="elemIds">要素IDリスト</param>
        /// <param name="hostId">ホストフレームのId(nullの場合は設定しない)</param>
        public void SetElementExtStorage01(Document dbDoc, IList<ElementId> elemIds, ElementId hostId)
        {
            // Each ID goes through the single-element overload, so null or missing entries are
            // skipped one by one and the loop continues.
            foreach (ElementId elemId in elemIds)
            {
                SetElementExtStorage01(dbDoc, elemId, hostId);
            }
        }

        /// <summary>
        /// 部材の情報のスキーマを取得する(未登録の場合は登録する)
        /// </summary>
        private static Schema GetMainExt01Schema()
        {
            Schema schema = Schema.Lookup(m_guidMainExt01);
            if (schema != null)
            {
                return schema;
            }
            SchemaBuilder builder = new SchemaBuilder(m_guidMainExt01);
            builder.SetSchemaName("SteelElementMainExtStorage01");
            builder.AddSimpleField("AutoLevel", typeof(int));
            return builder.Finish();
        }

        /// <summary>
        /// 部材に自動レベルのフラグを設定する。開始済みのトランザクションが必要
        /// </summary>
        /// <param name="dbDoc">ドキュメント</param>
        /// <param name="elemId">要素ID</param>
        /// <param name="nValue">1:自動レベル 0:なし</param>
        public void SetElementMainExtStorage01(Document dbDoc, ElementId elemId, int nValue)
        {
            // Any earlier flag on the element is replaced, because SetEntity overwrites the entity
            // of the same schema.
            Entity entity = new Entity(GetMainExt01Schema());
            entity.Set("AutoLevel", nValue);
            dbDoc.GetElement(elemId).SetEntity(entity);
        }

        /// <summary>
        /// 部材の自動レベルのフラグを取得する
        /// </summary>
        /// <param name="nValue">[out]1:自動レベル 0:なし</param>
        /// <param name="dbDoc">ドキュメント</param>
        /// <param name="elemId">要素ID</param>
        /// <returns>フラグが設定されている場合true</returns>
        public bool GetElementMainExtStorage01(ref int nValue, Document dbDoc, ElementId elemId)
        {
            Element elem = dbDoc.GetElement(elemId);
            // GetEntity returns an invalid entity when the element holds none for this schema,
            // which is why validity is checked as well as null. On a false return, nValue keeps
            // whatever the caller passed in.
            Entity entity = elem == null ? null : elem.GetEntity(GetMainExt01Schema());
            if (entity == null || !entity.IsValid())
            {
                return false;
            }
            nValue = entity.Get<int>("AutoLevel");
            return true;
        }

        /// <summary>
        /// 要素に設定したホストフレームのIdを取得する
        /// </summary>
        /// <param name="dbDoc">ドキュメント</param>
        /// <param name="elemId">要素ID</param>
        /// <returns>ホストフレームのId(設定されていない場合はnull)</returns>
        public ElementId GetElementExtStorageHostId(Document dbDoc, ElementId elemId)
        {
            // Returns null for a null ID, a missing element, or an element never given a host, so
            // callers can treat null as meaning no host.
            Element elem = (elemId == null) ? null : dbDoc.GetElement(elemId);
            Entity entity = (elem == null) ? null : elem.GetEntity(GetExt01Schema());
            if (entity == null || !entity.IsValid())
            {
                return null;
            }
            return entity.Get<ElementId>("HostElementId");
        }
    }
}
