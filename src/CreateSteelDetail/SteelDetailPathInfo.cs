/*
 * Fills a read-only text box with the paths of the add-in assembly, the Revit API assembly, the
 * settings and mapping XML files and the detail program, one per line, when the form is built. The
 * settings and mapping paths are combined with the add-in folder. The Close button only closes the
 * form.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace CreateSteelDetail
{
    /// <summary>
    /// 使用しているモジュール・設定ファイルのパスを表示するダイアログ
    /// </summary>
    public partial class SteelDetailPathInfo : System.Windows.Forms.Form
    {
        /// <summary>
        /// コンストラクタ。アドイン、RevitAPI、設定XML、マッピングXML、詳細プログラムのフォルダのパスを表示する
        /// </summary>
        public SteelDetailPathInfo()
        {
            InitializeComponent();

            string sAddinPath = RvCommon.RvCommonFuncs.GetPath(App.m_staAssemblyPath);
            string sSfxPath;
            // A negative return means the detail program was not found, so a placeholder text is
            // shown instead of a path.
            if (SteelCommonFuncs.GetSfxPath(out sSfxPath, null, false) < 0)
            {
                sSfxPath = "(見つかりません)";
            }

            List<string> lines = new List<string>();
            lines.Add("アドイン：" + App.m_staAssemblyPath);
            lines.Add("RevitAPI：" + typeof(Autodesk.Revit.DB.Document).Assembly.Location);
            lines.Add("設定ファイル：" + Path.Combine(sAddinPath, SteelSystemCommon.XmlFileName));
            lines.Add("マッピングファイル：" + Path.Combine(sAddinPath, SteelSystemCommon.Instance.GetParamValue(SteelSystemCommon.ParamKey.STEEL_DEFINE_XML)));
            lines.Add("詳細プログラム：" + sSfxPath);
            this.txtPathInfo.Text = string.Join("\r\n", lines);
            // Puts the caret at the start with nothing selected, so the text is not shown
            // highlighted.
            this.txtPathInfo.Select(0, 0);
        }

        /// <summary>
        /// ボタンクリック:閉じる
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
