/*
 * Builds Revit grids and levels from one of two structural sources: the key plans of a
 * CCalBrepManagerCLI, or the stories and X/Y axes of a CCalStbModelCLI. Each CreateSpanLevel
 * overload turns its source into two lists of SpanLevelList entries and a min/max extent of the
 * grid positions. Levels use Dir 0, grids use Dir 1 or 2, or are two-point diagonals. CreateSpan
 * and CreateLevel share DbDoc, LevelMgr and LogOut. They open a separate Revit transaction for
 * each element change, so a failure rolls back only that change, and they return -1 as soon as the
 * progress bar is cancelled. Source values are in millimetres and are passed through
 * RvGeomFuncs.MmToFeet before they reach the Revit API.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using CalStbCLI;
using Autodesk.Revit.UI;
using RvGeom;


namespace RvCommon
{
    /// <summary>
    /// スパン＆レベル作成共通処理クラス
    /// </summary>
    public class RvSpanLevel
    {

        #region クラス変数

        /// <summary>
        /// ドキュメント情報
        /// </summary>
        public Document DbDoc { get; set; } = null;
        /// <summary>
        /// レベルマネージャー
        /// </summary>
        public RvLevelManager LevelMgr { get; set; } = null;
        /// <summary>
        /// ログ出力クラス
        /// </summary>
        public RvLogOut LogOut { get; set; } = null;

        /// <summary>
        /// 初期表示用レベル作成済
        /// </summary>
        public bool IsLevelInit { get; set; } = false;

        /// <summary>
        /// [通り芯出力]ログ出力時ヘッダー
        /// </summary>
        public static readonly string HeaderGrid = "[通り芯出力]";
        /// <summary>
        /// [レベル出力]ログ出力時ヘッダー
        /// </summary>
        public static readonly string HeaderLevel = "[レベル出力]";

        #endregion

        #region クラスメソッド

        /// <summary>
        /// The constructor sets IsLevelInit to true. On the first CreateLevel call, a manager that
        /// already holds levels is then reinitialised, and every listed level gets its comment and
        /// name rewritten even if a level already exists at that height.
        /// </summary>
        public RvSpanLevel(Document doc, RvLevelManager levelMgr, RvLogOut log = null)
        {
            this.DbDoc = doc;
            this.LevelMgr = levelMgr; 
            this.LogOut = log;
            this.IsLevelInit = true;
        }

        /// <summary>
        /// Describes one grid or level to create. Dir 0 is a level, Dir 1 a grid at a fixed Y, and
        /// Dir 2 a grid at a fixed X, with Span holding that single coordinate in mm. The two-point
        /// constructor marks a diagonal (IsNaname) and keeps its endpoints instead of a Span.
        /// </summary>
        protected class SpanLevelList
        {
            private bool m_bNaname = false;
            public string Name { get; set; } = "";
            public int Dir { get; set; } = -1;
            public double Span { get; set; } = 0;
            public bool IsNaname { get => m_bNaname; }

            /// <summary>
            /// Only the two-point constructor fills this array; the other constructors leave both
            /// entries null.
            /// </summary>
            private XYZ[] m_vertexPoint = new XYZ[2];
            public SpanLevelList(string name, int dir, XYZ vertexPoint)
            {
                Name = name;
                Dir = dir;
                // Picks the coordinate that fixes the element. For a vertex (6000, 3000, 0), Dir 2
                // gives Span 6000 and Dir 1 gives 3000. Any Dir outside 0 to 2 leaves Span at 0.
                switch (Dir)
                {
                    case 0:
                        Span = vertexPoint.Z;
                        break;
                    case 1:
                        Span = vertexPoint.Y;
                        break;
                    case 2:
                        Span = vertexPoint.X;
                        break;
                }
                m_bNaname = false;
            }
            public SpanLevelList(string name, int dir, XYZ vertexPoint1, XYZ vertexPoint2)
            {
                Name = name;
                Dir = dir;
                m_vertexPoint[0] = vertexPoint1;
                m_vertexPoint[1] = vertexPoint2;
                m_bNaname = true;
            }
            public SpanLevelList(string name, int dir, double span)
            {
                Name = name;
                Dir = dir;
                Span = span;
                m_bNaname = false;
            }
            /// <summary>
            /// ひし形区割単位で端点座標の垂直座標値を取得
            /// </summary>
            /// <param name="Idx">0:端点1/1:端点2</param>
            /// <param name="dExtention">天端線を延長する長さ(mm)</param>
            /// <returns>座標</returns>
            public XYZ? GetVertexPoint(int Idx, double dExtention = 0)
            {
                if (Idx >= 0 && Idx <= m_vertexPoint.Length)
                {
                    // Finds the opposite endpoint. Idx 0 pairs with 1, and Idx 1 gives findIdx 2,
                    // which equals Length and so wraps to 0.
                    int findIdx = Idx + 1;
                    // The result is this endpoint moved a fixed 1000 along the vector
                    // GetNormalVector returns for (other endpoint, this endpoint). CreateSpan
                    // converts the result to feet afterwards, so the 1000 is in the same
                    // millimetre units as the stored vertices.
                    if (findIdx == m_vertexPoint.Length)
                    {
                        // 最後の座標？
                        findIdx = 0;
                    }

                    // 法線ベクトルの単位ベクトルを取得
                    XYZ normalVec = RvGeomFuncs.GetNormalVector(m_vertexPoint[findIdx], m_vertexPoint[Idx]);
                    // 端点を法線ベクトルで移動した座標
                    return RvGeomFuncs.GetMovePoint(m_vertexPoint[Idx], normalVec, 1000);
                }
                // A negative Idx falls through to null.
                return null;
            }
        };

        /// <summary>
        /// 通り芯作成
        /// </summary>
        /// <param name="spanList">一時管理通り芯リストクラス</param>
        /// <param name="prgBar">進捗バークラス</param>
        /// <param name="touriMin">TouriMin</param>
        /// <param name="touriMax">TouriMax</param>
        /// <param name="bPrgSubStep">true:進捗バーをサブステップで更新</param>
        /// <returns>0:正常/-1:進捗バーキャンセル/その他:異常</returns>
        protected int CreateSpan(List<SpanLevelList> spanList, RvTreadProgressBar prgBar,
                                 UV touriMin, UV touriMax, bool bPrgSubStep = false)
        { 
            // Both extents are converted to feet. Index 0 holds U (X) and index 1 holds V (Y).
            double[] dTouriMin = new double[2]; dTouriMin[0] = RvGeomFuncs.MmToFeet(touriMin.U); dTouriMin[1] = RvGeomFuncs.MmToFeet(touriMin.V); 
            double[] dTouriMax = new double[2]; dTouriMax[0] = RvGeomFuncs.MmToFeet(touriMax.U); dTouriMax[1] = RvGeomFuncs.MmToFeet(touriMax.V); 
            // Every axis-aligned grid line runs 1000 mm past the extents at each end. With X
            // extents 0 to 12000 and a Dir 1 grid at Span 3000, the line goes from (13000, 3000)
            // to (-1000, 3000) in mm before conversion.
            const double ExTen = 1000;
            double dExTen = RvGeomFuncs.MmToFeet(ExTen);

            if (prgBar != null)
            {
                // When bPrgSubStep is true, the caller has already set one sub-range covering all
                // items, so the range is not reset here.
                if (!bPrgSubStep)
                { 
                    prgBar.Message = "通り芯作成中 作成中 ･･･";
                    prgBar.SetRange(0, spanList.Count, 0);
                }
            } 

            int step = 0;
            foreach (SpanLevelList span in spanList)
            {
                if (prgBar != null)
                {
                    // Cancellation is checked before each item. Grids committed on earlier
                    // iterations remain in the document.
                    if (prgBar.Canceled)
                        return -1;
                    if (bPrgSubStep)
                    {
                        prgBar.SubStep();
                    }
                    else
                    {
                        prgBar.Message = $"通り芯作成中 ･･･ ({step+1}／{spanList.Count})";
                        prgBar.Step();
                        step++;
                    }
                }

                // Unnamed entries are skipped only after the progress step, so the step count
                // still matches the range set from spanList.Count.
                if (span.Name.Length <= 0)
                    continue;

                XYZ point1, point2; 
                // A diagonal is handled before Dir is looked at. A non-diagonal entry with Dir 0
                // or any value other than 1 or 2 produces no grid.
                if (span.IsNaname)
                {
                    point1 = RvGeomFuncs.MmToFeet(span.GetVertexPoint(0, ExTen));
                    point2 = RvGeomFuncs.MmToFeet(span.GetVertexPoint(1, ExTen));
                }
                else if (span.Dir == 1)
                {
                    point1 = new XYZ(dTouriMax[0]+dExTen, RvGeomFuncs.MmToFeet(span.Span), 0);
                    point2 = new XYZ(dTouriMin[0]-dExTen, RvGeomFuncs.MmToFeet(span.Span), 0);
                }
                else if (span.Dir == 2)
                {
                    point1 = new XYZ(RvGeomFuncs.MmToFeet(span.Span), dTouriMax[1]+dExTen, 0);
                    point2 = new XYZ(RvGeomFuncs.MmToFeet(span.Span), dTouriMin[1]-dExTen, 0);
                }
                else
                {
                    // 高さ方向？
                    continue;
                }

                // 通り芯
                Line gridLine = Line.CreateBound(point1, point2);
                Grid? grid = null;
                // Each grid gets its own transaction, so a failure on one grid discards only that
                // grid and the loop moves on.
                using (Transaction trans1 = new Transaction(DbDoc, "Grid Create"))
                {
                    trans1.Start();
                    try
                    {
                        // 通り芯生成時Warningは出ていたから「Cancel」を選択したと判断して例外無処理
                        RvTransactionWarningSwallower warnwalllower = new RvTransactionWarningSwallower(LogOut);
                        // The swallower, with flag 1, is installed as the failures preprocessor
                        // for this transaction. SetClearAfterRollback(true) clears the failures
                        // once the transaction is rolled back.
                        warnwalllower.WarningSwallowerFlag = 1;
                        FailureHandlingOptions FailOpt = trans1.GetFailureHandlingOptions();
                        FailOpt.SetFailuresPreprocessor(warnwalllower);
                        FailOpt.SetClearAfterRollback(true);
                        trans1.SetFailureHandlingOptions(FailOpt);
                        grid = Grid.Create(DbDoc, gridLine);
                        // The name is set inside the same transaction as the creation. If naming
                        // throws, the rollback in the catch also removes the grid just created.
                        grid.Name = span.Name;
                        // 3D範囲を最大化
                        grid.Maximize3DExtents();
                        trans1.Commit();
                    }
                    catch (Exception ex)
                    {
                        // The error is logged at Debug level under HeaderGrid and is not passed on
                        // to the caller.
                        RvCommonFuncs.LogTraceErr(LogOut, RvLogOut.logOutLevel.Debug,
                                                    HeaderGrid, ex.Message);
                        trans1.RollBack();
                    }
                }
            }
            // Every item after a cancellation check ends here, so this method returns only 0 or
            // -1.
            return 0;
        }

        /// <summary>
        /// 階高の高さリストからレベルを作成
        /// </summary>
        /// <param name="levelList">levelリスト</param>
        /// <param name="prgBar">進捗バークラス</param>
        /// <param name="bPrgSubStep">true:進捗バーをサブステップで更新</param>
        /// <returns>0:正常/-1:進捗バーキャンセル/その他:異常</returns>
        protected int CreateLevel(List<SpanLevelList> levelList, RvTreadProgressBar prgBar, bool bPrgSubStep = false)
        {
            // 階高の初期化(必要時初期化)
            if (LevelMgr.GetCount() > 0 && IsLevelInit)
            {
                // Init changes the document, so it runs inside a transaction. A non-zero result
                // rolls back and returns 1 before the progress bar is touched.
                using (Transaction trans1 = new Transaction(DbDoc, "Level Initiation"))
                {
                    trans1.Start();
                    if (LevelMgr.Init(DbDoc) == 0)
                    {
                        trans1.Commit();
                    }
                    else
                    {
                        trans1.RollBack();
                        return 1;
                    }
                }
            }
            if (prgBar != null)
            {
                // With sub-steps, the caller owns the range and message, as in CreateSpan.
                if (!bPrgSubStep)
                {
                    prgBar.Message = "レベル作成中 作成中 ･･･";
                    prgBar.SetRange(0, levelList.Count, 0);
                }
            }

            // レベルにないのでルート表示とは別にして処理
            int step = 0;
            foreach (SpanLevelList level in levelList)
            {
                if (prgBar != null)
                {
                    // Returns -1 on cancel; levels already committed stay.
                    if (prgBar.Canceled)
                        return -1;
                    if (bPrgSubStep)
                    {
                        prgBar.SubStep();
                    }
                    else
                    {
                        prgBar.Message = $"レベル作成中 ･･･ ({step + 1}／{levelList.Count})";
                        prgBar.Step();
                        step++;
                    }
                }

                // SetLevel is called with the document at the start of every iteration, after the
                // previous iteration's transactions have committed, and the GetHeight and GetName
                // lookups below follow it.
                LevelMgr.SetLevel(DbDoc);
                // Despite its name, level_name is the height in mm. It is the lookup key for
                // GetHeight, while span_ft is the value given to Revit.
                double level_name = level.Span;
                double span_ft = RvGeomFuncs.MmToFeet(level_name);

                Level? getLevel = LevelMgr.GetHeight(level_name);
                // With IsLevelInit true, even a level found at this height goes through the
                // comment and rename steps. Only a height miss leads to creation.
                if (getLevel is null || IsLevelInit is true)
                {
                    bool bLevelExist = false;
                    // 階高のCreate必要時処理
                    if (getLevel is null)
                    {
                        using (Transaction trans1 = new Transaction(DbDoc, "Level Create"))
                        {
                            trans1.Start();
                            // Createできないので同名で再作成の不具合対応処理
                            try
                            {
                                // Looks up by name before creating. A level already called, for
                                // example, "2FL" at 3000 mm is moved to the new height, say 3500
                                // mm, and not duplicated. bLevelExist then skips the rename.
                                getLevel = LevelMgr.GetName(level.Name);
                                if (getLevel is null)
                                {
                                    getLevel = Level.Create(DbDoc, span_ft);
                                }
                                else
                                {
                                    getLevel.Elevation = span_ft;
                                    bLevelExist = true;
                                }
                                trans1.Commit();
                            }
                            catch (Exception ex)
                            {
                                // 通り芯生成時Warningは出ていたから「Cancel」を選択したと判断して例外無処理
                                RvCommonFuncs.LogTraceErr(LogOut, RvLogOut.logOutLevel.Debug,
                                                            HeaderLevel, ex.Message);
                                trans1.RollBack();
                                // A failed create or move skips this entry entirely, including its
                                // comment and name.
                                continue;
                            }
                            // Guards the parameter and rename steps below, which need a level.
                            if (getLevel is null)
                                continue;
                        }
                    }

                    // Writes the height in mm as text into the level's comments parameter; for
                    // example, Span 3500 becomes "3500". A failure here is logged and does not
                    // stop the rename.
                    using (Transaction transA = new Transaction(DbDoc, "Level SetParameter"))
                    {
                        transA.Start();
                        try
                        {
                            // "ASCPluginMgdCLI.ParameterGetter"に記述がないのでSkeletonForRevitで直実装
                            Parameter param = getLevel.get_Parameter(BuiltInParameter.LEVEL_COMMENTS);
                            param.SetValueString(level.Span.ToString());
                            transA.Commit();
                        }
                        catch (Exception ex)
                        {
                            // 通り芯生成時Warningは出ていたから「Cancel」を選択したと判断して例外無処理
                            RvCommonFuncs.LogTraceErr(LogOut, RvLogOut.logOutLevel.Debug,
                                                        HeaderLevel, ex.Message);
                            transA.RollBack();
                        }
                    }
                    // Renaming applies to newly created levels and to levels found by height,
                    // which take the list's name. Levels found by name already carry it.
                    if (!bLevelExist)
                    {
                        using (Transaction trans2 = new Transaction(DbDoc, "Level Name"))
                        {
                            trans2.Start();
                            try
                            {
                                getLevel.Name = level.Name;
                                trans2.Commit();
                            }
                            catch (Exception ex)
                            {
                                // 通り芯生成時Warningは出ていたから「Cancel」を選択したと判断して例外無処理
                                RvCommonFuncs.LogTraceErr(LogOut, RvLogOut.logOutLevel.Debug,
                                                            HeaderLevel, ex.Message);
                                trans2.RollBack();
                            }
                        }
                    }
                }
            }
            // The manager is refreshed once more after the last commit before the method reports
            // success.
            LevelMgr.SetLevel(DbDoc);
            return 0;
        }

        /// <summary>
        /// 通り芯とレベル作成処理
        /// </summary>
        /// <param name="BrepMgr">CBrepマネージャー</param>
        /// <param name="prgBar">進捗バークラス</param>
        /// <returns>0:正常/-1:進捗バーキャンセル</returns>
        public int CreateSpanLevel(CCalBrepManagerCLI BrepMgr, RvTreadProgressBar prgBar)
        {
            // CBrep通り芯リスト作成
            List<SpanLevelList> spanList = new List<SpanLevelList>();
            // CBrepレベルリスト作成
            List<SpanLevelList> levelList = new List<SpanLevelList>();
            // Each key plan becomes at most one entry in either spanList or levelList.
            int count = BrepMgr.GetKeyPlanCount();
            for (int i = 0; i < count; ++i)
            {
                CCalBrepKeyPlanCLI keyPlan;
                keyPlan = BrepMgr.GetKeyPlan(i);
      
                int ptNum = keyPlan.GetVertexCount();
                // A single-vertex key plan is fixed by one coordinate. Type 0 goes to the levels,
                // types 1 and 2 go to the grids, and any other type is dropped.
                if (ptNum == 1)
                {
                    double[] pt = new double[3];
                    keyPlan.GetVetex(0).GetPoint(ref pt[0], ref pt[1], ref pt[2]);
                    XYZ xyz = new XYZ(pt[0], pt[1], pt[2]);
                    SpanLevelList spanLevel = new SpanLevelList(keyPlan.GetName(), keyPlan.GetType(), xyz);
                    if (spanLevel.Dir == 1 || spanLevel.Dir == 2)
                    {
                        spanList.Add(spanLevel);
                    }
                    else if (spanLevel.Dir == 0)
                    {
                        levelList.Add(spanLevel);
                    }

                }
                else if (ptNum > 1)
                {
                    // A multi-vertex key plan of type 1, 2 or 3 becomes a diagonal grid through
                    // its first two vertices only. Other types with several vertices are dropped.
                    int dir = keyPlan.GetType();
                    if (dir == 1 || dir == 2 || dir == 3)
                    {
                        List<XYZ> xyzList = new List<XYZ>();
                        for (int j = 0; j < 2; ++j)
                        {
                            double[] pt = new double[3];
                            keyPlan.GetVetex(j).GetPoint(ref pt[0], ref pt[1], ref pt[2]);
                            XYZ xyz = new XYZ(pt[0], pt[1], pt[2]);
                            xyzList.Add(xyz);
                        }
                        SpanLevelList spanLevel = new SpanLevelList(keyPlan.GetName(), dir, xyzList[0], xyzList[1]);
                        spanList.Add(spanLevel);
                    }
                }
            }


            // CBrep通り芯始点終点
            double[] dTouriMin = new double[2] { 10, 10 };
            // The defaults 10 and 10000 remain only where GetTouriMinMax leaves its ref arguments
            // unchanged.
            double[] dTouriMax = new double[2] { 10000, 10000 };
            BrepMgr.GetTouriMinMax(ref dTouriMin[0], ref dTouriMin[1], ref dTouriMax[0], ref dTouriMax[1]);
            UV touriMin = new UV(dTouriMin[0], dTouriMin[1]);
            UV touriMax = new UV(dTouriMax[0], dTouriMax[1]);
            if (prgBar != null)
            {
                prgBar.Message = "階作成中…";
            }
            // Levels are built before grids here. Only a negative result (cancel) stops the run.
            // The 1 that CreateLevel returns on an Init failure lets grid creation go ahead, and
            // the method then returns 0.
            int ret = CreateLevel(levelList, prgBar);
            if (ret < 0)
                return ret;

            if (prgBar != null)
            {
                prgBar.Message = "通り芯作成中…";
            }
            // Progress uses whole steps here, since bPrgSubStep keeps its default of false.
            ret = CreateSpan(spanList, prgBar, touriMin, touriMax);
            if (ret < 0)
                return ret;
            return 0;
        }

        /// <summary>
        /// CStbから通り芯とレベル作成処理
        /// </summary>
        /// <param name="stbModel">CStbモデルインスタンス</param>
        /// <param name="prgBar">進捗バークラス</param>
        /// <returns>0:正常/-1:進捗バーキャンセル/1:通り芯作成異常/2:レベル作成異常</returns>
        public int CreateSpanLevel(CCalStbModelCLI stbModel, RvTreadProgressBar prgBar,
                                String sPrgLevel = null)
        {
            // STB階状態
            List<SpanLevelList> levelList = new List<SpanLevelList>();
            // Each story becomes a Dir 0 level at the story height, which CreateLevel treats as
            // mm.
            foreach (CCalStbStoryCLI stbStory in stbModel.GetStories().GetStories())
            {
                SpanLevelList level = new SpanLevelList(stbStory.GetName(), 0, stbStory.GetHeight());
                levelList.Add(level);
            }

            // STBX/Y通り芯リスト作成
            double[] touriMin = new double[2];
            double[] touriMax = new double[2];
            List<SpanLevelList> spanList = new List<SpanLevelList>();
            CCalStbAxesCLI stbAxis = stbModel.GetAxes();
            // The minimum starts at MaxValue and the maximum at MinValue so that the first axis
            // sets both. If a direction has no axes, its range is taken from the other direction.
            touriMin[0] = touriMin[1] = double.MaxValue;
            touriMax[0] = touriMax[1] = double.MinValue;
            // X方向
            foreach (CCalStbXAxisCLI xAxis in stbAxis.GetXAxes())
            {
                // An X axis fixes an X position, so it becomes a Dir 2 grid running along Y. Y
                // axes below become Dir 1 grids running along X.
                SpanLevelList span = new SpanLevelList(xAxis.GetName(), 2, xAxis.GetDistance());
                if (RvGeomFuncs.CompareDouble(span.Span, touriMin[0]) < 0)
                {
                    touriMin[0] = span.Span;
                }
                if (RvGeomFuncs.CompareDouble(span.Span, touriMax[0]) > 0)
                {
                    touriMax[0] = span.Span;
                }
                spanList.Add(span);
            }
            // Y方向
            foreach (CCalStbYAxisCLI yAxis in stbAxis.GetYAxes())
            {
                SpanLevelList span = new SpanLevelList(yAxis.GetName(), 1, yAxis.GetDistance());
                if (RvGeomFuncs.CompareDouble(span.Span, touriMin[1]) < 0)
                {
                    touriMin[1] = span.Span;
                }
                if (RvGeomFuncs.CompareDouble(span.Span, touriMax[1]) > 0)
                {
                    touriMax[1] = span.Span;
                }
                spanList.Add(span);
            }
            // A direction with no axes keeps min above max and borrows the other direction's
            // range. For X axes at 0, 6000 and 12000 and no Y axes, the Y range becomes 0 to
            // 12000, so the X-axis grids run from Y 13000 to -1000 mm.
            if (touriMin[0] > touriMax[0])
            {
                touriMin[0] = touriMin[1];
                touriMax[0] = touriMax[1];
            }
            if (touriMin[1] > touriMax[1])
            {
                touriMin[1] = touriMin[0];
                touriMax[1] = touriMax[0];
            }
            UV dTouriMin = new UV(touriMin[0], touriMin[1]);
            UV dTouriMax = new UV(touriMax[0], touriMax[1]);

            // One sub-range covers every grid and level. Both Create calls below run with
            // bPrgSubStep true, so each item advances one sub-step and neither call resets the
            // range.
            if (prgBar != null)
            {
                // プログレスバー計算強化対応
                // プログレスバーのの最大値が動的に変わることなんて想定していないですから
                // そして更新間隔も変えられないのでスレッドにして自由に更新するように
                prgBar.SetSubRange(0, spanList.Count + levelList.Count, 0);
            }

            // Grids are created before levels here, the opposite order to the key-plan overload.
            int ret = CreateSpan(spanList, prgBar, dTouriMin, dTouriMax, true);
            if (ret < 0)
                return ret;
            // Any non-zero, non-negative result is reported as 1, the grid error code.
            if (ret != 0)
                return 1;

            if (prgBar != null)
            {
                // The caller may supply the message shown while levels are built; otherwise the
                // grid message stays.
                if (sPrgLevel != null)
                {
                    prgBar.Message = sPrgLevel;
                }
            }

            // CreateLevel returns 1 when level initialisation fails, and that result is reported
            // below as 2.
            ret = CreateLevel(levelList, prgBar, true);
            if (ret < 0)
                return ret;
            if (ret != 0)
                return 2;

            return 0;
        }

        #endregion

    }
}
