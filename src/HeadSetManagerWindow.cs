/*
 * A WPF window owned by a native window handle that remembers whether it has closed, so Dispose
 * only calls Close while it is still open.
 */
using System;
using System.Windows;
using System.Windows.Interop;

namespace HeadSets.HeadSetManagers
{
    /// <summary>
    /// ヘッドセット切り替えウィンドウ
    /// </summary>
    public class HeadSetManagerWindow : Window, IDisposable
    {
        /// <summary> ウィンドウが閉じられたかどうか <summary>
        private bool isClosed = false;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="hwnd">コンパニオンのウィンドウハンドル</param>
        public HeadSetManagerWindow(IntPtr hwnd)
        {
            // Setting Owner through the interop helper ties this window to a native handle rather
            // than to a WPF window.
            new WindowInteropHelper(this).Owner = hwnd;
            // Records closing by any path, including by the user, so a later Dispose skips Close.
            Closed += (sender, e) => isClosed = true;
        }

        /// <summary>
        /// 強制終了（どのスレッドからも呼べる。ウィンドウのスレッドで閉じる）
        /// </summary>
        public void FinalizeHeadSetForce()
        {
            // Queues Dispose on the window's dispatcher without waiting, because Close has to run
            // on the thread that owns the window.
            Dispatcher.BeginInvoke(new Action(Dispose));
        }

        /// <summary>
        /// 破棄（開いていれば閉じる）
        /// </summary>
        public void Dispose()
        {
            if (!isClosed)
                Close();
        }
    }
}
