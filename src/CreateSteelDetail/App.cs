/*
 * Implements the add-in's Revit external application. At startup it checks that the native
 * licensing DLL can be called, derives the assembly folder into m_staPath, builds the ribbon tab
 * and panel (with a title that may include a line fetched over HTTP), runs the skeleton-data
 * helper process, and subscribes to view, document and dialog events. The event handlers cache the
 * UIApplication and keep the ribbon button captions in step with the data stored in the active
 * document; in auto mode they unsubscribe after their first call, post the SteelDetail command,
 * and answer dialogs without user input. Separate methods log in to and out of a network license,
 * run external updater checks gated by registry dates, and turn command-line arguments into fields
 * and SteelDetailOption settings.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Text;
using System.Reflection;
using System.Diagnostics;
using System.Timers;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Win32;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.DB.Events;
using RvCommon;
using RvGeom;
using RvSteel;
using View = Autodesk.Revit.DB.View;


namespace CreateSteelDetail

{
    /// <summary>
    /// Autodesk.Revit.UI.IExternalApplication の実装
	/// Revitアドインの入り口クラス
    /// </summary>
    public partial class App : IExternalApplication
    {
        /// <summary>
        /// Revit creates the instance itself; all setup happens in OnStartup.
        /// </summary>
        public App()
        {

        }

        public static App thisApp = null;								//!< このクラスのインスタンスへの参照

        /// <summary>
        /// Location is the full path including the file name; OnStartup strips the file name to
        /// build m_staPath.
        /// </summary>
        public static string m_staAssemblyPath = Assembly.GetExecutingAssembly().Location;  //!< 当アセンブリのフルパス
        public static string m_strRevitVer = CreateSteelDetail.Properties.Resources.ADDINS_REVIT_VERSION;                       //!< サポートするRevitのバージョン
        /// <summary>
        /// Always ends with a backslash; for an assembly at X\Y\A.dll it becomes X\Y\.
        /// </summary>
        public static string m_staPath;                                 //!< 当アセンブリの入っているフォルダのフルパス
        public static readonly string HelpFileName = CreateSteelDetail.Properties.Resources.ADDINS_HELP_FILE;    //!< ヘルプファイル名
        /// <summary>
        /// One shared client is reused for the panel-title request in GetRibbonPanelName.
        /// </summary>
        public static HttpClient client = new HttpClient();

        private RvProgressBar m_prgBar;                                 //!< プロセスバーウィンドウのインスタンスへの参照
        public RvProgressBar ProgressBar { get { return m_prgBar; } }   //!< プロセスバーウィンドウのインスタンスへの参照
        private UIControlledApplication m_uica;                         //!< Revitアプリケーションへの参照
        public UIControlledApplication UIca { get { return m_uica; } }  //!< Revitアプリケーションへの参照
        /// <summary>
        /// Set from the sender of the first ViewActivated event and null until then, so the
        /// DocumentOpened and DocumentChanged handlers do nothing before a view has been activated.
        /// </summary>
        private UIApplication m_uiapp;                                  //!< Revitアプリケーションへの参照
        public bool m_bTrace;											//!< テストメニューを表示する場合にtrueを設定
        /// <summary>
        /// Set after a successful login and cleared by LogoutNetHASP, so repeated LoginNetHASP
        /// calls do not log in twice.
        /// </summary>
        private bool m_bNetHaspLogin;                                    //!< ネットHASPログイン済みにtrue
        /// <summary>
        /// Parsed from the Feature_Revit entry of HASPID_Feature.dat in LoginNetHASP.
        /// </summary>
        public uint  m_nHaspFeatureID;                                  //!< HASPフィーチャID
        /// <summary>
        /// Filled at startup from winhasp_HLtype2 and forced to 2 after a successful network login.
        /// </summary>
        public  int  m_nHaspHLType = -1;                                //!< HASP HLTYPE（-1：Init中 0:ドライバなし 1:ドライバあり(HIDハードキーは見えない) 2:ドライバあり(HIDハードキーが見える)）
        /// <summary>
        /// Set by the "-auto" command-line argument in GetCommandlineOption; it decides which
        /// handlers unsubscribe themselves and whether dialogs are answered automatically.
        /// </summary>
        public bool m_bAuto;											//!< 自動実験実行の場合はtrueが設定される

        /// <summary>
        /// The native feature-info call fills this struct through a pointer, so the field order and
        /// types must stay as they are; four 32-bit ints make Marshal.SizeOf return 16.
        /// </summary>
        private struct FEATURE_INFO
        {
            public int id;
            public int maxlogins;
            public int currentlogins;
            public int filler;
        };

        /// <summary>
        /// P/Invoke entry points are resolved on first call, so the first call in OnStartup is what
        /// reveals a missing DLL or entry point.
        /// </summary>
        internal static class NativeMethods
        {
            [DllImport("HASP_ACCESS_x64.dll", CharSet = CharSet.Ansi)]
            public static extern int winhaspLDK_login_global(uint nHspFeatureID);

            [DllImport("HASP_ACCESS_x64.dll", CharSet = CharSet.Ansi)]
            public static extern int winhaspLDK_logout_global();

            [DllImport("HASP_ACCESS_x64.dll", CharSet = CharSet.Ansi)]
            public static extern int winhasp_HLtype2();

            [DllImport("HASP_ACCESS_x64.dll", CharSet = CharSet.Ansi)]
            public static extern void winhasp_SetGlobalFeatureID(int nHspFeatureID);

            [DllImport("HASP_ACCESS_x64.dll", CharSet = CharSet.Ansi)]
            public static extern int winhaspLDK_get_featureinfo(int nHFID, IntPtr pInfo);
        }

        /// <summary>
        /// Autodesk.Revit.UI.IExternalApplication の実装
		/// Revit起動時のHook関数
		/// 初期化処理
        /// </summary>
        /// <param name="application">Revitのメインクラスのインスタンス</param>
        /// <returns>処理結果</returns>
        public Result OnStartup(UIControlledApplication application) // Revit起動時のHook関数
        {
            //Shift_JISなどのコードページを扱うのに必要
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);

            // Resetting ActiveDoc makes the first ViewActivated event treat its document as new,
            // which also reloads the mapping label from XML.
            ActiveDoc = null;

            m_staPath = "";
            // Every split part except the last (the file name) is re-joined with a trailing
            // backslash.
            string[] strAryPath = m_staAssemblyPath.Split('\\');

            for (int i = 0; i < strAryPath.Length - 1; i++)
            {
                m_staPath += strAryPath[i] + "\\";
            }

            // Any exception from this first native call, such as a missing DLL, ends startup with
            // Failed before any ribbon item or event handler is set up.
            try
            {
                //Hasp関数がDLLに正常にリンクできるかを判定する為
                m_nHaspHLType = NativeMethods.winhasp_HLtype2();
            }
            catch
            {
                RvMessageBox.Error("[" + m_staPath + "]フォルダ内にHASP_ACCESS_x64.DLLが見つかりませんでした。");
                return Result.Failed;
            }

            // Only the presence of this file in the assembly folder matters; its contents are
            // never read.
            if (File.Exists(Path.Combine(m_staPath, "pelleto.trc")) == true)
            {
                m_bTrace = true;
            }

            // The tab may already have been created by another add-in that uses the same name, and
            // a second tab with that name would be rejected.
            if (RvCommonFuncs.IsTabNameUsed(RvCommonFuncs.AppTabName) == false)
            {
                application.CreateRibbonTab(RvCommonFuncs.AppTabName);
            }

            // GetRibbonPanelName may make a blocking HTTP request, so startup waits for it here.
            RibbonPanel panel = (RibbonPanel)application.CreateRibbonPanel(RvCommonFuncs.AppTabName, GetRibbonPanelName());

            if (m_bTrace == true)
            {
                AddCmdTestMenu(panel);
                panel.AddSeparator();
            }
            RibbonMenuNew(panel, application);

            // InitSkeltonExec waits for the helper process to exit; its Result is ignored, so
            // startup goes on even when the helper fails or cannot be started.
            InitSkeltonExec();

            // Stored before the handlers are registered because the ViewActivated and
            // DocumentOpened handlers use m_uica to unsubscribe themselves.
            m_uica = application;
            application.ViewActivated += new EventHandler<ViewActivatedEventArgs>(Application_ViewActivated);
            application.ControlledApplication.DocumentOpened += new EventHandler<DocumentOpenedEventArgs>(ControlledApplication_DocumentOpened);

            // m_bAuto must already be set at this point, since the dialog handler is subscribed
            // only in auto mode.
            if (m_bAuto == true)
            {
                application.DialogBoxShowing += new EventHandler<DialogBoxShowingEventArgs>(Application_DialogBoxShowing);
            }

            application.ControlledApplication.DocumentChanged += new EventHandler<DocumentChangedEventArgs>(ControlledApplication_DocumentChanged);

            return Result.Succeeded;
        }

        /// <summary>
        /// Autodesk.Revit.UI.IExternalApplication の実装
		/// Revit終了時のHook関数
		/// Revit終了処理
        /// </summary>
        /// <param name="application">Revitのメインクラスのインスタンス</param>
        /// <returns>処理結果</returns>
        public Result OnShutdown(UIControlledApplication application) // Revit終了時のHook関数
        {
            // Closes the progress window if it is still visible when Revit shuts down.
            if (ProgressBar != null && ProgressBar.Visible == true)
            {
                ProgressBar.End();
            }
            return Result.Succeeded;
        }

        /// <summary>
        /// すてるTON 公式HPニュースのタイトルを取得し
        /// リボンパネル名に設定する
        /// </summary>
        /// <returns>リボンパネル名</returns>
        private string GetRibbonPanelName()
        {
            // The name is cached after the first call, so later callers such as the DocumentOpened
            // handler get exactly the panel name created at startup without another request.
            string sPanelName = m_sPanelName;
            if (!string.IsNullOrEmpty(sPanelName))
            {
                return sPanelName;
            }

            Version ver = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;

            // The Revit version resource is inserted into the URL format string; an empty result
            // skips the request entirely.
            string strPanelUrl = string.Format(Properties.Resources.ADDINS_PANEL_NEWS_URL, Properties.Resources.ADDINS_REVIT_VERSION);
            string newsTitle = string.Empty;
            if (strPanelUrl != "")
            {
              try
              {
                if (client != null)
                {
                  // Reading .Result blocks until the download finishes; any network failure is
                  // raised as an exception and caught below, leaving newsTitle empty so the plain
                  // title is used.
                  using (Task<Stream> streamTask = client.GetStreamAsync(strPanelUrl))
                  {
                    if (streamTask != null && streamTask.Result != null)
                    {
                      // Decoding Shift_JIS depends on the code-page provider registered at the top
                      // of OnStartup.
                      StreamReader reader = new StreamReader(streamTask.Result, Encoding.GetEncoding("Shift_JIS"));
                      if (reader != null)
                      {
                        //URLで指定したファイルを読み込む
                        string title = reader.ReadLine();
                        // Only the first line is used; a title "ABC" becomes a full-width space
                        // followed by "[ABC]", which is appended to the panel name.
                        if (!String.IsNullOrEmpty(title))
                        {
                          //一行目を取得、取得できないときは「なし」
                          newsTitle = "　[" + title + "]";
                        }
                        reader.Close();
                      }
                      streamTask.Result.Close();
                    }
                  }
                }
              }
              catch (Exception)
              {
                newsTitle = string.Empty;
              }
            }

            // In trace mode the assembly's Major.Minor version is added, e.g. version 2.3 gives
            // the base title followed by " 2.3".
            if (this.m_bTrace == true)
            {
                sPanelName = RvCommonFuncs.RibbonMenuUnderTitle + " " + ver.Major.ToString() + "." + ver.Minor.ToString();
            }
            else
            {
                sPanelName = RvCommonFuncs.RibbonMenuUnderTitle;
            }
            sPanelName = sPanelName + newsTitle;
            m_sPanelName = sPanelName;
            return sPanelName;
        }

        private string m_sPanelName = string.Empty;                     //!< ボタンリボンパネル名

        /// <summary>
        /// アップデートの有無を確認し、
        /// 必要に応じてアップデート通知ダイアログを表示する。
        /// </summary>
        private void DispUpdateInfo()
        {
            // bAddin and bTon report whether the add-in or the drawing tools have an update; the
            // dialog appears only when at least one is true.
            bool bAddin;
            bool bTon;

            //iniファイルの指定情報を所得する。
            SteelSystemCommon xmlFile = SteelSystemCommon.Instance;
            xmlFile.LoadXml(m_staPath);
            int		 npopflg;

            // A missing or non-numeric UPDATE_POPUP value is treated as 1, meaning checks are
            // enabled; 0 is written when the user opts out.
            if (int.TryParse(xmlFile.GetParamValue(SteelSystemCommon.ParamKey.UPDATE_POPUP), out npopflg) == false)
            {
                npopflg = 1;
            }

            //アップデートが必要かどうか確認
            bAddin = bTon = false;
            if (npopflg == 1)
            {
                CheckUpdate(out bAddin, out bTon);
            }

            //アップデートが必要なとき
            if (bAddin == true || bTon == true) {
                bool bPopDlg = true, bChkDate = true;

                //チェック制御(各レジストリの日付が今日を過ぎてたら最新情報を確認する)
                DateTime dt;
                DateTime today = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
                // Encodes today as year*10000 + month*100 + day, an eight-digit integer that
                // compares in calendar order.
                int tdate = today.Year * 10000 + today.Month * 100 + today.Day;
                
                // CreateSubKey opens the key or creates it, so on first use GetValue returns null
                // and the popup stays enabled.
                var subkey = Registry.CurrentUser.CreateSubKey(@"Software\Pelleto\SkeletonForRevit");                               //レジストリパス
                // The value name includes the supported Revit version, so each version keeps its
                // own last-shown date.
                string strDate = (string)subkey.GetValue("LastUpdateCheckDate" + App.m_strRevitVer);
                if (strDate != null)
                {
                    // A stored date of today or later suppresses the popup; an unparseable value
                    // leaves it enabled.
                    if (DateTime.TryParse(strDate, out dt) && dt >= today)
                    {
                        bPopDlg = false;
                    }
                }

                var settingKey = Registry.CurrentUser.CreateSubKey(@"Software\Pelleto\すけるＴＯＮ\SfxManager\Setting");                               //レジストリパス
                object obj = settingKey.GetValue("LastUpdateCheck");
                if (obj != null)
                {
                    // The second record stores the last check as the same integer form as tdate,
                    // so today's or a later value clears bChkDate.
                    if ((int)obj >= tdate)
                    {
                        bChkDate = false;
                    }
                }

                // The dialog is shown when either record is older than today.
                if (bPopDlg | bChkDate)
                {
                    RvWindowHandle revitWindow = RvCommonFuncs.GetRevitWindowHandle();
                    UpdateMessageBox msg = new UpdateMessageBox(bAddin, bTon, m_staPath);
                    msg.ShowDialog(revitWindow);
                    // Opting out writes 0 to UPDATE_POPUP, so later calls skip CheckUpdate at the
                    // flag test above.
                    if (msg.IsNonPopUp == true)
                    {
                        // ポップアップしない設定
                        xmlFile.SaveParam(m_staPath, SteelSystemCommon.ParamKey.UPDATE_POPUP, SteelSystemCommon.SectionName.Common, 0);
                    }
                }

                // Only the records that were stale are rewritten, so a later call on the same day
                // finds them current.
                strDate = DateTime.Now.ToShortDateString();
                if (bPopDlg)
                {
                    subkey.SetValue("LastUpdateCheckDate" + App.m_strRevitVer, strDate);
                }
                if (bChkDate)
                {
                    settingKey.SetValue("LastUpdateCheck", tdate);
                }
            }
        }

        /// <summary>
        /// 新バージョンが登録されたか確認
        /// </summary>
        /// <param name="isAddin">本体が新バージョンになっていた場合trueが返る</param>
        /// <param name="isTon">ライブラリが新バージョンになっていた場合trueが返る</param>
        private void CheckUpdate(out bool isAddin, out bool isTon)
        {
            // isAddin or isTon is set only when ExecProcess returns true and the updater's exit
            // code is positive; zero or negative means no update.
            int exitCode;
            string sBuff;

            isAddin = false;
            isTon = false;

            //本体アップデート確認
            if (RvCommonFuncs.ExecProcess(Path.Combine(m_staPath, "SfxUpdate.exe"), "-REVIT -CHECK", m_staPath, out exitCode, true))
            {
                if (0 < exitCode)
                {
                    isAddin = true;
                }
            }

            //作図ツールアップデート確認
            int nSpath = SteelCommonFuncs.GetSfxPath(out sBuff, null, false);
            // A negative status means no tool path was found, so the drawing-tool check is
            // skipped; the Init status first calls SetFamilyPath.
            if (0 <= nSpath)
            {
                if (nSpath == (int)SteelCommonFuncs.enSpath.Init)
                {
                    SteelCommonFuncs.SetFamilyPath(m_bTrace);
                }

                string toolPath = Path.Combine(sBuff, "tool");

                if (RvCommonFuncs.ExecProcess(Path.Combine(toolPath, "SfxUpdate.exe"), "-CHECK", toolPath, out exitCode, true))
                {
                    if (0 < exitCode)
                    {
                        isTon = true;
                    }
                }
            }
            return;
        }

        private void GetCommandlineOption()
        {
            // These are Revit's own command-line arguments, the first of which is the executable
            // path.
            string[]    sCmdLine = Environment.GetCommandLineArgs();
            if (sCmdLine == null)
            {
                return;
            }

            foreach (string sData in sCmdLine)
            {
                // Each argument is tested against the rules in order and the first match wins via
                // continue, with case-insensitive comparisons. "-auto" must match exactly; "inpX"
                // and "SteelDefineX" are stored whole; "masterX", "-CSTX" and "-CBRX" are stored
                // with the prefix removed, e.g. "-CSTabc" gives "abc". Each length test is
                // strictly greater than the prefix length, so a bare "inp" or "-CST" is ignored.
                if (string.Compare(sData, "-auto", true) == 0)
                {
                    m_bAuto = true;
                    continue;
                }
                if (sData.Length > 3)
                {
                    if(string.Compare(sData.Substring(0, 3), "inp", true) == 0)
                    {
                        m_InpName = sData;
                        continue;
                    }
                }
                if (sData.Length > 6)
                {
                    if (string.Compare(sData.Substring(0, 6), "master", true) == 0)
                    {
                        m_MasCode = sData.Substring(6);
                        continue;
                    }
                }
                if (sData.Length > 11)
                {
                    if (string.Compare(sData.Substring(0, 11), "SteelDefine", true) == 0)
                    {
                        m_SteelDefine = sData;
                        continue;
                    }
                }

                if (sData.Length > 4)
                {
                    if (string.Compare(sData.Substring(0, 4), "-CST", true) == 0)
                    {
                        m_sImportCST = sData.Substring(4);
                        continue;
                    }
                }
                if (sData.Length > 4)
                {
                    if (string.Compare(sData.Substring(0, 4), "-CBR", true) == 0)
                    {
                        m_sImportCBR = sData.Substring(4);
                        continue;
                    }
                }


                // Exact option names set the shared SteelDetailOption instance directly.
                if (string.Compare(sData, "OptAnalyNon", true) == 0)
                {
                    SteelDetailOption.Instance.AutoAnalysis = false;
                    continue;
                }
                if (string.Compare(sData, "OptBoltNon", true) == 0)
                {
                    SteelDetailOption.Instance.JointBolt = SteelDetailOption.enJointBolt.BoltNone;
                    continue;
                }
                if (string.Compare(sData, "OptBoltFam", true) == 0)
                {
                    SteelDetailOption.Instance.JointBolt = SteelDetailOption.enJointBolt.BoltFamily;
                    continue;
                }


                // The three analysis switches each set AnalysisMode, so when several are given the
                // last one on the command line wins.
                if (string.Compare(sData, "-AnalysisOrig", true) == 0)
                {
                    SteelDetailOption.Instance.AnalysisMode = (int)SteelDetailOption.enAnalysis.Original;
                    continue;

                }
                if (string.Compare(sData, "-AnalysisRegen", true) == 0)
                {
                    SteelDetailOption.Instance.AnalysisMode = (int)SteelDetailOption.enAnalysis.Regen;
					continue;

				}
                if (string.Compare(sData, "-AnalysisNoRegen", true) == 0)
                {
                    SteelDetailOption.Instance.AnalysisMode = (int)SteelDetailOption.enAnalysis.NoRegen;
					continue;

                }
            }
        }

		/// <summary>
        /// HASPライセンスにログインする
		/// </summary>
        /// <param name="bCmdCheck">エラーが発生した場合にエラーメッセージ表示する場合にtrueを設定</param>
		/// <returns>処理結果(0の場合正常終了)</returns>
		public int LoginNetHASP(bool bCmdCheck = false)
		{
            // The method also returns 0 when already logged in, when no tool path is found, or
            // when Feature_Revit cannot be parsed; only a failed login call gives a non-zero
            // result.
            int nResult = 0;

            if (m_bNetHaspLogin == false)
            {
                string sPath;
                int nSpath = SteelCommonFuncs.GetSfxPath(out sPath, null, true);
                if (nSpath >= 0)
                {
                    string sFile = Path.Combine(sPath, "HASPID_Feature.dat");
                    StringBuilder sInfo1 = new StringBuilder(1024);
                    // HASPID_Feature.dat is read as an INI file, and a missing entry yields an
                    // empty string that fails the TryParse below.
                    RvIniFile.NativeMethods.GetPrivateProfileString("ID_Feature", "Feature_Revit", "", sInfo1, (uint)sInfo1.Capacity, sFile);
                    if (uint.TryParse(sInfo1.ToString(), out m_nHaspFeatureID))
                    {
                        nResult = NativeMethods.winhaspLDK_login_global(m_nHaspFeatureID);
                        if (nResult == 0)
                        {
                            // After a successful login, later calls return 0 at once until
                            // LogoutNetHASP clears the flag.
                            m_bNetHaspLogin = true;
                            m_nHaspHLType = 2;
                        }
                        else
                        {
                            // Error text is shown only on request; otherwise the caller gets just
                            // the numeric code.
                            if (bCmdCheck == true)
                            {
                                sInfo1.Clear();
                                switch (nResult)
                                {
                                case 31:	// LDKERR_FEATURE_NOT_FOUND
                                    sInfo1.Append("サーバーへのloginに失敗しました。\n指定したプロテクトＩＤに接続できません。\nプロテクトＩＤ又はHASPキーを確認して下さい");
                                    break;
                                case  7:	// LDKERR_ACCESSDENIED プロテクトキーが見つからないエラー
                                case 22:	// LDKERR_NO_LICENSE
                                    sInfo1.Append("サーバーへのloginに失敗しました。\nHASPキーが見つかりません。");
                                    break;
                                case 11:	// LDKERR_UNSUPPORTED_VERSION
                                    sInfo1.Append("サーバーへのloginに失敗しました。\n古いドライバがインストールされています。");
                                    break;
                                case 14:	// LDKERR_NO_DRIVER
                                    sInfo1.Append("サーバーへのloginに失敗しました。\nドライバがインストールされていません。");
                                    break;
                                case 38:	// LDKERR_LOGIN_LIMIT
                                    {
                                        // 最大接続数取得
                                        string sLicences = "";
                                        FEATURE_INFO feaInfo = new FEATURE_INFO();
                                        // An unmanaged buffer the size of the struct is filled by
                                        // the native call and copied back, and it is freed whether
                                        // or not the call succeeded.
                                        IntPtr ptrFeatureInfo = Marshal.AllocCoTaskMem(Marshal.SizeOf(feaInfo));
                                        if (0 == NativeMethods.winhaspLDK_get_featureinfo((int)m_nHaspFeatureID, ptrFeatureInfo))
                                        {
                                            feaInfo = (FEATURE_INFO)Marshal.PtrToStructure(ptrFeatureInfo, feaInfo.GetType());
                                            // The custom format "[0]" keeps the brackets as
                                            // literals, so 5 becomes "[5]"; if the call fails the
                                            // count stays empty in the message.
                                            sLicences = feaInfo.maxlogins.ToString("[0]");
                                        }
                                        Marshal.FreeCoTaskMem(ptrFeatureInfo);
                                        sInfo1.AppendFormat("ネットワークライセンスの取得に失敗しました。\n現在の接続数が最大接続数{0}に達しました。[ﾌｨｰﾁｬID:{1}]", sLicences, m_nHaspFeatureID);
                                    }
                                    break;
                                default:
                                    sInfo1.AppendFormat("サーバーへのloginに失敗しました。[{0}]", nResult);
                                    break;
                                }
                                RvMessageBox.Error(sInfo1.ToString());
                            }
                        }
                    }
                    else
                    {
                        sInfo1.Clear();
                        // When Feature_Revit is unusable, the general Feature entry is read to
                        // explain a wrong installation; only two specific product IDs produce a
                        // message, and any other value silently returns 0.
                        RvIniFile.NativeMethods.GetPrivateProfileString("ID_Feature", "Feature", "", sInfo1, (uint)sInfo1.Capacity, sFile);
                        uint nPID = 0;
                        if (uint.TryParse(sInfo1.ToString(), out nPID))
                        {
                            sInfo1.Clear();
                            if (nPID == 857) {
                                sInfo1.Append("「すけるTON for Revit」ではなく\n「すけるTON」のネットワークライセンス使用設定で\nインストールされています。\n「すけるTON for Revit」のインストールCD/DVDから\nネットワークライセンス使用版のプロダクトID[7494]を使用して\n再インストールしてください。");
                                RvMessageBox.Error(sInfo1.ToString());
							}
							else if(nPID == 3172){

								sInfo1.Append("「すけるTON for Revit」の\nネットワークライセンス使用設定が\n正常に行われていません。\n「すけるTON for Revit」のインストールCD/DVDから\nネットワークライセンス使用版のプロダクトID[7494]を使用して\n再インストールしてください。");

								RvMessageBox.Error(sInfo1.ToString());
							}
						}
					}
                    // SetFamilyPath runs for the Init status whatever the login result was.
                    if (nSpath == (int)SteelCommonFuncs.enSpath.Init)
                    {
                        SteelCommonFuncs.SetFamilyPath(m_bTrace);
                    }
                }
            }
            return nResult;
		}

		/// <summary>
        /// HASPライセンスにログアウトする
		/// </summary>
		public void LogoutNetHASP()
		{
            // Logout is skipped unless a login succeeded, and the flag is cleared so a later
            // LoginNetHASP logs in again.
            if (m_bNetHaspLogin == true)
            {
                NativeMethods.winhaspLDK_logout_global();
                m_bNetHaspLogin = false;
            }
        }

        /// <summary>
        /// 骨データ作成マクロ(SFXManager.exe)の存在確認及び実行
        /// </summary>
        /// <returns>処理結果</returns>
        public Result InitSkeltonExec()
        {
            string strSkeltonPath;
            // A negative status means the tool folder was not found, so the helper is never
            // started and Failed is returned.
            int nSpathStatus = SteelCommonFuncs.GetSfxPath(out strSkeltonPath, null, true);
            if (nSpathStatus < 0)
            {
                return Result.Failed;
            }

            if (nSpathStatus == (int)SteelCommonFuncs.enSpath.Init)
            {
                SteelCommonFuncs.SetFamilyPath(m_bTrace);
            }

            string strSkeletonArg = SteelCommonConst.CadToKey.CMD_COMMON_ARG; //骨データ作成マクロ(SFXManager.exe)のオプション引数

			// 骨データ作成の起動情報取得
			string strSkeletonExePath;
			string strSkeletonToolPath;
			ProcessStartInfo skeltonProcessInfo = this.GetSkeltonProsess(
				strSkeltonPath, strSkeletonArg, out strSkeletonExePath, out strSkeletonToolPath);

			Result retIExtCmdResult = Result.Succeeded;
            try
            {
                // WaitForExit blocks the calling thread until the helper ends; a non-zero exit
                // code gives Cancelled, and a start failure such as a missing executable is caught
                // as a SystemException and gives Failed.
                Process skeletonProcess = Process.Start(skeltonProcessInfo); //骨データ作成マクロ(SFXManager.exe)の起動
                skeletonProcess.WaitForExit();
                if (skeletonProcess.ExitCode != 0)
                {
                    retIExtCmdResult = Result.Cancelled;
                }
            }
            catch (SystemException)
            {
                retIExtCmdResult = Result.Failed;
            }

            return retIExtCmdResult;
        }

		/// <summary>
        /// 骨データ作成を起動するための ProcessStartInfo 取得
		/// </summary>
		/// <param name="sfxHomePath">各ツールのあるパス</param>
		/// <param name="strSfxManagerArg">実行するexeに渡す引数</param>
		/// <param name="strSfxManagerExePath">SFXManager.exeフルパスが返る</param>
		/// <param name="strSfxToolPath">toolフォルダのフルパスが返る</param>
		/// <returns>骨データ作成を起動するための ProcessStartInfo</returns>
		public ProcessStartInfo GetSkeltonProsess(string sfxHomePath, string strSfxManagerArg,
			out		 string strSfxManagerExePath, out string strSfxToolPath)
		{
			// These initial assignments are overwritten just below; out parameters must be
			// assigned on every path.
			strSfxManagerExePath = string.Empty;
			strSfxToolPath = string.Empty;

			// SfxManagerのプロセス生成
			strSfxManagerExePath = Path.Combine(sfxHomePath, SteelCommonConst.CadToKey.CMD_NAME);
			strSfxToolPath = Path.Combine(sfxHomePath, "tool");

			// UseShellExecute must be false for EnvironmentVariables to apply; SFX_HOME is added
			// only to the child process's environment, and the working directory is the tool
			// folder.
			ProcessStartInfo processInfo = new ProcessStartInfo()
			{
				UseShellExecute = false,
				CreateNoWindow = true,
				FileName = strSfxManagerExePath,
				Arguments = strSfxManagerArg,
				WorkingDirectory = strSfxToolPath,
				EnvironmentVariables =
							{
						{ "SFX_HOME", sfxHomePath   }
							}
			};

			return processInfo;

		}

        /// <summary>
        /// Revit表示イベントハンドラー
        /// ・自動実験実行の場合、このイベントの登録を解除する
        /// ・表示されたビューのドキュメントが現在のドキュメントと違う場合、
        ///   リボンボタンの表示を更新し、表示されたビューのドキュメントを設定する
        /// </summary>
        /// <param name="sender">invokerへの参照</param>
        /// <param name="e">イベント引数への参照</param>
        private void Application_ViewActivated(object sender, ViewActivatedEventArgs e)
        {
            // In auto mode the handler removes itself on its first call; a new delegate for the
            // same method and target compares equal, so the removal works.
            if (m_bAuto == true)
            {
                m_uica.ViewActivated -= new EventHandler<ViewActivatedEventArgs>(Application_ViewActivated);
            }

            // The sender is cached as the UIApplication that later handlers use to post commands
            // and read the active document.
            m_uiapp = sender as UIApplication;

            View activeView = e.CurrentActiveView;
            if (activeView != null)
            {
                // Captions are refreshed only when the activated view belongs to a different
                // document; bNew is true only for the first document, which also reloads the
                // mapping label.
                if (ActiveDoc != activeView.Document)
                {
                    bool bNew = false;
                    if (ActiveDoc == null)
                    {
                        bNew = true;
                    }
                    SetCmdButtonSelSkeletonMaster(bNew);
                }
            }
        }

        /// <summary>
        /// ダイアログイベントハンドラー
        /// 自動実験実行の場合、未解決の参照ダイアログにはTaskDialogResult.CommandLink2、それ以外にはTaskDialogResult.Noが返る
        /// </summary>
        /// <param name="sender">invokerへの参照</param>
        /// <param name="e">イベント引数への参照</param>
        private void Application_DialogBoxShowing(object sender, DialogBoxShowingEventArgs e)
        {
            if (m_bAuto != true)
            {
                return;
            }

            // In auto mode an unresolved-references dialog gets CommandLink2, a save-file dialog
            // gets No, and every other dialog also gets No.
            TaskDialogShowingEventArgs aTaskDialog = e as TaskDialogShowingEventArgs;
            if (aTaskDialog != null)
            {
                if (aTaskDialog.DialogId == "TaskDialog_Unresolved_References")
                {
                    e.OverrideResult((int)TaskDialogResult.CommandLink2);
                }
                if (aTaskDialog.DialogId == "TaskDialog_Save_File")
                {
                    e.OverrideResult((int)TaskDialogResult.No);
                }
            }
            else
            {
                if (e is MessageBoxShowingEventArgs)
                {
                    e.OverrideResult((int)TaskDialogResult.No);
                }
                else
                {
                    e.OverrideResult((int)TaskDialogResult.No);
                }
            }
        }

        /// <summary>
        /// ドキュメントオープンイベントハンドラー
        /// 自動実験実行の場合、指定のコマンドを実行する
        /// </summary>
        /// <param name="sender">invokerへの参照</param>
        /// <param name="e">イベント引数への参照</param>
        private void ControlledApplication_DocumentOpened(object sender, DocumentOpenedEventArgs e)
        {
            if (m_bAuto == true)
            {
                // In auto mode only the first opened document triggers the command.
                m_uica.ControlledApplication.DocumentOpened -= new EventHandler<DocumentOpenedEventArgs>(ControlledApplication_DocumentOpened);
            }

            if (m_bAuto == true && m_uiapp != null)
            {
                // The command id is built from the tab name and the panel name used twice, so it
                // depends on GetRibbonPanelName returning the cached name the panel was created
                // with.
                string sCommandKey = string.Format("CustomCtrl_%CustomCtrl_%CustomCtrl_%{0}%{1}%{2}%SteelDetail", RvCommonFuncs.AppTabName, GetRibbonPanelName(), GetRibbonPanelName());

				try
				{
					RevitCommandId aCommand = RevitCommandId.LookupCommandId(sCommandKey);
					// PostCommand queues the command, which runs after this event handler returns
					// to Revit.
					m_uiapp.PostCommand(aCommand);
				}
				catch (Exception ex)
				{
					RvMessageBox.Error(string.Format("起動時のコマンド実行({1})に失敗しました\n例外:{0}", ex.Message, sCommandKey));
				}
            }
        }

        /// <summary>
        /// ドキュメント変更イベントハンドラー
        /// アンドゥイベント時、マスタボタンの設定名称を変更
        /// </summary>
        /// <param name="sender">invokerへの参照</param>
        /// <param name="e">イベント引数への参照</param>
        private void ControlledApplication_DocumentChanged(object sender, DocumentChangedEventArgs e)
        {
            UndoOperation operation = e.Operation;

            // Undo and redo can change the data stored in the document, so captions are refreshed;
            // auto mode skips this, and nothing happens before m_uiapp is set.
            if (m_bAuto != true && m_uiapp != null)
            {
                if (operation == UndoOperation.TransactionUndone || operation == UndoOperation.TransactionRedone)
                {
                    SetCmdButtonSelSkeletonMaster( false );
                }
            }
        }

        /// <summary>
        /// Reads the shared data stored in the active document and uses it to rewrite the
        /// skeleton-master and RCS button captions; isXml also reloads the XML settings for the
        /// mapping caption. Errors are shown in a message box instead of being thrown into Revit's
        /// event.
        /// </summary>
        private void SetCmdButtonSelSkeletonMaster(bool isXml)
        {
            try
            {
                Document rvActiveDoc = null;

                UIDocument uiDoc = m_uiapp.ActiveUIDocument;
                if (uiDoc != null)
                {
                    rvActiveDoc = uiDoc.Document;
                }

                string sBuff = string.Empty;
                if (rvActiveDoc != null)
                {
                    var data01 = new SteelCreateDataStorage.CommonData01();
                    SteelCreateDataStorage.Instance.GetCommonData01(ref data01, rvActiveDoc);
                    // When no skeleton has been created, sBuff stays empty and the label falls
                    // back to the default text.
                    if (data01.isSkeletonCreate)
                    {
                        sBuff = data01.sSkeletonNameAry[0];
                    }
                    SetCmdButtonSelSkeletonMasterLabel(sBuff);
                    SetCmdButtonRCSJointStructureLabel(data01.isRcSFlg);

                    if (isXml ==true )
                    {
                        SteelSystemCommon xmlFile = SteelSystemCommon.Instance;
                        string staPath = RvCommonFuncs.GetPath(m_staAssemblyPath);
                        xmlFile.LoadXml(staPath);
                        SetCmdButtonEditMappingLabel((int)xmlFile.UseFamilyType);
                    }

                    // ActiveDoc is updated last, so if an exception occurs above, the old value
                    // remains and the next view activation retries.
                    ActiveDoc = rvActiveDoc;
                }
            }
            catch (Exception ex)
            {
                RvMessageBox.Error(string.Format("リボンのマスター名称の更新に失敗しました。[App.cs SetCmdButtonSelSkeletonMaster]\n例外:{0}", ex.Message));
            }
        }

        public static PushButton CmdButtonSelSkeletonMaster { get; set; } //!< すけるＴＯＮのリボンボタン：骨データ作成
        public static PushButton CmdButtonRCSJointStruct { get; set; } //!< すけるＴＯＮのリボンボタン：RCS接合部作成
        public static PushButton CmdButtonEditMapFile { get; set; } //!< すけるＴＯＮのリボンボタン：定義ファイル編集

        /// <summary>
        /// The integer is cast to UseFamilyTypeMode and its display name is put in brackets on a
        /// second caption line.
        /// </summary>
        public static bool SetCmdButtonEditMappingLabel(int nUseFamilyType)
        {
            string useFamilyTypeName = SteelSystemCommon.GetFamilyTypeName((SteelSystemCommon.UseFamilyTypeMode)nUseFamilyType);

            CmdButtonEditMapFile.ItemText = RvCommonFuncs.RbnBtnEditMapping + "\n"+ "[" + useFamilyTypeName + "]";

            return true;
        }

        /// <summary>
        /// リボンボタンのテキストのマスター名を変更
        /// </summary>
        /// <param name="sMasterCode">変更するマスター名</param>
        /// <returns>処理結果</returns>
        public static bool SetCmdButtonSelSkeletonMasterLabel(string sMasterCode)
        {
            // Returns false when the button has not been created yet, leaving the caption
            // untouched.
            if (CmdButtonSelSkeletonMaster == null)
            {
                return false;
            }

            string s = "デフォルト";
            // An empty master code shows the default label instead of empty brackets.
            if (sMasterCode.Length > 0)
            {
                s = sMasterCode;
            }

            CmdButtonSelSkeletonMaster.ItemText = RvCommonFuncs.RbnBtnSkeMasterText + "\n[" + s + "]";

            return true;
        }

        public static bool SetCmdButtonRCSJointStructureLabel(bool bUsedFlg)
        {
            // The caption shows whether RCS joints are used, as a bracketed yes/no text on the
            // second line.
            string buff = "なし";
            if (bUsedFlg == true)
            {
                buff = "あり";
            }

            CmdButtonRCSJointStruct.ItemText = RvCommonFuncs.RbnBtnRcsText + "\n[" + buff + "]";
            return true;
        }


        /// <summary>
        /// These strings are filled from command-line arguments in GetCommandlineOption and stay
        /// empty when no matching argument is given.
        /// </summary>
        public string m_InpName = "";
        public string m_MasCode = "";
        public string m_SteelDefine = "";
        /// <summary>
        /// Holds the document whose data the ribbon captions currently show; the view-activation
        /// handler compares it with the newly activated view's document.
        /// </summary>
        public Document ActiveDoc { get; set; }


        public string m_sImportCST = "";
        public string m_sImportCBR = "";
    }
}
