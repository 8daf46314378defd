/*
 * Keeps one process-wide instance that holds the current Revit document, the application and a
 * memory baseline. SetInfo stores the document and application and can reset the baseline. During
 * long work, PurgeReleasedAPIObjectsOverMemory is called again and again, and it asks the
 * application to purge released API objects only once private memory has grown past a threshold
 * since the last baseline. After each purge it takes a new baseline.
 */
using System.Diagnostics;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;

namespace RvCommon
{
    /// <summary>
    /// 処理中のRevitのプロセス。長い処理の途中で、使用メモリが増えた場合に解放済みのAPIオブジェクトを破棄する
    /// </summary>
    public class RvCurrentProcess
    {
        private static readonly RvCurrentProcess m_instance = new RvCurrentProcess();

        /// <summary>
        /// 唯一のインスタンス
        /// </summary>
        public static RvCurrentProcess Instance { get { return m_instance; } }

        /// <summary>処理中のドキュメント</summary>
        public Document DbDoc { get; private set; }

        /// <summary>アプリケーション</summary>
        public Application DbApp { get; private set; }

        /// <summary>
        /// Starts at 0, so until SetInfo resets it the growth check compares the whole private
        /// memory size against the threshold.
        /// </summary>
        private long m_lBaseMemory = 0;     //!< 前回破棄した時点の使用メモリ(バイト)

        private RvCurrentProcess()
        {
        }

        /// <summary>
        /// 処理中のドキュメントとアプリケーションを設定する
        /// </summary>
        /// <param name="doc">ドキュメント</param>
        /// <param name="app">アプリケーション</param>
        /// <param name="bResetMemory">現在の使用メモリを基準にする場合true</param>
        public void SetInfo(Document doc, Application app, bool bResetMemory)
        {
            DbDoc = doc;
            DbApp = app;
            if (bResetMemory)
            {
                m_lBaseMemory = GetUsedMemory();
            }
        }

        /// <summary>
        /// 使用メモリが基準からlReleaseAscバイト以上増えた場合、解放済みのAPIオブジェクトを破棄して基準を更新する
        /// </summary>
        /// <param name="lReleaseAsc">破棄する増加量(バイト)</param>
        /// <returns>破棄した場合true</returns>
        public bool PurgeReleasedAPIObjectsOverMemory(long lReleaseAsc)
        {
            // Example: a baseline of 500 MB, a current size of 820 MB and a threshold of 256 MB
            // give 320 ≥ 256, so it purges; with no application set it returns false and never
            // purges.
            if (DbApp == null || GetUsedMemory() - m_lBaseMemory < lReleaseAsc)
            {
                return false;
            }
            DbApp.PurgeReleasedAPIObjects();
            // Taking a new baseline after the purge makes the next purge wait for a fresh increase
            // of the full threshold amount.
            m_lBaseMemory = GetUsedMemory();
            return true;
        }

        /// <summary>
        /// プロセスの使用メモリ(バイト)
        /// </summary>
        private static long GetUsedMemory()
        {
            // The Process object is disposed to release its handle; the size is read before
            // disposal.
            using (Process process = Process.GetCurrentProcess())
            {
                return process.PrivateMemorySize64;
            }
        }
    }
}
