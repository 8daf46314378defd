using System;

namespace CreateSteelDetail
{
    partial class SteelExport
    {
        /// <summary>
        /// 連携データを閉じる
        /// </summary>
        public void Dispose()
        {
            m_stb.Close();
        }
    }
}
