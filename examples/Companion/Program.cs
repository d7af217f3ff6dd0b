/*
 * Runs the headset manager until a line is read from the console, then shuts it down.
 */
using System;
using HeadSets.HeadSetManagers;

namespace Companion
{
    /// <summary>
    /// コンパニオンの代わりにヘッドセットマネージャーを開始・終了する例
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// エントリポイント
        /// </summary>
        /// <param name="args">コンパニオンのウィンドウハンドル（省略時は 0）</param>
        private static void Main(string[] args)
        {
            // With no arguments the window handle is 0; a non-numeric first argument makes
            // int.Parse throw before anything starts.
            HeadSetManager.Initialize(args.Length > 0 ? int.Parse(args[0]) : 0);

            Console.ReadLine();

            HeadSetManager.FinalizeHeadSetManager();
        }
    }
}
