using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;

namespace HeadSets.HeadSetManagers
{
    /// <summary>
    /// Singleton that hosts the headset window on its own STA thread with its own dispatcher loop,
    /// and tracks whether that window is running so that only one runs at a time.
    /// </summary>
    public class HeadSetManager
    {
        /// <summary> タグ <summary>
        internal static readonly string Tag = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;

        /// <summary> クラスインスタンス <summary>
        private static readonly HeadSetManager instance = new HeadSetManager();

        /// <summary> ヘッドセット切り替えウィンドウ <summary>
        private HeadSetManagerWindow headSetManagerWindow = null;

        /// <summary> スレッド <summary>
        private System.Threading.Thread headSetManagerThread = null;

        /// <summary> コンパニオンウィンドウのハンドル <summary>
        private IntPtr hwndCompanion = IntPtr.Zero;

        /// <summary> ヘッドセット切り替えを実行中かどうか <summary>
        private bool isRunning = false;

        /// <summary>
        /// Because the only instance is the static field, this handler is registered once per
        /// application domain; it only logs and does not stop the process from terminating.
        /// </summary>
        private HeadSetManager()
        {
            System.AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(UnhandledException);
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="hwnd">コンパニオンのウィンドウハンドル</param>
        public static void Initialize(int hwnd)
        {
            Logging.WriteTrace(Tag, $"Initialize: IsRunning = {instance.isRunning}");

            // A second call while a window is already running does nothing, because
            // RunHeadSetManagerWindow checks isRunning first; the call blocks until the window is
            // shown or its thread fails.
            instance.RunHeadSetManagerWindow(hwnd);
        }

        /// <summary>
        /// 終了処理
        /// </summary>
        public static void FinalizeHeadSetManager()
        {
            Logging.WriteTrace(Tag, $"FinalizeHeadSetManager: IsRunning = {instance.isRunning}");

            // The window field can still be null while running, such as before the thread has
            // built the window or after its finally block, so the null-conditional call is needed.
            if (instance.isRunning)
            {
                instance.headSetManagerWindow?.FinalizeHeadSetForce();
            }
        }

        /// <summary>
        /// ヘッドセット切り替えウィンドウの実行
        /// </summary>
        /// <param name="hwnd">コンパニオンのウィンドウハンドル</param>
        private async void RunHeadSetManagerWindow(int hwnd)
        {
            if (isRunning)
                return;

            isRunning = true;

            hwndCompanion = (IntPtr)hwnd;

            // The shown task releases the calling thread once the window exists, and the closed
            // task resumes this method after the UI thread has finished.
            System.Threading.Tasks.TaskCompletionSource<int> windowShownTask = new System.Threading.Tasks.TaskCompletionSource<int>();
            System.Threading.Tasks.TaskCompletionSource<int> windowClosedTask = new System.Threading.Tasks.TaskCompletionSource<int>();

            headSetManagerThread = new System.Threading.Thread(new System.Threading.ThreadStart(() =>
            {
                try
                {
                    // The field and the local refer to the same window, and the using block
                    // disposes it once the dispatcher loop below returns.
                    using (var window = headSetManagerWindow = new HeadSetManagerWindow(hwndCompanion))
                    {
                        headSetManagerWindow.Show();

                        // If the constructor or Show throws, this line is never reached, and the
                        // TrySetResult in finally releases the waiting caller instead of leaving
                        // it blocked.
                        windowShownTask.SetResult(0);

                        // A new Application is created only when none exists in the domain;
                        // otherwise a bare dispatcher loop runs on this thread.
                        if (System.Windows.Application.Current == null)
                        {
                            System.Windows.Application app = new System.Windows.Application();
                            app.DispatcherUnhandledException += DispatcherUnhandledException;
                            app.Run(window);
                        }
                        else
                        {
                            // アプリケーションはドメインに1つしか作れないため、既にある場合はウィンドウが閉じるまでディスパッチャーを実行
                            window.Dispatcher.UnhandledException += DispatcherUnhandledException;
                            // Without this shutdown, Dispatcher.Run would never return after the
                            // window closes, and the thread, the using block and the closed task
                            // would never finish.
                            window.Closed += (sender, e) => window.Dispatcher.BeginInvokeShutdown(System.Windows.Threading.DispatcherPriority.Background);
                            System.Windows.Threading.Dispatcher.Run();
                        }
                    }
                }
                catch (Exception e)
                {
                    // Exceptions are logged here and not rethrown, so the finally block still
                    // resets the shared state.
                    Logging.WriteError(Tag, 1, e.Message);
                }
                finally
                {
                    // Clearing the field stops FinalizeHeadSetManager from calling into a window
                    // that has already been disposed.
                    headSetManagerWindow = null;
                    windowShownTask.TrySetResult(0);
                    windowClosedTask.SetResult(0);
                }
            }))
            {
                Name = "HeadSetManagerThread"
            };

            // WPF windows need a single-threaded apartment, and it has to be set before Start.
            headSetManagerThread.SetApartmentState(System.Threading.ApartmentState.STA);
            // The caller blocks synchronously on the shown task before the first await, so
            // Initialize returns only after the window is shown or its thread has failed.
            headSetManagerThread.Start();

            // ウインドウが表示されるまで待機
            windowShownTask.Task.Wait();

            // ウインドウが閉じられるまで待機
            await windowClosedTask.Task;

            Logging.WriteTrace(Tag, $"Terminated");

            headSetManagerThread = null;
            hwndCompanion = IntPtr.Zero;
            // Resetting isRunning last lets a later Initialize start a new window only after all
            // other state has been cleared.
            isRunning = false;
        }

        private void UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // Only exception objects are logged; any other thrown object is ignored.
            if (e.ExceptionObject is Exception exception)
            {
                Logging.WriteError(Tag, 1, "UnhandledException: " + exception.Message);
            }
        }

        private void DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            Logging.WriteError(Tag, 1, "DispatcherUnhandledException: " + e.Exception.Message);
            // The error is logged and the window is forced to finalize, and marking the event
            // handled keeps the dispatcher from rethrowing.
            FinalizeHeadSetManager();

            e.Handled = true;
        }
    }


    /// <summary>
    /// Four plus two plus two plus eight bytes fill the declared 16-byte sequential layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    internal struct _Guid
    {
        public UInt32 Data1;
        public UInt16 Data2;
        public UInt16 Data3;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] Data4;
        
        public Guid ToGuid()
        {
            // Data4 must hold at least eight bytes, as it does after marshalling; otherwise
            // indexing it throws.
            return new Guid(this.Data1, this.Data2, this.Data3, Data4[0], Data4[1], Data4[2], Data4[3], Data4[4], Data4[5], Data4[6], Data4[7]);
        }
    }

    internal static class HeadSetManagerExtension
    {
        private const string JabraHeadSetDllName = "JabraHeadSet.dll";
        private const string PlantronicsHeadSetDllName = "PlantronicsHeadSet.dll";
        private const string SennheiserHeadSetDllName = "SennheiserHeadSet.dll";

        public static HeadSetPhoneStatus ToHeadSetStatus(this PbxPhoneStatus phoneStatus)
        {
            switch (phoneStatus)
            {
                case PbxPhoneStatus.Outgoing: return HeadSetPhoneStatus.Outgoing;
                case PbxPhoneStatus.Incoming: return HeadSetPhoneStatus.Incoming;
                case PbxPhoneStatus.Talking: return HeadSetPhoneStatus.Talking;
                // RingerOff is treated as an incoming call, and any status not listed here counts
                // as idle.
                case PbxPhoneStatus.RingerOff: return HeadSetPhoneStatus.Incoming;
                default: return HeadSetPhoneStatus.Idle;
            }
        }

        public static HeadSetMuteStatus ToHeadSetStatus(this PbxMuteStatus muteStatus)
        {
            // Every value other than Unmute, including unlisted ones, maps to Mute.
            if (muteStatus == PbxMuteStatus.Unmute)
                return HeadSetMuteStatus.Unmute;
            else
                return HeadSetMuteStatus.Mute;
        }

        public static string ToHeadSetControllerDllName(this HeadSetControllerType type)
        {
            switch (type)
            {
                case HeadSetControllerType.Jabra: return JabraHeadSetDllName;
                case HeadSetControllerType.Plantronics: return PlantronicsHeadSetDllName;
                case HeadSetControllerType.Sennheiser: return SennheiserHeadSetDllName;
                // An unknown controller type yields string.Empty rather than a DLL name.
                default: return string.Empty;
            }
        }
    }
}
