using System.Diagnostics;

namespace HeadSets.HeadSetManagers
{
    /// <summary>
    /// ログ出力（コンパニオンのトレースリスナーが受け取る）
    /// </summary>
    internal static class Logging
    {
        /// <summary>
        /// トレースログの出力
        /// </summary>
        /// <param name="tag">タグ</param>
        /// <param name="message">メッセージ</param>
        public static void WriteTrace(string tag, string message)
        {
            Trace.WriteLine(message, tag);
        }

        /// <summary>
        /// エラーログの出力
        /// </summary>
        /// <param name="tag">タグ</param>
        /// <param name="code">エラーコード</param>
        /// <param name="message">メッセージ</param>
        public static void WriteError(string tag, int code, string message)
        {
            Trace.TraceError($"{tag}: [{code}] {message}");
        }
    }
}
