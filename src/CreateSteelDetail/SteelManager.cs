/*
 * Builds and holds a lookup from Revit element ids to RvSteel wrappers for structural column,
 * framing and connection family instances. Collect rebuilds the lookup from a document, choosing
 * each wrapper type from the instance's SteelDefine family definition. GetSteel reads the lookup
 * afterwards, so Collect must run first.
 */
using System.Collections.Generic;

using RvC = RvCommon;
using RvS = RvSteel;

using Autodesk.Revit.DB;

namespace CreateSteelDetail
{
    public class SteelManager
    {
		private Dictionary<ElementId, RvS.RvSteel> m_dicSteel = new Dictionary<ElementId, RvS.RvSteel>();

		/// <summary> コンストラクタ </summary>
		public SteelManager()
		{
		}

        /// <summary>
        /// 集計
        /// </summary>
        /// <returns>件数</returns>
		public int Collect(Document doc)
		{
            // Clearing first makes each call a full rebuild, so wrappers from an earlier document
            // or run do not linger.
            m_dicSteel.Clear();

            FilteredElementCollector collect = new FilteredElementCollector(doc); 
            collect.WherePasses(new LogicalOrFilter(new List<ElementFilter>() 
               { 
                   new ElementCategoryFilter(BuiltInCategory.OST_StructuralColumns),
                   new ElementCategoryFilter(BuiltInCategory.OST_StructuralFraming),
                   new ElementCategoryFilter(BuiltInCategory.OST_StructConnections)
               }));
            // Only family instances in the three categories are kept, and each element id appears
            // once in the result, so Add below meets no duplicate key.
            collect.OfClass(typeof(FamilyInstance));	// ﾌｧﾐﾘｰｲﾝｽﾀﾝｽｸﾗｽ
            
            foreach (FamilyInstance famins in collect.ToElements())
            {
                // Instances without a family definition are skipped. Among the rest the first
                // matching test picks the wrapper, and instances matching no test are left out.
                SteelDefine.FamilyDefine fd = SteelDefine.Instance.GetFamilyDefine(famins);
                if (fd != null)
                {
                    if (fd.IsColumn())
                    {
                        // 柱・間柱
                        m_dicSteel.Add(famins.Id, new SteelColm(famins));
                    }
                    else if (fd.IsGirder())
                    {
                        // 梁
                        m_dicSteel.Add(famins.Id, new SteelGirder(famins));
                    }
                    else if (fd.IsBrace())
                    {
                        // 自在
                        m_dicSteel.Add(famins.Id, new SteelBrace(famins));
                    }
                    else if (fd.FamilyKind == SteelDefine.FamilyKind.SplicePlate1)
                    {
                        // 梁継手・先組材
                        m_dicSteel.Add(famins.Id, new SteelPlate(famins));
                    }
                    else if (fd.FamilyKind == SteelDefine.FamilyKind.HTB)
                    {
                        // ＨＴＢ
                        m_dicSteel.Add(famins.Id, new SteelBolt(famins));
                    }
                    else if (SteelDefine.Instance.GetModelType(famins) == SteelDefine.ModelType.RCColumn)
                    {
                        // RC柱
                        m_dicSteel.Add(famins.Id, new SteelColm(famins));
                    }
                }
            }
			// The returned count covers only the instances that got a wrapper, not everything the
			// collector found.
			return m_dicSteel.Count;
		}

		/// <summary>
		/// Returns null for ids not kept by the last Collect, and for every id before Collect has
		/// run.
		/// </summary>
		public RvS.RvSteel GetSteel(ElementId id)
		{
			RvS.RvSteel rvSteel = null;
			if (m_dicSteel.ContainsKey(id))
			{
				rvSteel = m_dicSteel[id];
			}
			return rvSteel;
		}
	}
}
