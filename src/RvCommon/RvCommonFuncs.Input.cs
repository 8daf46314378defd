// 初回コミットの欠落を補うために追加：ダイアログが呼ぶ RvCommonFuncs の入力ヘルパー
// (数値の入力チェック、キー入力の制限、画面のDPI倍率)。
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace RvCommon
{
    public static partial class RvCommonFuncs
    {
        /// <summary>
        /// 入力文字列を数値に変換し、範囲内か確認する
        /// </summary>
        /// <param name="dVal">[out]数値</param>
        /// <param name="sText">入力文字列</param>
        /// <param name="dMin">最小値</param>
        /// <param name="dMax">最大値</param>
        /// <returns>数値で範囲内の場合true</returns>
        public static bool GetInputDouble(out double dVal, string sText, double dMin, double dMax)
        {
            if (!double.TryParse(sText, NumberStyles.Float, CultureInfo.InvariantCulture, out dVal))
            {
                return false;
            }
            return dMin <= dVal && dVal <= dMax;
        }

        /// <summary>
        /// テキストボックスへのキー入力が数値の入力か確認する(KeyPressイベントで呼ぶ)
        /// </summary>
        /// <param name="sender">テキストボックス</param>
        /// <param name="e">キー入力</param>
        /// <param name="bInteger">整数のみの場合true(小数点を受け付けない)</param>
        /// <param name="bMinus">負の値を受け付ける場合true(先頭のマイナス)</param>
        /// <returns>受け付けるキーの場合true</returns>
        public static bool CheckKeyPressNumbers(object sender, KeyPressEventArgs e, bool bInteger, bool bMinus)
        {
            TextBox textBox = sender as TextBox;
            char c = e.KeyChar;
            if (char.IsDigit(c) || char.IsControl(c))
            {
                return true;
            }
            if (c == '.' && !bInteger)
            {
                return textBox == null || !textBox.Text.Contains(".");
            }
            if (c == '-' && bMinus)
            {
                return textBox == null || (textBox.SelectionStart == 0 && !textBox.Text.Contains("-"));
            }
            return false;
        }

        /// <summary>
        /// 画面のDPI倍率(100%で1.0)を取得する
        /// </summary>
        public static double GetWindowDpiScale()
        {
            using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
            {
                return g.DpiX / 96.0;
            }
        }
    }
}
