/*
 * Shared helpers for the add-in's commands. Ribbon and menu texts double as transaction names.
 * Path and process helpers, active-document lookup and 3D view selection are mixed in. Transaction
 * warning handling, error logging and debug model lines drawn in the active view sit alongside
 * them. Weight sums, WinForms input checks and the comma-separated "部材用途" value are handled here
 * too. Assembly type names are numbered with a running count. The parameter helpers in the other
 * partial files, GetFamilyParameter and SetParameterValue, are reused here for DirectShape values
 * and the "部材用途" list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace RvCommon
{
    /// <summary>
    /// Revitアドイン共通関数
    /// </summary>
    public static partial class RvCommonFuncs
    {
        //リボン
        public static readonly string AppTabName = "鉄骨詳細";                         //!< リボンタブ名
        public static readonly string RibbonMenuUnderTitle = "鉄骨詳細";               //!< リボンパネル名
        public static readonly string RbnBtnSkeMasterText = "マスター選択";            //!< マスター選択ボタン
        public static readonly string RbnBtnRcsText = "RCS接合部";                     //!< RCS接合部ボタン
        public static readonly string RbnBtnEditMapping = "定義ファイル編集";          //!< 定義ファイル編集ボタン

        //メニューコマンド名称(リボンボタンのテキスト、トランザクション名)
        public static readonly string MenuCmdSteelCreatePriBase = "仮ベース配置";
        public static readonly string MenuCmdCsvCompareChangeColor = "連携判定チェック";
        public static readonly string MenuCmdHideDetailShape = "詳細部材 表示";
        public static readonly string MenuCmdAutoDetailTag = "タグ配置";
        public static readonly string MenuCmdSteelInputPriorityGrid = "通芯丸め優先設定";
        public static readonly string MenuCmdResetElementColor = "一時的な確認色の解除";
        public static readonly string MenuCmdDeleteUnusedDirectShapeType = "未使用のDirectShapeTypeの削除";
        public static readonly string MenuCmdSteelInputPostColumnSetting = "属性設定 柱";
        public static readonly string MenuCmdSteelInputMiddleBeamSetting = "属性設定 梁";
        public static readonly string MenuCmdSteelInputMiddleBeamAutoSetting = "属性設定 中間梁";
        public static readonly string MenuCmdSteelInputBeamStudSetting = "属性設定 梁スタッド";
        public static readonly string MenuCmdSteelInputExclusionSetting = "属性設定 連携対象外";
        public static readonly string MenuCmdSteelInputFamilyColorSetting = "属性確認";
        public static readonly string MenuCmdSteelInputInitBuzaiUseParameter = "属性解除";
        public static readonly string MenuCmdSetGirderLevelOffset_SetOffset = "始終端レベルオフセット設定";
        public static readonly string MenuCmdFloorAnalysisOn = "解析用床 全有効化";
        public static readonly string MenuCmdFloorAnalysisOff = "解析用床 全無効化";
        public static readonly string MenuCmdCreateAnalysisLine = "解析 全部材自動作成";
        public static readonly string MenuCmdAutoAnalysisConnect = "解析 全部材自動接続";
        public static readonly string MenuCmdAreaAnalysisConnect = "解析 範囲部材自動接続";
        public static readonly string MenuCmdSteelAnalysisAllOrig = "解析 全部材リセット";
        public static readonly string MenuCmdSteelAnalysisOrig = "解析モデルリセット";
        public static readonly string MenuCmdAdjustAnalysisLine_AnalyManual = "解析 選択部材調整";
        public static readonly string MenuCmdCheckAnalysisLine = "解析 全部材接続チェック";
        public static readonly string MenuCmdSetAnalysisReleaseType = "解析 端部設定";
        public static readonly string MenuCmdSetAnalysisOption = "解析 オプション";
        public static readonly string MenuCmdYOffsetConvertMove = "Ｙオフセット→要素移動変換";
        public static readonly string MenuCmdChangeElementReferenceLevel = "参照レベル調整";
        public static readonly string MenuCmdColumnDiarhragmFlagOff = "ダイアフラム表示の無効化";
        public static readonly string MenuCmdFamilyReplace = "トラス束柱ファミリ変換";
        /// <summary>
        /// Also used by ZOffsetConvertLevelOffset as the name of its conversion transaction.
        /// </summary>
        public static readonly string MenuCmdZOffsetConvertLevelOffset = "Ｚオフセット→レベルオフセット変換";

        /// <summary>
        /// リボンにタブ名が使用されているか確認する
        /// </summary>
        /// <param name="sTabName">タブ名</param>
        /// <returns>使用されている場合true</returns>
        public static bool IsTabNameUsed(string sTabName)
        {
            // A tab counts as used if either its title or its id equals the text.
            return Autodesk.Windows.ComponentManager.Ribbon.Tabs.Any(tab => tab.Title == sTabName || tab.Id == sTabName);
        }

        /// <summary>
        /// Revitのメインウィンドウのハンドルを取得する(メインウィンドウがない場合null)
        /// </summary>
        public static RvWindowHandle GetRevitWindowHandle()
        {
            // The main window of the running process is taken as Revit's window; IntPtr.Zero means
            // there is none, giving null.
            IntPtr hwnd = Process.GetCurrentProcess().MainWindowHandle;
            return hwnd == IntPtr.Zero ? null : new RvWindowHandle(hwnd);
        }

        /// <summary>
        /// ファイルパスからフォルダ(末尾に区切り文字あり)を取得する
        /// </summary>
        /// <param name="sFilePath">ファイルのフルパス</param>
        /// <returns>フォルダ</returns>
        public static string GetPath(string sFilePath)
        {
            string sFileName = string.Empty;
            // A throwaway name variable is passed because only the folder is wanted.
            return GetPath(ref sFileName, sFilePath);
        }

        /// <summary>
        /// ファイルパスをフォルダ(末尾に区切り文字あり)とファイル名に分ける
        /// </summary>
        /// <param name="sFileName">[out]ファイル名</param>
        /// <param name="sFilePath">ファイルのフルパス</param>
        /// <returns>フォルダ</returns>
        public static string GetPath(ref string sFileName, string sFilePath)
        {
            if (string.IsNullOrEmpty(sFilePath))
            {
                sFileName = string.Empty;
                return string.Empty;
            }
            // Both separators are accepted. For "C:\a\b.rfa" this gives folder "C:\a\" and name
            // "b.rfa".
            int nPos = sFilePath.LastIndexOfAny(new char[] { '\\', '/' });
            // With no separator nPos is -1, so the whole text becomes the file name and the folder
            // is empty.
            sFileName = sFilePath.Substring(nPos + 1);
            return sFilePath.Substring(0, nPos + 1);
        }

        /// <summary>
        /// 外部プロセスを実行する
        /// </summary>
        /// <param name="sExePath">実行ファイル</param>
        /// <param name="sArg">引数</param>
        /// <param name="sWorkDir">作業フォルダ</param>
        /// <param name="nExitCode">[out]終了コード(終了を待たない場合は0)</param>
        /// <param name="bWait">終了を待つ場合true</param>
        /// <returns>起動できた場合true</returns>
        public static bool ExecProcess(string sExePath, string sArg, string sWorkDir, out int nExitCode, bool bWait)
        {
            nExitCode = 0;
            // A missing executable returns false before any attempt to start it.
            if (!File.Exists(sExePath))
            {
                return false;
            }
            try
            {
                // The process runs without a shell or window, in sWorkDir, so no console appears
                // over Revit.
                ProcessStartInfo info = new ProcessStartInfo(sExePath, sArg)
                {
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    WorkingDirectory = sWorkDir,
                };
                using (Process process = Process.Start(info))
                {
                    // Without waiting, the exit code stays 0. Disposing the Process object only
                    // releases the handle; the child keeps running.
                    if (bWait)
                    {
                        process.WaitForExit();
                        nExitCode = process.ExitCode;
                    }
                }
                return true;
            }
            catch (SystemException)
            {
                return false;
            }
        }

        /// <summary>
        /// コマンドデータからアプリケーション・ドキュメントを取得する
        /// </summary>
        /// <param name="uiApp">[out]UIアプリケーション</param>
        /// <param name="uiDoc">[out]アクティブなUIドキュメント(開いていない場合null)</param>
        /// <param name="dbApp">[out]アプリケーション</param>
        /// <param name="dbDoc">[out]アクティブなドキュメント(開いていない場合null)</param>
        /// <param name="cmdData">コマンドデータ</param>
        public static void GetAppInfo(ref UIApplication uiApp, ref UIDocument uiDoc,
                                      ref Autodesk.Revit.ApplicationServices.Application dbApp, ref Document dbDoc,
                                      ExternalCommandData cmdData)
        {
            uiApp = cmdData.Application;
            uiDoc = uiApp.ActiveUIDocument;
            dbApp = uiApp.Application;
            // With no document open, uiDoc and dbDoc both come back null, so callers must check
            // dbDoc.
            dbDoc = uiDoc == null ? null : uiDoc.Document;
        }

        /// <summary>
        /// 3Dビューを取得する(既定の"{3D}"を優先、テンプレートは除く)
        /// </summary>
        /// <param name="dbDoc">ドキュメント</param>
        /// <returns>3Dビュー(存在しない場合null)</returns>
        public static View Get3DView(Document dbDoc)
        {
            if (dbDoc == null)
            {
                return null;
            }
            // Template views are removed first, so a template named "{3D}" can never be returned.
            List<View3D> views = new FilteredElementCollector(dbDoc).OfClass(typeof(View3D)).Cast<View3D>()
                                                                     .Where(v => !v.IsTemplate).ToList();
            // The default "{3D}" view is preferred. Otherwise the first non-template 3D view in
            // collector order is used, or null.
            View3D view = views.FirstOrDefault(v => v.Name == "{3D}");
            return view ?? views.FirstOrDefault();
        }

        /// <summary>
        /// DirectShapeに組み込みパラメータ(文字列)を設定する
        /// </summary>
        /// <param name="drShape">DirectShape</param>
        /// <param name="dbDoc">ドキュメント</param>
        /// <param name="paramId">組み込みパラメータ</param>
        /// <param name="sValue">値</param>
        /// <returns>0:正常 1:パラメータなし 2:設定失敗</returns>
        public static int SetDirectShapeParameter(ref DirectShape drShape, Document dbDoc, BuiltInParameter paramId, string sValue)
        {
            // A missing DirectShape and a missing parameter both return 1, so callers cannot tell
            // them apart.
            if (drShape == null)
            {
                return 1;
            }
            Parameter param = drShape.get_Parameter(paramId);
            if (param == null)
            {
                return 1;
            }
            // A null value is written as an empty string; a read-only parameter or a failed set
            // gives 2.
            return SetParameterValue(param, sValue ?? string.Empty) ? 0 : 2;
        }

        /// <summary>
        /// 警告を握りつぶすハンドラをトランザクションに設定する
        /// </summary>
        /// <param name="trans">開始済みのトランザクション</param>
        /// <param name="nSwallowerFlag">RvFailureHandler.WarningSwallowerFlag (0:そのまま 1:警告削除・エラーでロールバック 3:エラーでもロールバックしない)</param>
        /// <param name="logOut">ログ出力クラス</param>
        /// <param name="sLogPrefix">ログ出力へ付加する文字列</param>
        /// <returns>設定したハンドラ</returns>
        public static RvTransactionWarningSwallower CreateTransactionWarningSwallower(Transaction trans, int nSwallowerFlag = 1,
                                                                                     RvLogOut logOut = null, string sLogPrefix = null)
        {
            RvTransactionWarningSwallower swallower = new RvTransactionWarningSwallower(logOut, sLogPrefix);
            // The flag is stored on the swallower before it is attached, so it applies from the
            // first failure processed.
            swallower.WarningSwallowerFlag = nSwallowerFlag;
            FailureHandlingOptions failOpt = trans.GetFailureHandlingOptions();
            failOpt.SetFailuresPreprocessor(swallower);
            // Failures are cleared after a rollback, so a rolled-back transaction leaves no
            // pending warnings behind.
            failOpt.SetClearAfterRollback(true);
            // Writing the options back replaces any preprocessor already set, including one from
            // CreateFailureHandler.
            trans.SetFailureHandlingOptions(failOpt);
            return swallower;
        }

        /// <summary>
        /// ログにエラー情報を出力する
        /// </summary>
        /// <param name="logOut">ログ出力クラス(nullの場合出力しない)</param>
        /// <param name="outLevel">出力レベル</param>
        /// <param name="sHeader">見出し</param>
        /// <param name="sMessage">メッセージ</param>
        /// <param name="nInfoLevel">RvLogOut.logInfoLevel の値(0:情報 1:エラー 2:警告)</param>
        /// <param name="bFlush">出力後にフラッシュする場合true</param>
        public static void LogTraceErr(RvLogOut logOut, RvLogOut.logOutLevel outLevel, string sHeader, string sMessage,
                                       int nInfoLevel = (int)RvLogOut.logInfoLevel.Error, bool bFlush = false)
        {
            // A null logOut makes logging optional for callers.
            if (logOut == null)
            {
                return;
            }
            // CtrlLogNum.None stops the caller function and line from being looked up. The header
            // is prefixed by GetPreStr using the info level cast back to its enum.
            logOut.Trace(outLevel, CtrlLogNum.None, logOut.GetPreStr((RvLogOut.logInfoLevel)nInfoLevel, sHeader ?? string.Empty) + sMessage);
            if (bFlush)
            {
                logOut.LogFlush();
            }
        }

        /// <summary>
        /// 範囲(最小点～最大点の直方体)の辺をモデル線分で作図する(確認用、トランザクション内で呼ぶ)
        /// </summary>
        /// <param name="uiApp">UIアプリケーション</param>
        /// <param name="ptMin">最小点(フィート)</param>
        /// <param name="ptMax">最大点(フィート)</param>
        /// <param name="color">線の色(グラフィックスの上書きに使う)</param>
        /// <returns>作図した線分の数</returns>
        public static int CreateModelBoundingLine(UIApplication uiApp, XYZ ptMin, XYZ ptMax, Color color)
        {
            // With no active document or a missing point, nothing is drawn and 0 is returned.
            Document dbDoc = uiApp.ActiveUIDocument == null ? null : uiApp.ActiveUIDocument.Document;
            if (dbDoc == null || ptMin == null || ptMax == null)
            {
                return 0;
            }
            double[] xs = { ptMin.X, ptMax.X };
            double[] ys = { ptMin.Y, ptMax.Y };
            double[] zs = { ptMin.Z, ptMax.Z };
            List<XYZ> corners = new List<XYZ>();
            // The eight corners are built in z, y, x order from every combination of the two
            // bounds.
            foreach (double z in zs) foreach (double y in ys) foreach (double x in xs) corners.Add(new XYZ(x, y, z));
            int nCount = 0;
            for (int i = 0; i < corners.Count; i++)
            {
                for (int j = i + 1; j < corners.Count; j++)
                {
                    // 1軸だけ異なる角どうしが辺になる
                    int nDiff = (corners[i].X != corners[j].X ? 1 : 0) + (corners[i].Y != corners[j].Y ? 1 : 0) + (corners[i].Z != corners[j].Z ? 1 : 0);
                    // Pairs differing in two or three axes are face or body diagonals and are
                    // skipped. A normal box therefore gives its 12 edges, and 12 is returned.
                    if (nDiff != 1 || corners[i].DistanceTo(corners[j]) < 1.0e-6)
                    {
                        continue;
                    }
                    // Each edge becomes its own model line colored in the active view, so this
                    // must run inside an open transaction.
                    CreateModelLine(uiApp, corners[i], corners[j], color);
                    nCount++;
                }
            }
            return nCount;
        }

        /// <summary>
        /// 2点間にモデル線分を作図する(確認用、トランザクション内で呼ぶ)
        /// </summary>
        /// <param name="uiApp">UIアプリケーション</param>
        /// <param name="pt0">始点(フィート)</param>
        /// <param name="pt1">終点(フィート)</param>
        /// <param name="color">線の色(nullの場合は上書きしない)</param>
        /// <returns>作図したモデル線分</returns>
        public static ModelCurve CreateModelLine(UIApplication uiApp, XYZ pt0, XYZ pt1, Color color)
        {
            Document dbDoc = uiApp.ActiveUIDocument.Document;
            // pt0 and pt1 must differ, otherwise the direction has no length to normalize.
            XYZ dir = (pt1 - pt0).Normalize();
            // The sketch plane must contain the line, so its normal is taken perpendicular to the
            // direction. Crossing with Z is used unless the line is nearly vertical (|dir.Z| ≥
            // 0.9), when X is used so the cross product does not shrink toward zero.
            XYZ normal = Math.Abs(dir.Z) < 0.9 ? dir.CrossProduct(XYZ.BasisZ).Normalize() : dir.CrossProduct(XYZ.BasisX).Normalize();
            // A new sketch plane is created for every line drawn.
            SketchPlane plane = SketchPlane.Create(dbDoc, Plane.CreateByNormalAndOrigin(normal, pt0));
            ModelCurve curve = dbDoc.Create.NewModelCurve(Line.CreateBound(pt0, pt1), plane);
            if (color != null)
            {
                // The color applies to the active view only, and only the line color is set
                // because no fill pattern is passed.
                SetFamilyColor(uiApp.ActiveUIDocument.ActiveView, curve.Id, color, ElementId.InvalidElementId);
            }
            return curve;
        }

        /// <summary>
        /// 値を入れ替える
        /// </summary>
        public static void Swap<T>(ref T a, ref T b)
        {
            T tmp = a;
            a = b;
            b = tmp;
        }

        /// <summary>
        /// 要素の重量(共有パラメータ Weight)の合計を取得する
        /// </summary>
        /// <param name="elemIds">要素IDリスト</param>
        /// <param name="dbDoc">ドキュメント</param>
        /// <returns>重量の合計(パラメータのない要素は数えない)</returns>
        public static double GetAllWeightParameter(IList<ElementId> elemIds, Document dbDoc)
        {
            double dTotal = 0.0;
            // Ids with no element, or whose Weight parameter lookup returns nonzero, are skipped
            // rather than counted as zero.
            foreach (ElementId id in elemIds)
            {
                Element elem = dbDoc.GetElement(id);
                Parameter param;
                if (elem == null || RvSharedParameter.Instance.GetParameter(elem, RvSharedParameter.ParameterKey.Weight, out param) != 0)
                {
                    continue;
                }
                if (param.StorageType == StorageType.Double)
                {
                    // Double values are summed as stored, in Revit's internal units.
                    dTotal += param.AsDouble();
                }
                else if (param.StorageType == StorageType.String)
                {
                    double dValue;
                    // Text values must parse in the invariant culture, so "12.5" is added but
                    // "12,5" or empty text is ignored.
                    if (double.TryParse(param.AsString(), NumberStyles.Float, CultureInfo.InvariantCulture, out dValue))
                    {
                        dTotal += dValue;
                    }
                }
            }
            return dTotal;
        }

        /// <summary>
        /// グループボックスの見出しチェックボックスに合わせて、グループ内の項目を有効／無効(折りたたみ)にする
        /// </summary>
        /// <param name="chkGroup">グループの見出しチェックボックス(グループボックス内に置かれる)</param>
        /// <param name="grpBox">グループボックス</param>
        public static void ManageCheckGroupBox(System.Windows.Forms.CheckBox chkGroup, System.Windows.Forms.GroupBox grpBox)
        {
            // 見出しのチェックボックス自体は常に操作できるようにし、それ以外の項目だけを切り替える
            foreach (System.Windows.Forms.Control ctrl in grpBox.Controls)
            {
                if (ctrl == chkGroup)
                {
                    continue;
                }
                // Unchecking the heading disables every other control in the group, nested
                // containers included.
                ctrl.Enabled = chkGroup.Checked;
            }
        }

        /// <summary>
        /// 画面の拡大率(96dpiを1.0とする)を取得する
        /// </summary>
        /// <returns>拡大率</returns>
        public static double GetWindowDpiScale()
        {
            // FromHwnd(IntPtr.Zero) gives the screen's graphics, so the scale is the screen DPI,
            // e.g. 144 dpi gives 1.5.
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
            {
                return g.DpiX / 96.0;
            }
        }

        /// <summary>
        /// 入力文字列を数値にし、範囲内か判定する
        /// </summary>
        /// <param name="dVal">[out]数値(数値でない場合0)</param>
        /// <param name="sText">入力文字列</param>
        /// <param name="dMin">最小値</param>
        /// <param name="dMax">最大値</param>
        /// <returns>数値で最小値～最大値の範囲内の場合true</returns>
        public static bool GetInputDouble(out double dVal, string sText, double dMin, double dMax)
        {
            // Parsing uses the current culture, and any text that fails to parse gives 0 and
            // false.
            if (!double.TryParse(sText, out dVal))
            {
                dVal = 0.0;
                return false;
            }
            // The bounds are inclusive, and a number outside them still comes back in dVal with
            // false. Example: "12.5" in 0 to 100 is true.
            return dVal >= dMin && dVal <= dMax;
        }

        /// <summary>
        /// テキストボックスに入力されたキーが数値の入力として使えるか判定する(KeyPressイベント用)
        /// </summary>
        /// <param name="sender">テキストボックス</param>
        /// <param name="e">KeyPressイベントの引数</param>
        /// <param name="bInteger">整数のみ(小数点を使えない)の場合true</param>
        /// <param name="bMinus">負の値(先頭の「-」)を使える場合true</param>
        /// <returns>使えるキー(数字・制御キー・小数点・符号)の場合true</returns>
        public static bool CheckKeyPressNumbers(object sender, System.Windows.Forms.KeyPressEventArgs e, bool bInteger, bool bMinus)
        {
            // Digits and control keys such as Backspace are always accepted.
            if (char.IsControl(e.KeyChar) || (e.KeyChar >= '0' && e.KeyChar <= '9'))
            {
                return true;
            }
            // 選択範囲は入力で置き換わるので、残る文字列で小数点・符号の有無を判定する
            System.Windows.Forms.TextBoxBase txt = sender as System.Windows.Forms.TextBoxBase;
            // Example: with "-1.5" fully selected, sRest is empty, so typing "-" or "." is allowed
            // again.
            string sRest = (txt == null) ? string.Empty : txt.Text.Remove(txt.SelectionStart, txt.SelectionLength);
            if (e.KeyChar == '.')
            {
                // A decimal point is allowed only in non-integer mode and only when none remains
                // in the text.
                return !bInteger && !sRest.Contains(".");
            }
            if (e.KeyChar == '-')
            {
                // A minus is allowed only when enabled, not already present, and typed at the
                // start. A sender that is not a TextBoxBase skips the position check.
                return bMinus && !sRest.Contains("-") && (txt == null || txt.SelectionStart == 0);
            }
            // The result only classifies the key; the caller must set e.Handled to actually block
            // it.
            return false;
        }

        /// <summary>
        /// 文字列末尾の連番(数字)を削除する
        /// 例: アセンブリタイプ名 "GJ12" → プレフィックス "GJ"
        /// </summary>
        /// <param name="sName">名称</param>
        /// <returns>末尾の数字を除いた名称(nullの場合は空文字)</returns>
        public static string DeleteNumberString(string sName)
        {
            if (string.IsNullOrEmpty(sName))
            {
                return string.Empty;
            }
            int nEnd = sName.Length;
            // Only ASCII digits at the end are removed. "GJ12" gives "GJ", "A1B2" gives "A1B", and
            // "123" gives an empty string.
            while (nEnd > 0 && sName[nEnd - 1] >= '0' && sName[nEnd - 1] <= '9')
            {
                nEnd--;
            }
            return sName.Substring(0, nEnd);
        }

        /// <summary>
        /// 特殊部材用途のインスタンスパラメータ名
        /// </summary>
        private static readonly string BuzaiUseParamName = "部材用途";

        /// <summary>
        /// 特殊部材用途(インスタンスパラメータ「部材用途」、複数はカンマ区切り)に用途が設定されているか判定する
        /// </summary>
        /// <param name="inst">ファミリインスタンス</param>
        /// <param name="sUse">用途(SteelCommonConst.SharedParamValue.BUZAI_USE_～)</param>
        /// <returns>設定されている場合true</returns>
        public static bool IsParamInstanceBuzaiUse(FamilyInstance inst, string sUse)
        {
            if (inst == null || string.IsNullOrEmpty(sUse))
            {
                return false;
            }
            Parameter param = GetFamilyParameter(inst, BuzaiUseParamName);
            if (param == null || param.StorageType != StorageType.String)
            {
                return false;
            }
            // Entries are compared whole after trimming, so "A, B" contains "B" but not "A, B".
            return SplitBuzaiUse(param.AsString()).Contains(sUse);
        }

        /// <summary>
        /// 特殊部材用途に用途を追加／削除する
        /// </summary>
        /// <param name="inst">ファミリインスタンス</param>
        /// <param name="sUse">用途(SteelCommonConst.SharedParamValue.BUZAI_USE_～)</param>
        /// <param name="bDelete">削除する場合true、追加する場合false</param>
        /// <returns>0:変更した 1:変更不要(追加済み・未設定)又は属性(パラメータ)が存在しない -1:エラーで更新失敗</returns>
        public static int SetParamInstanceBuzaiUse(FamilyInstance inst, string sUse, bool bDelete)
        {
            Parameter param = GetFamilyParameter(inst, BuzaiUseParamName);
            if (param == null || param.StorageType != StorageType.String)
            {
                // A missing or non-text parameter returns 1, the same code as "nothing to change".
                return 1;
            }
            List<string> uses = SplitBuzaiUse(param.AsString());
            // Adding an entry already present, or deleting one that is absent, returns 1 without
            // writing.
            if (uses.Contains(sUse) != bDelete)
            {
                return 1;
            }
            if (bDelete)
            {
                // Only the first matching entry is removed.
                uses.Remove(sUse);
            }
            else
            {
                uses.Add(sUse);
            }
            // The list is rejoined with "," and no spaces, so blanks and empty entries from the
            // old text disappear on write.
            return SetParameterValue(param, string.Join(",", uses)) ? 0 : -1;
        }

        /// <summary>
        /// 特殊部材用途の値を用途毎に分ける
        /// </summary>
        private static List<string> SplitBuzaiUse(string sValue)
        {
            if (string.IsNullOrEmpty(sValue))
            {
                return new List<string>();
            }
            // Example: " A,,B " gives ["A", "B"]; empty or null text gives an empty list.
            return sValue.Split(',').Select(s => s.Trim()).Where(s => s.Length > 0).ToList();
        }

        /// <summary>
        /// アセンブリタイプ名の「プレフィックス＋連番」から、次に付ける連番を取得する
        /// 例: GJ1, GJ3 がある場合 GJ は 4、ない場合は 1
        /// </summary>
        /// <param name="dbDoc">ドキュメント</param>
        /// <param name="assembTypeIds">アセンブリタイプのIDリスト</param>
        /// <param name="sPrefix">プレフィックス</param>
        /// <returns>次に付ける連番(プレフィックスが空の場合は0)</returns>
        public static int GetAssemblyPrefixLastNumbers(Document dbDoc, ICollection<ElementId> assembTypeIds, string sPrefix)
        {
            if (string.IsNullOrEmpty(sPrefix))
            {
                return 0;
            }
            int nLast = 0;
            foreach (ElementId id in assembTypeIds)
            {
                Element elem = dbDoc.GetElement(id);
                // The prefix comparison is ordinal and case-sensitive, so "gj1" does not count
                // toward "GJ".
                if (elem == null || elem.Name == null || !elem.Name.StartsWith(sPrefix, StringComparison.Ordinal))
                {
                    continue;
                }
                string sNum = elem.Name.Substring(sPrefix.Length);
                int nNum;
                // Only names whose whole remainder is digits count. For GJ1, GJ3, GJX and GJ3A,
                // the highest is 3 and 4 is returned; gaps are not reused.
                if (sNum.Length > 0 && sNum.All(c => c >= '0' && c <= '9') && int.TryParse(sNum, out nNum) && nNum > nLast)
                {
                    nLast = nNum;
                }
            }
            // With no matching names nLast stays 0, so numbering starts at 1.
            return nLast + 1;
        }
    }
}
