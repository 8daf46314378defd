/*
 * Filters a member list down to the requested kinds through IsSelectTarget, keeping input order
 * and dropping repeats by a linear Contains check.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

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
                // pCheckColm is passed as both the column flag and the RC column flag, so RC
                // columns are kept exactly when main columns are.
                if (!famList.Contains(fi) && IsSelectTarget(fi, pCheckColm, pCheckPost, pCheckGirder, pCheckBeam, pCheckBrace, pCheckColm, pCheckExclusion))
                {
                    famList.Add(fi);
                }
            }
            return famList;
        }
    }
}
