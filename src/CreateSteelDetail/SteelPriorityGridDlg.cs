/*
 * Lists the given grid IDs as check-box rows, showing each element's name, and pre-checks the rows
 * whose ID is in the previous selection. On OK, the IDs of the checked rows are copied into
 * ListPriGrid and ResultStatus becomes Result_OK. Row i of the list and m_gridIds[i] refer to the
 * same grid, which is how a checked index is turned back into an ElementId.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.Revit.DB;

namespace CreateSteelDetail
{
    /// <summary>
    /// 丸めで優先する通芯を選択するダイアログ
    /// </summary>
    public partial class SteelPriorityGridDlg : System.Windows.Forms.Form
    {
        /// <summary>
        /// ダイアログの終了状態
        /// </summary>
        public enum ResultStatusValue
        {
            Result_NONE,    //!< ボタン以外で閉じた
            Result_OK,      //!< OK
            Result_CANCEL,  //!< キャンセル
        }

        /// <summary>ダイアログの終了状態</summary>
        public ResultStatusValue ResultStatus { get; set; }

        /// <summary>選択された優先通芯のID</summary>
        public List<ElementId> ListPriGrid { get; private set; }

        /// <summary>
        /// Holds a copy of addSource in row order; the list rows must not be sorted or reordered,
        /// or checked indices would map to the wrong IDs.
        /// </summary>
        private readonly List<ElementId> m_gridIds;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="doc">ドキュメント</param>
        /// <param name="addSource">図面上の通芯のID</param>
        /// <param name="defaultTarget">前回の優先通芯のID(null可)</param>
        public SteelPriorityGridDlg(Document doc, List<ElementId> addSource, List<ElementId> defaultTarget)
        {
            InitializeComponent();
            m_gridIds = new List<ElementId>(addSource);
            // Starts empty so that after Cancel or a title-bar close the caller gets an empty list
            // rather than null.
            ListPriGrid = new List<ElementId>();
            foreach (ElementId id in m_gridIds)
            {
                // If the ID no longer resolves to an element, its ID text is shown instead of a
                // name.
                Element grid = doc.GetElement(id);
                // A null defaultTarget leaves every row unchecked.
                this.lstGrid.Items.Add(grid == null ? id.ToString() : grid.Name, defaultTarget != null && defaultTarget.Contains(id));
            }
            ResultStatus = ResultStatusValue.Result_NONE;
        }

        /// <summary>
        /// ボタンクリック:OK
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // Cleared first so that pressing OK more than once does not add duplicate IDs.
            ListPriGrid.Clear();
            foreach (int nIndex in this.lstGrid.CheckedIndices)
            {
                // The checked index is used directly as the position in m_gridIds.
                ListPriGrid.Add(m_gridIds[nIndex]);
            }
            ResultStatus = ResultStatusValue.Result_OK;
            this.Close();
        }

        /// <summary>
        /// ボタンクリック:キャンセル
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            ResultStatus = ResultStatusValue.Result_CANCEL;
            this.Close();
        }
    }
}
