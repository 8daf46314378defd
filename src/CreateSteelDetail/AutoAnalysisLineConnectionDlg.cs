/*
 * Validates and collects the options for automatically connecting analytical members. The caller
 * passes in an InputDlgData; the constructor copies its values into the checkboxes and text boxes,
 * and OK parses the text boxes back into that same object. OK closes the dialog only after every
 * tolerance parses as a number of 0 or more and the retry count parses as an integer of 1 or more.
 * ResultStatus tells the caller how the dialog was closed, so InpDlgData should only be trusted
 * when it is Result_OK.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

namespace CreateSteelDetail
{
    /// <summary>
    /// 解析モデル自動接続の入力ダイアログ。接続対象の部材種類と、部材種類毎の接続判定許容値を入力する
    /// </summary>
    public partial class AutoAnalysisLineConnectionDlg : System.Windows.Forms.Form
    {
        /// <summary>
        /// ダイアログの終了状態
        /// </summary>
        public enum ResultStatusValue
        {
            Result_Null,    //!< ボタン以外で閉じた
            Result_OK,      //!< OK
            Result_CANCEL,  //!< キャンセル
        }

        /// <summary>
        /// 入力データ(長さはmm、角度は度)
        /// </summary>
        public class InputDlgData
        {
            public bool bConnectColm;           //!< 本柱を接続する
            public bool bConnectPost;           //!< 間柱を接続する
            public bool bConnectGirder;         //!< 大梁を接続する
            public bool bConnectBeam;           //!< 小梁を接続する
            public bool bConnectBrace;          //!< ブレースを接続する
            public bool bConnectGirderToBeam;   //!< 大梁の端部を小梁に接続する
            public double dAlwHorizC;           //!< 水平判定許容値 本柱
            public double dAlwVertC;            //!< 垂直判定許容値 本柱
            public double dAlwHorizP;           //!< 水平判定許容値 間柱
            public double dAlwVertP;            //!< 垂直判定許容値 間柱
            public double dAlwHorizG;           //!< 水平判定許容値 大梁
            public double dAlwVertG;            //!< 垂直判定許容値 大梁
            public double dAlwHorizB;           //!< 水平判定許容値 小梁
            public double dAlwVertB;            //!< 垂直判定許容値 小梁
            public double dAlwHorizV;           //!< 水平判定許容値 ブレース
            public double dAlwVertV;            //!< 垂直判定許容値 ブレース
            /// <summary>
            /// These four values appear in the text boxes and in the parse order as edge, girder
            /// snap, parallel angle and not-connected length, which is not the order they are
            /// declared in here.
            /// </summary>
            public double dAlwEdge;             //!< ブレーススナップ許容値
            public double dGirderParallelAngle; //!< 梁同方向角度
            public double dNotConnectLeng;      //!< 未接続判定許容値
            public double dGirderSnapAlw;       //!< 梁柱頭スナップ許容値
            public bool bCheckAutoDetect;       //!< 接続前に解析モデルを再作成する
            public bool bCheckFirstTimeAll;     //!< 初回は全部材を対象にする
            /// <summary>
            /// OK rejects anything below 1, so a value accepted through the dialog is always at
            /// least 1.
            /// </summary>
            public int nRetryCnt;               //!< 繰り返し処理回数
        }

        /// <summary>ダイアログの終了状態</summary>
        public ResultStatusValue ResultStatus { get; set; }

        /// <summary>入力データ(OKで入力値に更新する)</summary>
        public InputDlgData InpDlgData { get; private set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="data">初期値</param>
        /// <param name="bAutoDetect">接続前に解析モデルを再作成する場合true</param>
        public AutoAnalysisLineConnectionDlg(InputDlgData data, bool bAutoDetect)
        {
            InitializeComponent();
            // InpDlgData is the caller's own object, not a copy. The next line and every write in
            // OK are therefore visible to the caller, and bCheckAutoDetect is already overwritten
            // even if the dialog is cancelled.
            InpDlgData = data;
            InpDlgData.bCheckAutoDetect = bAutoDetect;
            // This stays Result_Null if the form is closed any way other than OK or Cancel.
            ResultStatus = ResultStatusValue.Result_Null;

            chkColm.Checked = data.bConnectColm;
            chkPost.Checked = data.bConnectPost;
            chkGirder.Checked = data.bConnectGirder;
            chkBeam.Checked = data.bConnectBeam;
            chkBrace.Checked = data.bConnectBrace;
            chkGirderToBeam.Checked = data.bConnectGirderToBeam;
            chkAutoDetect.Checked = data.bCheckAutoDetect;
            chkFirstTimeAll.Checked = data.bCheckFirstTimeAll;
            // texts[n] and values[n] pair up by index, so this array and ValueTextBoxes must list
            // the fields in the same order.
            TextBox[] texts = ValueTextBoxes();
            double[] values = new double[]
            {
                data.dAlwHorizC, data.dAlwVertC, data.dAlwHorizP, data.dAlwVertP, data.dAlwHorizG, data.dAlwVertG,
                data.dAlwHorizB, data.dAlwVertB, data.dAlwHorizV, data.dAlwVertV,
                data.dAlwEdge, data.dGirderSnapAlw, data.dGirderParallelAngle, data.dNotConnectLeng,
            };
            for (int n = 0; n < values.Length; n++)
            {
                // Formatting with the invariant culture always gives a '.' decimal point, for
                // example 2.5 becomes "2.5", which matches the invariant parse in OK.
                texts[n].Text = values[n].ToString(CultureInfo.InvariantCulture);
            }
            // Unlike the tolerances, this value is formatted and later parsed with the current
            // culture.
            txtRetryCnt.Text = data.nRetryCnt.ToString();
        }

        /// <summary>許容値の入力欄(コンストラクタの値の順)</summary>
        private TextBox[] ValueTextBoxes()
        {
            // This order is shared by the constructor and by OK; the 14 entries map to values[0]
            // through values[13].
            return new TextBox[]
            {
                txtAlwHorizC, txtAlwVertC, txtAlwHorizP, txtAlwVertP, txtAlwHorizG, txtAlwVertG,
                txtAlwHorizB, txtAlwVertB, txtAlwHorizV, txtAlwVertV,
                txtAlwEdge, txtGirderSnapAlw, txtGirderParallelAngle, txtNotConnectLeng,
            };
        }

        /// <summary>
        /// ボタンクリック:OK。入力値を確認して閉じる
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            TextBox[] texts = ValueTextBoxes();
            double[] values = new double[texts.Length];
            for (int n = 0; n < texts.Length; n++)
            {
                // Text such as "abc", "1,5" or "-1" fails here. The first bad box gets focus, and
                // the dialog stays open with no field of InpDlgData changed.
                if (!double.TryParse(texts[n].Text, NumberStyles.Float, CultureInfo.InvariantCulture, out values[n]) || values[n] < 0.0)
                {
                    RvCommon.RvMessageBox.Error("許容値には0以上の数値を入力してください。", this);
                    texts[n].Focus();
                    return;
                }
            }
            int nRetry;
            // "0" or "2.5" fails this test, because TryParse accepts only an integer and the
            // minimum is 1.
            if (!int.TryParse(txtRetryCnt.Text, out nRetry) || nRetry < 1)
            {
                RvCommon.RvMessageBox.Error("繰り返し処理回数には1以上の整数を入力してください。", this);
                txtRetryCnt.Focus();
                return;
            }

            // Nothing is written until every field has passed, so a rejected entry never leaves
            // the data half updated.
            InputDlgData data = InpDlgData;
            data.bConnectColm = chkColm.Checked;
            data.bConnectPost = chkPost.Checked;
            data.bConnectGirder = chkGirder.Checked;
            data.bConnectBeam = chkBeam.Checked;
            data.bConnectBrace = chkBrace.Checked;
            data.bConnectGirderToBeam = chkGirderToBeam.Checked;
            data.bCheckAutoDetect = chkAutoDetect.Checked;
            data.bCheckFirstTimeAll = chkFirstTimeAll.Checked;
            // Each i++ consumes the next parsed value in ValueTextBoxes order, so i runs from 0 to
            // 13 and must stay aligned with that array.
            int i = 0;
            data.dAlwHorizC = values[i++]; data.dAlwVertC = values[i++];
            data.dAlwHorizP = values[i++]; data.dAlwVertP = values[i++];
            data.dAlwHorizG = values[i++]; data.dAlwVertG = values[i++];
            data.dAlwHorizB = values[i++]; data.dAlwVertB = values[i++];
            data.dAlwHorizV = values[i++]; data.dAlwVertV = values[i++];
            data.dAlwEdge = values[i++]; data.dGirderSnapAlw = values[i++];
            data.dGirderParallelAngle = values[i++]; data.dNotConnectLeng = values[i++];
            data.nRetryCnt = nRetry;
            // This is set before Close so the caller sees OK once ShowDialog returns.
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
