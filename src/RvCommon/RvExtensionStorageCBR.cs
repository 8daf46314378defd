/*
 * Keeps one instance that attaches four integer codes to a Revit element through extensible
 * storage. GetSchema01 looks up the schema by its fixed GUID, and on first use it builds the
 * schema with public read and write access. SetCbrExtStorage01 fills a new entity of that schema
 * and sets it on the element, which replaces any entity of the same schema already stored there.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace RvCommon
{
    /// <summary>
    /// CBR(詳細部材)取込み要素の拡張ストレージ管理クラス(シングルトン)
    /// </summary>
    public class RvExtensionStorageCBR
    {
        private static readonly RvExtensionStorageCBR m_instance = new RvExtensionStorageCBR();

        /// <summary>インスタンス</summary>
        public static RvExtensionStorageCBR Instance { get { return m_instance; } }

        /// <summary>スキーマ01のGUID</summary>
        private static readonly Guid m_guidCbr01 = new Guid("3b0e6f52-8d2a-4e7c-a1f9-6c5d4b3a2e11");

        /// <summary>
        /// These names are the schema's field names, and entity.Set must use them exactly; renaming
        /// a field or changing its type needs a new GUID, because a schema already registered under
        /// this GUID keeps its original fields.
        /// </summary>
        public static readonly string FieldBuino = "Buino";         //!< 部位コード
        public static readonly string FieldBuhinno = "Buhinno";     //!< 部品コード
        public static readonly string FieldSpeno = "Speno";         //!< 特殊コード
        public static readonly string FieldElemKind = "ElemKind";   //!< 要素種別

        private RvExtensionStorageCBR()
        {
        }

        /// <summary>
        /// スキーマ01を取得する(未登録なら作成する)
        /// </summary>
        private static Schema GetSchema01()
        {
            // Once the schema exists in the session, Lookup returns it, so the builder runs only
            // the first time.
            Schema schema = Schema.Lookup(m_guidCbr01);
            if (schema != null)
            {
                return schema;
            }
            SchemaBuilder builder = new SchemaBuilder(m_guidCbr01);
            builder.SetSchemaName("SteelDetailCbrStorage01");
            builder.SetReadAccessLevel(AccessLevel.Public);
            builder.SetWriteAccessLevel(AccessLevel.Public);
            builder.AddSimpleField(FieldBuino, typeof(int));
            builder.AddSimpleField(FieldBuhinno, typeof(int));
            builder.AddSimpleField(FieldSpeno, typeof(int));
            builder.AddSimpleField(FieldElemKind, typeof(int));
            return builder.Finish();
        }

        /// <summary>
        /// 要素にSfx部材情報を格納する(トランザクション内で呼ぶ)
        /// </summary>
        /// <param name="dbDoc">ドキュメント</param>
        /// <param name="elemId">要素ID</param>
        /// <param name="nBuino">部位コード</param>
        /// <param name="nBuhinno">部品コード</param>
        /// <param name="nSpeno">特殊コード</param>
        /// <param name="nElemKind">要素種別</param>
        /// <returns>格納できた場合true</returns>
        public bool SetCbrExtStorage01(Document dbDoc, ElementId elemId, int nBuino, int nBuhinno, int nSpeno, int nElemKind)
        {
            Element elem = dbDoc.GetElement(elemId);
            // An id that resolves to no element returns false without creating or writing any
            // storage.
            if (elem == null)
            {
                return false;
            }
            // All four fields are written on each call, so a stored entity never holds only some
            // of the codes.
            Entity entity = new Entity(GetSchema01());
            entity.Set(FieldBuino, nBuino);
            entity.Set(FieldBuhinno, nBuhinno);
            entity.Set(FieldSpeno, nSpeno);
            entity.Set(FieldElemKind, nElemKind);
            elem.SetEntity(entity);
            return true;
        }
    }
}
