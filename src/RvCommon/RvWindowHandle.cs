/*
 * Wraps a raw window handle as an IWin32Window, usable as an owner for RvMessageBox.
 */
using System;
using System.Windows.Forms;

namespace RvCommon
{
    public class RvWindowHandle : IWin32Window
    {
        private IntPtr _hwnd;

        public IntPtr Handle
        {
            get { return _hwnd; }
        }

        public RvWindowHandle(IntPtr h)
        {
            _hwnd = h;
        }
    }
}
