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
        private static readonly SteelExtensionStorage m_instance = new SteelExtensionStorage();

        /// <summary>
        /// 唯一のインスタンス
        /// </summary>
        public static SteelExtensionStorage Instance { get { return m_instance; } }

        /// <summary>
        /// ホストフレームの情報(拡張ストレージ01)のスキーマ
        /// </summary>
        private static readonly Guid m_guidExt01 = new Guid("6A0C5F3E-2B7D-4C1A-9E55-3F1D7B20C202");

        private SteelExtensionStorage()
        {
        }

        /// <summary>
        /// ホストフレームの情報のスキーマを取得する(未登録の場合は登録する)
        /// </summary>
        private static Schema GetExt01Schema()
        {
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
        /// <summary>
        /// 要素のホスト要素IDを取得する
        /// </summary>
        /// <returns>ホスト要素ID(設定されていない場合null)</returns>
        public ElementId GetElementExtStorageHostId(Document dbDoc, ElementId elemId)
        {
            Element elem = (elemId == null) ? null : dbDoc.GetElement(elemId);
            if (elem == null)
            {
                return null;
            }
            Entity entity = elem.GetEntity(GetExt01Schema());
            return entity.IsValid() ? entity.Get<ElementId>("HostElementId") : null;
        }

        public void SetElementExtStorage01(Document dbDoc, IList<ElementId> elemIds, ElementId hostId)
        {
            foreach (ElementId elemId in elemIds)
            {
                SetElementExtStorage01(dbDoc, elemId, hostId);
            }
        }
    }
}
