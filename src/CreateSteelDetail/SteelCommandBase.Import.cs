using System.Collections.Generic;
using Autodesk.Revit.DB;
using RvCommon;

namespace CreateSteelDetail
{
    public partial class SteelCommandBase
    {
        /// <summary>
        /// 部材のリストから、本柱・間柱・大梁・小梁・ブレースの指定した種類の部材を取得する
        /// </summary>
        /// <param name="targets">部材のリスト</param>
        /// <param name="pCheckColm">本柱(RC柱を含む)を対象とする場合true</param>
        /// <param name="pCheckPost">間柱を対象とする場合true</param>
        /// <param name="pCheckGirder">大梁(RC梁を含む)を対象とする場合true</param>
        /// <param name="pCheckBeam">小梁を対象とする場合true</param>
        /// <param name="pCheckBrace">ブレースを対象とする場合true</param>
        /// <param name="pCheckExclusion">連携対象外に設定済みの部材を除く場合true</param>
        /// <returns>部材のリスト</returns>
        public List<FamilyInstance> GetExportTargetFamilyEx(List<FamilyInstance> targets, bool pCheckColm, bool pCheckPost,
            bool pCheckGirder, bool pCheckBeam, bool pCheckBrace, bool pCheckExclusion)
        {
            List<FamilyInstance> famList = new List<FamilyInstance>();
            foreach (FamilyInstance fi in targets)
            {
                bool bTarget = false;
                switch (SteelDefine.Instance.GetModelType(fi))
                {
                case SteelDefine.ModelType.Column:
                    bTarget = new SteelColm(fi).IsPost() ? pCheckPost : pCheckColm;
                    break;
                case SteelDefine.ModelType.RCColumn:
                    bTarget = pCheckColm;
                    break;
                case SteelDefine.ModelType.Girder:
                case SteelDefine.ModelType.RCGirder:
                    bTarget = pCheckGirder;
                    break;
                case SteelDefine.ModelType.Beam:
                    bTarget = pCheckBeam;
                    break;
                case SteelDefine.ModelType.Brace:
                    bTarget = pCheckBrace;
                    break;
                }
                if (bTarget && pCheckExclusion && RvCommonFuncs.IsParamInstanceBuzaiUse(fi, SteelCommonConst.SharedParamValue.BUZAI_USE_EXCLUSION))
                {
                    bTarget = false;
                }
                if (bTarget && !famList.Contains(fi))
                {
                    famList.Add(fi);
                }
            }
            return famList;
        }
    }
}
