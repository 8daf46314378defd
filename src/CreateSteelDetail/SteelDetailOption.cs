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
        public bool EditColm { get; set; }                  //!< 取り込みで柱を編集する場合true
        public bool EditGirder { get; set; }                //!< 取り込みで梁を編集する場合true
        public bool EditBrace { get; set; }                 //!< 取り込みでブレースを編集する場合true
        public bool CreateAssembly { get; set; }            //!< 詳細部材をアセンブリ化する場合true
        public bool BraceCheck { get; set; }                //!< ブレースの交点をチェックする場合true
        public double BraceAlw { get; set; }                //!< ブレースの位置の許容値(mm)
        public double LevelAlw { get; set; }                //!< レベルの許容値(mm)
    }
}
