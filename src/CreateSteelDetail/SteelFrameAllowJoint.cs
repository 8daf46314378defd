/*
 * Sets both ends of each curve-placed structural framing member to allow or disallow joins, and
 * counts only the ends whose state actually changes. If the document is not already modifiable, it
 * opens its own transaction, commits it, and rolls it back on error. Otherwise it works inside the
 * caller's transaction. The result tells apart changed, nothing to change and failed.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace CreateSteelDetail
{
    /// <summary>
    /// 構造フレーム(梁・ブレース)の端部の結合を許可／禁止する
    /// </summary>
    public class SteelFrameAllowJoint
    {
        /// <summary>
        /// 端部の結合
        /// </summary>
        public enum JointMode
        {
            Allow,      //!< 結合を許可
            Disallow,   //!< 結合を禁止
        }

        /// <summary>
        /// 処理結果
        /// </summary>
        public enum AllowResult
        {
            Succeeded,  //!< 変更した
            NoChange,   //!< 変更なし(すべて指定の状態)
            Failed,     //!< 失敗(変更は元に戻した)
        }

        private readonly Document m_doc;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="doc">ドキュメント</param>
        public SteelFrameAllowJoint(Document doc)
        {
            m_doc = doc;
        }

        /// <summary>
        /// 部材の両端の結合を許可／禁止する。トランザクションが開いていない場合は自身のトランザクションで行う
        /// </summary>
        /// <param name="frames">部材(曲線で配置された構造フレーム以外は対象外)</param>
        /// <param name="mode">許可／禁止</param>
        /// <returns>処理結果</returns>
        public AllowResult AllowJoint(List<FamilyInstance> frames, JointMode mode)
        {
            Transaction trans = null;
            // IsModifiable is true when a transaction is already open. In that case no transaction
            // is created here and trans stays null, which later skips both Commit and RollBack.
            if (!m_doc.IsModifiable)
            {
                trans = new Transaction(m_doc, mode == JointMode.Allow ? "ブレース結合許可" : "ブレース結合禁止");
                trans.Start();
            }
            int nChange = 0;
            try
            {
                foreach (FamilyInstance fi in frames)
                {
                    // Null entries and members not placed by a curve are skipped and not counted.
                    if (fi == null || !(fi.Location is LocationCurve))
                    {
                        continue;
                    }
                    for (int nEnd = 0; nEnd < 2; nEnd++)
                    {
                        // An end already in the requested state is skipped and not counted, so
                        // running again with the same mode gives NoChange.
                        if (StructuralFramingUtils.IsJoinAllowedAtEnd(fi, nEnd) == (mode == JointMode.Allow))
                        {
                            continue;
                        }
                        if (mode == JointMode.Allow)
                        {
                            StructuralFramingUtils.AllowJoinAtEnd(fi, nEnd);
                        }
                        else
                        {
                            StructuralFramingUtils.DisallowJoinAtEnd(fi, nEnd);
                        }
                        // Example: two beams with both ends allowed and mode Disallow give nChange
                        // 4 and Succeeded.
                        nChange++;
                    }
                }
                if (trans != null)
                {
                    trans.Commit();
                }
            }
            catch (Exception)
            {
                // Any exception ends here, including the one a null list causes. Only a
                // transaction started by this method is rolled back.
                if (trans != null && trans.GetStatus() == TransactionStatus.Started)
                {
                    trans.RollBack();
                }
                return AllowResult.Failed;
            }
            // NoChange also covers an empty list and a list whose members were all skipped.
            return nChange > 0 ? AllowResult.Succeeded : AllowResult.NoChange;
        }
    }
}
