using System.Windows.Forms;

namespace CreateSteelDetail
{
    /// <summary>
    /// 柱ビュー(H形鋼)のダイアログ。SteelImportDS.csがusing staticで名前を挙げるのみで、
    /// 開くコマンドも使われるメンバーもない
    /// </summary>
    public partial class SteelColumnViewHDlg : Form
    {
    }
}
