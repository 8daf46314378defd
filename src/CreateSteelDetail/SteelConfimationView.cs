/*
 * Keeps one plan view per level, named as the given view name plus "_" plus the level name. Init
 * stores the document and name, clears the cache and returns -1 when the name is empty or no
 * structural or floor plan view type exists; otherwise it caches existing non-template plan views
 * whose names fit that pattern. GetViewPlan then returns the cached view for a level, or creates,
 * names and caches one, so Init must run first and creation needs an open transaction.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace CreateSteelDetail
{
    /// <summary>
    /// ベースプレート(BPL)確認用の平面ビュー。レベル毎に「ビュー名_レベル名」の平面図を持つ
    /// </summary>
    internal class SteelConfimationView
    {
        private Document m_doc;
        private string m_sViewName = string.Empty;
        private readonly Dictionary<ElementId, ViewPlan> m_dicView = new Dictionary<ElementId, ViewPlan>();

        /// <summary>
        /// 初期化。既にある確認用ビューを集める(ビューはGetViewPlanで必要なレベルにだけ作る)
        /// </summary>
        /// <param name="doc">ドキュメント</param>
        /// <param name="sViewName">ビュー名</param>
        /// <returns>Retcode.Normal:正常 -1:ビュー名がない・平面図のビュータイプがない</returns>
        public int Init(Document doc, string sViewName)
        {
            m_doc = doc;
            m_sViewName = sViewName;
            // Clearing comes before the early return, so a failed Init leaves no views from an
            // earlier call in the cache.
            m_dicView.Clear();
            if (string.IsNullOrEmpty(sViewName) || GetPlanType() == null)
            {
                return -1;
            }
            foreach (ViewPlan view in new FilteredElementCollector(doc).OfClass(typeof(ViewPlan)).Cast<ViewPlan>())
            {
                // Example: with view name "BPL" and level "1FL", only a view named "BPL_1FL" is
                // cached; if two views match one level, the one the collector yields last is kept.
                if (!view.IsTemplate && view.GenLevel != null && view.Name == GetName(view.GenLevel))
                {
                    m_dicView[view.GenLevel.Id] = view;
                }
            }
            return Retcode.Normal;
        }

        /// <summary>
        /// レベルの確認用ビューを取得する(ない場合は作成する。開始済みのトランザクションが必要)
        /// </summary>
        /// <param name="level">レベル</param>
        /// <returns>ビュー(作成できない場合null)</returns>
        public View GetViewPlan(Level level)
        {
            ViewPlan view;
            if (m_dicView.TryGetValue(level.Id, out view))
            {
                return view;
            }
            // The type is looked up again on every creation, not cached by Init.
            ViewFamilyType type = GetPlanType();
            if (type == null)
            {
                return null;
            }
            view = ViewPlan.Create(m_doc, type.Id, level.Id);
            view.Name = GetName(level);
            m_dicView[level.Id] = view;
            return view;
        }

        private string GetName(Level level)
        {
            return m_sViewName + "_" + level.Name;
        }

        private ViewFamilyType GetPlanType()
        {
            // Takes whichever structural or floor plan type the collector yields first; neither
            // family is preferred.
            return new FilteredElementCollector(m_doc).OfClass(typeof(ViewFamilyType)).Cast<ViewFamilyType>()
                .FirstOrDefault(t => t.ViewFamily == ViewFamily.StructuralPlan || t.ViewFamily == ViewFamily.FloorPlan);
        }
    }
}
