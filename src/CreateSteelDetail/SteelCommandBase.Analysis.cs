/*
 * Gives analysis-model commands a way to pick one member, to open and close the shared log beside
 * the project file, to ask before going on when analytical links exist, and to merge the RC
 * families listed in the stored analysis options into the mapping and into member lists. Each
 * helper that needs the options or the RCS flag reads the stored common data from the document on
 * every call, so it sees the latest saved settings. Member kinds are decided by IsSelectTarget in
 * the main part of the class.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using RvCommon;

namespace CreateSteelDetail
{
    /// <summary>
    /// 部材を一つ選択する場合のエラー(SelectPickBuzaiの戻り値)
    /// </summary>
    public enum SelectPickBuzaiError
    {
        /// <summary>
        /// Negative so that none of them can clash with the success value 1 that SelectPickBuzai
        /// returns.
        /// </summary>
        Cancel = -1,            //!< 選択がキャンセルされた
        MultipleElement = -2,   //!< 複数の要素が選択されている
        NotBuzai = -3,          //!< 対象の部材ではない
    }

    /// <summary>
    /// 鉄骨詳細コマンドの基底クラス:解析モデルのコマンドが使う部材の選択・取得とログ
    /// </summary>
    public partial class SteelCommandBase
    {
        /// <summary>
        /// 部材を一つ選択する。選択セットがある場合は選択セットの要素、ない場合はユーザーが選択する
        /// </summary>
        /// <param name="selBuzai">[out]選択された部材</param>
        /// <param name="objType">選択の種類</param>
        /// <param name="sPrompt">選択時のメッセージ</param>
        /// <param name="pSelectColm">柱を対象とする場合true</param>
        /// <param name="pSelectPost">間柱を対象とする場合true</param>
        /// <param name="pSelectBeam">大梁を対象とする場合true</param>
        /// <param name="pSelectMiddleBeam">小梁を対象とする場合true</param>
        /// <param name="pSelectBrace">ブレースを対象とする場合true</param>
        /// <param name="pSelectResetColm">RC柱を対象とする場合true</param>
        /// <returns>1:選択された 負:SelectPickBuzaiError</returns>
        public int SelectPickBuzai(out FamilyInstance selBuzai, Autodesk.Revit.UI.Selection.ObjectType objType, string sPrompt,
            bool pSelectColm, bool pSelectPost, bool pSelectBeam, bool pSelectMiddleBeam, bool pSelectBrace, bool pSelectResetColm)
        {
            // Stays null on every negative return.
            selBuzai = null;
            Element elem;
            ICollection<ElementId> selIds = UiDoc.Selection.GetElementIds();
            // More than one preselected element is rejected at once and no prompt is shown.
            if (selIds.Count > 1)
            {
                return (int)SelectPickBuzaiError.MultipleElement;
            }
            try
            {
                // A single preselected element is used without prompting; with no preselection
                // PickObject prompts. Only the cancel exception is caught here, so any other
                // exception reaches the caller.
                elem = selIds.Count == 1 ? DbDoc.GetElement(selIds.First()) : DbDoc.GetElement(UiDoc.Selection.PickObject(objType, sPrompt));
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return (int)SelectPickBuzaiError.Cancel;
            }

            FamilyInstance fi = elem as FamilyInstance;
            // The exclusion check is passed as false, so members marked as excluded from the link
            // can still be picked here. Non-instance elements fail before IsSelectTarget is
            // called.
            bool bTarget = fi != null && IsSelectTarget(fi, pSelectColm, pSelectPost, pSelectBeam, pSelectMiddleBeam, pSelectBrace, pSelectResetColm, false);
            if (!bTarget)
            {
                return (int)SelectPickBuzaiError.NotBuzai;
            }
            selBuzai = fi;
            // 1 is the only success value; all failures are the negative enum values.
            return 1;
        }

        /// <summary>
        /// 共有のログ(SteelLogOut)をプロジェクトと同じフォルダの「プロジェクト名+名称.log」に開く
        /// </summary>
        /// <param name="sProjectPath">プロジェクトファイルのフルパス</param>
        /// <param name="sName">ログの名称(プロジェクト名に続ける)</param>
        /// <returns>開けた場合true</returns>
        public bool LogOpen(string sProjectPath, string sName)
        {
            // An empty path, as an unsaved project gives, returns false before any file is opened.
            if (string.IsNullOrEmpty(sProjectPath))
            {
                return false;
            }
            // The log is named after the project, for example C:\work\Bldg.rvt with sName "_Ana"
            // gives C:\work\Bldg_Ana.log.
            string sLogFile = Path.Combine(Path.GetDirectoryName(sProjectPath), Path.GetFileNameWithoutExtension(sProjectPath) + sName + ".log");
            // If opening fails, no start line is written.
            if (!SteelLogOut.Instance.LogOpen(sLogFile, RvLogOut.logOutLevel.Log, false, true))
            {
                return false;
            }
            // Written through LogTrace, which writes only while the shared log is open, so this
            // line follows a successful open.
            LogTrace(false, string.Empty, "開始 {0:yyyy/MM/dd HH:mm:ss}", DateTime.Now);
            return true;
        }

        /// <summary>
        /// 共有のログを閉じる
        /// </summary>
        /// <param name="bClose">ファイルを閉じる場合true。falseの場合は続く処理が同じログに出力する</param>
        /// <param name="bEndTime">処理時間を出力する場合true</param>
        public void LogClose(bool bClose, bool bEndTime)
        {
            RvLogOut log = SteelLogOut.Instance;
            // Elapsed time comes from the log's own timer and is written before the flush, so it
            // reaches the file even when the log stays open.
            if (bEndTime)
            {
                log.Trace(RvLogOut.logOutLevel.Log, 0, string.Format("処理時間：{0} ﾐﾘ秒", log.GetElapsedMilliseconds()));
            }
            // The log is always flushed; it is closed only when bClose is set, so a following step
            // can keep writing to the same file.
            log.LogFlush();
            if (bClose)
            {
                log.LogClose();
            }
        }

        /// <summary>
        /// 解析リンクの有無を確認し、ある場合は処理を続けるかユーザーに確認する
        /// (解析モデルを作り直すと、解析リンクでつないだ節点がなくなるため)
        /// </summary>
        /// <returns>0:解析リンクなし 1:解析リンクあり(続ける) 2:解析リンクあり(中止する)</returns>
        public int CheckExistAnalyticalLink()
        {
            IEnumerable<AnalyticalLink> links;
            // The links are returned through the out parameter only so the message can report how
            // many there are.
            if (!SteelAnalysisManager.IsExistAnalyticalLink(DbDoc, out links))
            {
                return 0;
            }
            string sMsg = string.Format("解析リンクが{0}本あります。\r\n解析モデルを変更すると、解析リンクでつないだ箇所が外れることがあります。\r\n処理を続けますか？", links.Count());
            // Answering No returns 2; the caller must check the value, since nothing is cancelled
            // here.
            if (RvMessageBox.YesNo(sMsg, true) == RvMessageBoxResults.No)
            {
                return 2;
            }
            return 1;
        }

        /// <summary>
        /// 解析オプションでRC柱・RC梁に登録されたファミリを、この実行の間マッピング(SteelDefine)にRC柱・RC梁として追加する
        /// (マッピングにあるファミリは、その定義のまま)
        /// </summary>
        public void AddAnalysisOptionRCSteelDefine()
        {
            // The options record is read from the document on each call, so a run picks up the
            // latest saved RC family lists.
            SteelCreateDataStorage.CommonData03 data = new SteelCreateDataStorage.CommonData03();
            SteelCreateDataStorage.Instance.GetCommonData03(ref data, DbDoc);
            SteelDefine.Instance.AddFamilyDefines(data.listRcColm, SteelDefine.ModelType.RCColumn);
            SteelDefine.Instance.AddFamilyDefines(data.listRcBeam, SteelDefine.ModelType.RCGirder);
        }

        /// <summary>
        /// 解析オプションでRC柱・RC梁に登録されたファミリの部材を、部材リストに追加する(既にあるものは除く)
        /// </summary>
        /// <param name="famInstList">[in/out]部材リスト</param>
        /// <param name="bColm">RC柱を追加する場合true</param>
        /// <param name="bBeam">RC梁を追加する場合true</param>
        /// <param name="bExclusion">連携対象外に設定された部材を除く場合true</param>
        public void GetAnalysisOptionRCElementIds(ref List<FamilyInstance> famInstList, bool bColm, bool bBeam, bool bExclusion)
        {
            SteelCreateDataStorage.CommonData03 data = new SteelCreateDataStorage.CommonData03();
            SteelCreateDataStorage.Instance.GetCommonData03(ref data, DbDoc);
            // Ids already in the caller's list, kept so no member is added twice; it is updated at
            // each add.
            HashSet<ElementId> ids = new HashSet<ElementId>(famInstList.Select(fi => fi.Id));
            List<Element> elems = new List<Element>();
            if (bColm)
            {
                // A column counts only when its family name is exactly one of the stored RC column
                // names; the cast relies on the collector returning family instances.
                elems.AddRange(FetchElements(typeof(FamilyInstance), BuiltInCategory.OST_StructuralColumns)
                    .Where(e => data.listRcColm.Contains(((FamilyInstance)e).Symbol.Family.Name)));
            }
            if (bBeam)
            {
                elems.AddRange(FetchElements(typeof(FamilyInstance), BuiltInCategory.OST_StructuralFraming)
                    .Where(e => data.listRcBeam.Contains(((FamilyInstance)e).Symbol.Family.Name)));
            }
            // Iterated as FamilyInstance, relying on both fetches being limited to that class.
            foreach (FamilyInstance fi in elems)
            {
                // Members already listed, and members marked as excluded when bExclusion is set,
                // are skipped.
                if (ids.Contains(fi.Id)
                    || (bExclusion && RvCommonFuncs.IsParamInstanceBuzaiUse(fi, SteelCommonConst.SharedParamValue.BUZAI_USE_EXCLUSION)))
                {
                    continue;
                }
                famInstList.Add(fi);
                ids.Add(fi.Id);
            }
        }

        /// <summary>
        /// RCS接合部(RC柱とS梁の混合構造)ありの設定の場合true
        /// </summary>
        public bool IsRcsFlag()
        {
            // Read on every call without caching, so a change just saved by SteelColumnRCDlg is
            // seen at once.
            SteelCreateDataStorage.CommonData01 data = new SteelCreateDataStorage.CommonData01();
            SteelCreateDataStorage.Instance.GetCommonData01(ref data, DbDoc);
            return data.isRcSFlg;
        }
    }
}
