/*
 * Applies and clears temporary confirmation colors in a view, and converts colors to and from
 * text. SetFamilyColor writes a per-element graphics override, usually with a pattern id from
 * GetFillPatternId. CheckViewForChangeColor lets callers test first whether the view accepts
 * overrides. GetColorFromString and GetStringFromColor round-trip "R,G,B" text in the invariant
 * culture, and IsHiddenElementOrCategory checks hiding at element and category level.
 */
using System;
using System.Globalization;
using System.Linq;
using Autodesk.Revit.DB;

namespace RvCommon
{
    /// <summary>
    /// Revitアドイン共通関数(確認色・表示)
    /// </summary>
    public static partial class RvCommonFuncs
    {
        /// <summary>解析確認用の塗り潰しパターン名</summary>
        public static readonly string STR_FILLPATTERN_ANALYSYS = "斜線";

        /// <summary>
        /// 要素の表示色(ビューのグラフィックス上書き)を設定する(トランザクション内で呼ぶ)
        /// </summary>
        /// <param name="view">ビュー</param>
        /// <param name="elemId">要素ID</param>
        /// <param name="color">色(線と塗り潰し、nullの場合は上書きを解除)</param>
        /// <param name="fillPatternId">塗り潰しパターン(InvalidElementIdの場合は線の色のみ)</param>
        public static void SetFamilyColor(View view, ElementId elemId, Color color, ElementId fillPatternId)
        {
            // A freshly created OverrideGraphicSettings carries no overrides, which is what makes
            // the null-color path below a reset.
            OverrideGraphicSettings ogs = new OverrideGraphicSettings();
            // Null color writes the empty settings, which removes every override on the element in
            // this view rather than only the color.
            if (color == null)
            {
                view.SetElementOverrides(elemId, ogs);
                return;
            }
            // Only projection lines are colored; cut lines keep their normal color.
            ogs.SetProjectionLineColor(color);
            // Surface and cut patterns are both set so the element reads in the same color whether
            // it is seen or cut by the view.
            if (fillPatternId != null && fillPatternId != ElementId.InvalidElementId)
            {
                ogs.SetSurfaceForegroundPatternId(fillPatternId);
                ogs.SetSurfaceForegroundPatternColor(color);
                ogs.SetCutForegroundPatternId(fillPatternId);
                ogs.SetCutForegroundPatternColor(color);
            }
            view.SetElementOverrides(elemId, ogs);
        }

        /// <summary>
        /// 塗り潰しパターン(製図)のIDを取得する
        /// </summary>
        /// <param name="dbDoc">ドキュメント</param>
        /// <param name="sName">パターン名(空の場合は塗り潰し)</param>
        /// <returns>パターンID(見つからない場合InvalidElementId)</returns>
        public static ElementId GetFillPatternId(Document dbDoc, string sName = "")
        {
            // Patterns are scanned in collector order and the first match wins, so duplicate names
            // resolve to whichever comes first.
            foreach (FillPatternElement fpe in new FilteredElementCollector(dbDoc).OfClass(typeof(FillPatternElement)).Cast<FillPatternElement>())
            {
                FillPattern pattern = fpe.GetFillPattern();
                // Model patterns are ignored; only drafting patterns can be returned.
                if (pattern.Target != FillPatternTarget.Drafting)
                {
                    continue;
                }
                // An empty or null name selects the first solid fill; any other name must match
                // exactly, including case.
                if (string.IsNullOrEmpty(sName) ? pattern.IsSolidFill : fpe.Name == sName)
                {
                    return fpe.Id;
                }
            }
            return ElementId.InvalidElementId;
        }

        /// <summary>
        /// ビューが色の上書きをできるか確認する
        /// </summary>
        /// <param name="view">ビュー</param>
        /// <returns>0:可 1:ビューなし 2:テンプレート 3:上書きできない種類のビュー</returns>
        public static int CheckViewForChangeColor(View view)
        {
            if (view == null)
            {
                return 1;
            }
            if (view.IsTemplate)
            {
                return 2;
            }
            // Schedules, sheets, browsers, reports, legends and undefined or internal views return
            // 3; every other view type is treated as colorable.
            switch (view.ViewType)
            {
                case ViewType.Schedule:
                case ViewType.DrawingSheet:
                case ViewType.ProjectBrowser:
                case ViewType.SystemBrowser:
                case ViewType.Report:
                case ViewType.Legend:
                case ViewType.Undefined:
                case ViewType.Internal:
                    return 3;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// "R,G,B" の文字列から色を取得する
        /// </summary>
        /// <param name="sColor">"R,G,B"(0～255)</param>
        /// <returns>色(不正な文字列の場合は黒)</returns>
        public static Color GetColorFromString(string sColor)
        {
            // A null string is handled as empty, which splits to one part and therefore falls into
            // the black result.
            string[] parts = (sColor ?? string.Empty).Split(',');
            byte[] rgb = new byte[3];
            // Exactly three parts are required, so "255,0" or "1,2,3,4" both give black.
            if (parts.Length != 3)
            {
                return new Color(0, 0, 0);
            }
            for (int i = 0; i < 3; i++)
            {
                // Each part is trimmed and must fit a byte. For example, " 255, 0,128" gives
                // (255,0,128), while "256,0,0" or "a,0,0" give black.
                if (!byte.TryParse(parts[i].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out rgb[i]))
                {
                    return new Color(0, 0, 0);
                }
            }
            return new Color(rgb[0], rgb[1], rgb[2]);
        }

        /// <summary>
        /// 色を "R,G,B" の文字列にする
        /// </summary>
        public static string GetStringFromColor(Color color)
        {
            // Invariant culture keeps the commas unambiguous, so the text parses back through
            // GetColorFromString.
            return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", color.Red, color.Green, color.Blue);
        }

        /// <summary>
        /// 要素またはそのカテゴリがビューで非表示か
        /// </summary>
        public static bool IsHiddenElementOrCategory(Element elem, View view)
        {
            // A hidden element is reported without looking at its category.
            if (elem.IsHidden(view))
            {
                return true;
            }
            // Elements without a category can only be hidden at element level.
            return elem.Category != null && view.GetCategoryHidden(elem.Category.Id);
        }
    }
}
