/*
 * Lets the user choose, for each distinct family type among the given instances, a structural
 * column type to convert it to. The constructor fills a combo column with every structural column
 * type in the active document, keyed by "family : type", and adds one grid row per distinct source
 * type. On OK, each row's selected text is looked up in that map. Only rows with a match go into
 * ChgFamilyInfo, keyed by the source type's id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace CreateSteelDetail
{
    /// <summary>
    /// ファミリタイプの変換(変換元タイプ → 変換後の柱タイプ)指定ダイアログ
    /// </summary>
    public partial class ChangeFamilyDlg : System.Windows.Forms.Form
    {
        public enum ResultStatusValue
        {
            Result_NONE,
            Result_OK,
            Result_CANCEL
        }

        public ResultStatusValue ResultStatus { get; set; }

        /// <summary>変換元のファミリタイプIDと変換後のファミリタイプ(変換するタイプのみ)</summary>
        public Dictionary<ElementId, FamilySymbol> ChgFamilyInfo { get; set; } = new Dictionary<ElementId, FamilySymbol>();

        private readonly List<FamilySymbol> m_orgSymbols = new List<FamilySymbol>();
        private readonly Dictionary<string, FamilySymbol> m_newSymbols = new Dictionary<string, FamilySymbol>();

        /// <param name="uiApp">アプリケーション</param>
        /// <param name="famInstList">変換する部材</param>
        public ChangeFamilyDlg(UIApplication uiApp, List<FamilyInstance> famInstList)
        {
            InitializeComponent();
            ResultStatus = ResultStatusValue.Result_NONE;

            // 変換後は構造柱のファミリタイプ
            Document doc = uiApp.ActiveUIDocument.Document;
            // The blank first choice means "do not convert". It never matches a key, because every
            // key contains " : ".
            colNew.Items.Add(string.Empty);
            foreach (FamilySymbol symbol in new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol)).OfCategory(BuiltInCategory.OST_StructuralColumns).Cast<FamilySymbol>())
            {
                string sName = symbol.FamilyName + " : " + symbol.Name;
                // If two types produce the same "family : type" text, the last one read replaces
                // the earlier one in the map.
                m_newSymbols[sName] = symbol;
                colNew.Items.Add(sName);
            }
            foreach (FamilyInstance inst in famInstList)
            {
                // Instances that share a type produce only one row. Because rows cannot be added
                // or deleted, row i always corresponds to m_orgSymbols[i].
                if (!m_orgSymbols.Any(s => s.Id == inst.Symbol.Id))
                {
                    m_orgSymbols.Add(inst.Symbol);
                    gridFamily.Rows.Add(inst.Symbol.FamilyName + " : " + inst.Symbol.Name, string.Empty);
                }
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            ChgFamilyInfo.Clear();
            for (int i = 0; i < m_orgSymbols.Count; i++)
            {
                FamilySymbol newSymbol;
                // A cell the user never touched holds null, which becomes "" and finds no match,
                // so that source type is left out of ChgFamilyInfo entirely.
                if (m_newSymbols.TryGetValue(gridFamily.Rows[i].Cells[1].Value as string ?? string.Empty, out newSymbol))
                {
                    ChgFamilyInfo[m_orgSymbols[i].Id] = newSymbol;
                }
            }
            ResultStatus = ResultStatusValue.Result_OK;
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            ResultStatus = ResultStatusValue.Result_CANCEL;
            this.Close();
        }
    }
}
