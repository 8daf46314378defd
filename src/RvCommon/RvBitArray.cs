/*
 * Wraps a fixed-size BitArray with index checking, so that Set and Get reject out-of-range indices
 * by returning false instead of throwing.
 */
using System.Collections;

namespace RvCommon
{
    public class RvBitArray
    {
        private BitArray m_Bit;

        public RvBitArray( int nBitSize, bool bInit = false )
        {
            m_Bit = new BitArray( nBitSize );
            SetAll( bInit );
        }

        public bool CheckIndex( int nBitIdx )
        {
            if ( nBitIdx < 0 || nBitIdx >= m_Bit.Length ) {
                return false;
            }
            return true;
        }

        public void SetAll( bool bFlag )
        {
            m_Bit.SetAll( bFlag );
        }

        public bool Set( int nBitIdx, bool bFlag )
        {
            if ( !CheckIndex( nBitIdx ) ) {
                return false;
            }
            m_Bit.Set( nBitIdx, bFlag );
            return true;
        }

        /// <summary>
        /// An out-of-range index also reads as false, so callers cannot tell it from a cleared bit;
        /// call CheckIndex first when that matters.
        /// </summary>
        public bool Get( int nBitIdx )
        {
            if ( !CheckIndex( nBitIdx ) ) {
                return false;
            }
            return m_Bit.Get( nBitIdx );
        }
    }
}
