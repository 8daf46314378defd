using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace CreateSteelDetail
{
    /// <summary>
    /// 格点(ガセットプレート継手)管理クラス
    /// </summary>
    public class SteelGussetJoint
    {
        /// <summary>
        /// 比較値(アセンブリを作成する順に並べるキー)
        /// </summary>
        public string CompText { get; set; }

        /// <summary>
        /// ホスト要素Id
        /// </summary>
        public ElementId HostElementId { get; set; }

        /// <summary>
        /// 作図位置(1:作図位置、2:対応位置)
        /// </summary>
        public int CreatePosition { get; set; }

        /// <summary>
        /// ガセットプレート(ボルトを含む)
        /// </summary>
        public SteelGussetRibPL GusPL { get; set; }

        /// <summary>
        /// ガセット以外の板(添え板等)
        /// </summary>
        public SteelGussetRibPL GusEtc { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SteelGussetJoint()
        {
            CompText = string.Empty;
            HostElementId = null;
            CreatePosition = 1;
            GusPL = null;
            GusEtc = null;
        }

        /// <summary>
        /// 格点を構成する要素のIDを取得する
        /// </summary>
        /// <param name="dicTypePrefix">[out]要素毎のタイプ名の接頭辞</param>
        /// <param name="dbDoc">ドキュメント(ホスト部材の種類からガセットの接頭辞を決める)</param>
        /// <returns>要素IDリスト</returns>
        public IList<ElementId> GetElementIds(ref Dictionary<ElementId, string> dicTypePrefix, Document dbDoc)
        {
            IList<ElementId> elementIds = new List<ElementId>();
            // 返す要素の接頭辞だけを持つ
            dicTypePrefix.Clear();

            string prefixGpl = SteelSystemCommon.Instance.GetParamValue(GetGussetNamingKey(dbDoc));
            string prefixEtc = SteelSystemCommon.Instance.GetParamValue(SteelSystemCommon.ParamKey.NAMING_PLT);
            string prefixBolt = SteelSystemCommon.Instance.GetParamValue(SteelSystemCommon.ParamKey.NAMING_HTB);

            AddPlateIds(GusPL, prefixGpl, prefixBolt, elementIds, dicTypePrefix);
            AddPlateIds(GusEtc, prefixEtc, prefixBolt, elementIds, dicTypePrefix);
            return elementIds;
        }

        /// <summary>
        /// ホスト部材の種類からガセットの命名のキーを決める(柱:柱付き／梁:梁付き／ブレース:ブレース)
        /// </summary>
        private SteelSystemCommon.ParamKey GetGussetNamingKey(Document dbDoc)
        {
            FamilyInstance host = (dbDoc == null || HostElementId == null) ? null : dbDoc.GetElement(HostElementId) as FamilyInstance;
            switch (host == null ? SteelDefine.ModelType.None : SteelDefine.Instance.GetModelType(host))
            {
                case SteelDefine.ModelType.Column:
                    return SteelSystemCommon.ParamKey.NAMING_POST_GPL;
                case SteelDefine.ModelType.Brace:
                    return SteelSystemCommon.ParamKey.NAMING_BRACE_GPL_V;
                default:
                    return SteelSystemCommon.ParamKey.NAMING_BEAM_GPL;
            }
        }

        /// <summary>
        /// 板とそのボルトの要素IDを追加する
        /// </summary>
        private static void AddPlateIds(SteelGussetRibPL plate, string prefixPlate, string prefixBolt,
            IList<ElementId> elementIds, Dictionary<ElementId, string> dicTypePrefix)
        {
            if (plate == null)
            {
                return;
            }
            if (!plate.IsInstanceNull())
            {
                elementIds.Add(plate.FamilyInstance.Id);
                dicTypePrefix[plate.FamilyInstance.Id] = prefixPlate;
            }
            if (!plate.IsDirectShapeNull())
            {
                elementIds.Add(plate.DirectShapeInstance.Id);
                dicTypePrefix[plate.DirectShapeInstance.Id] = prefixPlate;
            }
            foreach (SteelBolt bolt in plate.BoltList)
            {
                if (bolt == null)
                {
                    continue;
                }
                if (!bolt.IsInstanceNull())
                {
                    elementIds.Add(bolt.FamilyInstance.Id);
                    dicTypePrefix[bolt.FamilyInstance.Id] = prefixBolt;
                }
                if (!bolt.IsDirectShapeNull())
                {
                    elementIds.Add(bolt.DirectShapeInstance.Id);
                    dicTypePrefix[bolt.DirectShapeInstance.Id] = prefixBolt;
                }
            }
        }
    }
}
