/*
 * Carries a grid row index, an unsigned 16-bit identifier and a signed 16-bit value as event data;
 * all three are set once in the constructor and read back through read-only properties.
 */
namespace MelbeRen
{
    using System;

    public class AlertEventArgs : EventArgs
    {
        private UInt16 m_ID;
        private Int16 m_val;
        /// <summary>
        /// Initialised to -1, but the only constructor always overwrites it.
        /// </summary>
        private int m_rowid=-1;
        public AlertEventArgs(int rowid, UInt16 ID, Int16 Val)
        {
            m_rowid = rowid;
            m_ID = ID;
            m_val = Val;
        }

        public int rowid
        {
            get
            {
                return m_rowid;
            }
        }

        public UInt16 ID
        {
            get
            {
                return m_ID;
            }
        }

        public Int16 Val
        {
            get
            {
                return m_val;
            }
        }
    }
}
