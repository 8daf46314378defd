namespace CreateSteelDetail
{
    /// <summary>
    /// 鉄骨詳細作成のオプション（Revitセッション中保持）
    /// </summary>
    public class SteelDetailOption
    {
        /// <summary>
        /// 継手ボルトの作成方法
        /// </summary>
        public enum enJointBolt
        {
            BoltNone = 0,           //!< ボルトを作成しない
            BoltFamily = 1,         //!< ボルトファミリで作成
            BoltDirectShape = 2,    //!< DirectShapeで作成
            CurveBolt = 3,          //!< 線分で作成
        }

        /// <summary>
        /// 解析モデルの作成方法
        /// </summary>
        public enum enAnalysis
        {
            Original = 0,           //!< 元の解析モデルを使用
            Regen = 1,              //!< 解析モデルを再作成
            NoRegen = 2,            //!< 解析モデルを再作成しない
        }

        private static readonly SteelDetailOption m_instance = new SteelDetailOption();

        /// <summary>
        /// 唯一のインスタンス
        /// </summary>
        public static SteelDetailOption Instance { get { return m_instance; } }

        private SteelDetailOption()
        {
            AutoAnalysis = true;
            JointBolt = enJointBolt.BoltFamily;
            AnalysisMode = (int)enAnalysis.Original;
            EditColm = true;
            EditGirder = true;
            EditBrace = true;
            CreateAssembly = true;
            BraceCheck = true;
            BraceAlw = 50.0;
            LevelAlw = 100.0;
        }

        public bool AutoAnalysis { get; set; }              //!< 解析モデルを自動作成する場合true
        public enJointBolt JointBolt { get; set; }          //!< 継手ボルトの作成方法
        public int AnalysisMode { get; set; }               //!< 解析モデルの作成方法(enAnalysis)

        /// <summary>
        /// システム共通の設定で使用するマッピングファイルを確認する
        /// </summary>
        /// <param name="sysCommon">システム共通の設定</param>
        /// <param name="doc">ドキュメント</param>
        /// <param name="sMsgSteelFile">[out]使用するマッピングファイルのメッセージ</param>
        /// <returns>マッピングファイルの定義が読み込まれている場合true</returns>
        public bool SetSystemCommonInit(SteelSystemCommon sysCommon, Autodesk.Revit.DB.Document doc, out string sMsgSteelFile)
        {
            sMsgSteelFile = string.Format("プロジェクト：{0}　マッピングファイル：{1}（{2}）", doc.Title,
                sysCommon.GetParamValue(SteelSystemCommon.ParamKey.STEEL_DEFINE_XML), SteelSystemCommon.GetFamilyTypeName(sysCommon.UseFamilyType));
            return SteelDefine.Instance.GetFamilyList().Count > 0;
        }

        /// <summary>
        /// オプションの設定値をログに出力する
        /// </summary>
        /// <param name="sMsg">マッピングファイルのメッセージ(SetSystemCommonInit)</param>
        /// <param name="logOut">ログ</param>
        /// <param name="bInit">マッピングファイルの定義が読み込まれている場合true</param>
        /// <param name="sHeader">見出しの後に付ける文字列</param>
        public void LogOut(string sMsg, RvCommon.RvLogOut logOut, bool bInit, string sHeader)
        {
            logOut.Trace(logOut.OutLevel, 0, "■■■■鉄骨詳細自動生成 - オプション,{0}", sHeader);
            logOut.Trace(logOut.OutLevel, 0, "{0},{1}", sMsg, bInit ? string.Empty : "マッピングファイルの定義がありません");
            logOut.Trace(logOut.OutLevel, 0, "解析モデル自動作成,{0}", AutoAnalysis ? 1 : 0);
            logOut.Trace(logOut.OutLevel, 0, "継手ボルト,{0}", JointBolt);
            logOut.Trace(logOut.OutLevel, 0, "解析モデル作成方法,{0}", (enAnalysis)AnalysisMode);
        }
        public bool EditColm { get; set; }                  //!< 取り込みで柱を編集する場合true
        public bool EditGirder { get; set; }                //!< 取り込みで梁を編集する場合true
        public bool EditBrace { get; set; }                 //!< 取り込みでブレースを編集する場合true
        public bool CreateAssembly { get; set; }            //!< 詳細部材をアセンブリ化する場合true
        public bool BraceCheck { get; set; }                //!< ブレースの交点をチェックする場合true
        public double BraceAlw { get; set; }                //!< ブレースの位置の許容値(mm)
        public double LevelAlw { get; set; }                //!< レベルの許容値(mm)
    }
}
