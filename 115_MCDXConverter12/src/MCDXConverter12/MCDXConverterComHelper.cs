/*
 * Hosts a WPF Application that keeps the process alive and runs calls on its dispatcher thread. A
 * timer calls a supplied ping object every 50 ms and shuts the application down the first time a
 * ping throws. The Application is created lazily on first use and shared by every member, so all
 * Invoke overloads target the same dispatcher.
 */
using MCDXConverter12;
using System.Security.Permissions;
using System.Windows.Threading;
using System.Windows;
using System.Timers;

using MCDXConverter12.Utilities;
using Valbeza.Services;
namespace MCDXConverter12
{
	static partial class McdxConverterHelper
	{
        /// <summary>
        /// Keeps the application running and dispatches calls to its thread.
        /// </summary>
        internal static class MCDXConverterComHelper
        {
            /// <summary>
            /// Shared by StartPingTimer and StopPingTimer; a new start replaces any earlier timer.
            /// </summary>
            static System.Timers.Timer _pingTimer;
            static Application _appInstance;

            static Application AppInstance
            {
                // Reuses Application.Current when there is one, because WPF allows only one
                // Application per AppDomain, and caches the result for later calls.
                get => _appInstance ?? (_appInstance = Application.Current ?? new Application());
                set
                {
                    //Nothing to implement here
                }
            }

            public static void Run()
            {
                // Subscribes before Run because Run blocks until the application shuts down; on
                // exit the ping timer is stopped.
                AppInstance.Exit += OnApplicationExit;

                AppInstance.Run();
            }

            public static void Shutdown()
            {
                AppInstance.Shutdown();
            }

            static void OnApplicationExit(object sender, System.Windows.ExitEventArgs e)
            {
                StopPingTimer();
            }

            public static void StartPingTimer(IPing ping)
            {
                // Disposes any earlier timer so only one timer pings at a time.
                _pingTimer?.Dispose();
                _pingTimer = new System.Timers.Timer(50);
                _pingTimer.Elapsed += (s, e) =>
                {
                    try
                    {
                        ping.SendPing();
                    }
                    catch
                    {
                        // Elapsed runs on a thread-pool thread, so the timer is stopped first to
                        // prevent repeat failures, and Shutdown is sent through the dispatcher.
                        _pingTimer.Stop();
                        Invoke(Shutdown);
                    }
                };

                _pingTimer.AutoReset = true;
                _pingTimer.Start();
            }

            static void StopPingTimer()
            {
                _pingTimer?.Dispose();
                _pingTimer = null;
            }

            public static void Invoke(Valbeza.Delegate0 action) => AppInstance.Dispatcher.Invoke(action);
            public static void Invoke<T>(Valbeza.Delegate1<T> action, T arg) => AppInstance.Dispatcher.Invoke(action, arg);
            public static void Invoke<T1, T2>(Valbeza.Delegate2<T1, T2> action, T1 arg1, T2 arg2) => AppInstance.Dispatcher.Invoke(action, arg1, arg2);
            public static void Invoke<T1, T2, T3>(Valbeza.Delegate3<T1, T2, T3> action, T1 arg1, T2 arg2, T3 arg3) => AppInstance.Dispatcher.Invoke(action, arg1, arg2, arg3);
            /// <summary>
            /// The function is wrapped in a lambda so the typed Dispatcher.Invoke overload returns
            /// its result directly.
            /// </summary>
            public static Tres Invoke<Tres>(Valbeza.DelegateFunction0<Tres> func) => AppInstance.Dispatcher.Invoke(() => func());
            public static Tres Invoke<Tres, T>(Valbeza.DelegateFunction1<Tres, T> func, T arg) => AppInstance.Dispatcher.Invoke(() => func(arg));
            public static Tres Invoke<Tres, T1, T2>(Valbeza.DelegateFunction2<Tres, T1, T2> func, T1 arg1, T2 arg2) => AppInstance.Dispatcher.Invoke(() => func(arg1, arg2));
            public static Tres Invoke<Tres, T1, T2, T3>(Valbeza.DelegateFunction3<Tres, T1, T2, T3> func, T1 arg1, T2 arg2, T3 arg3) => AppInstance.Dispatcher.Invoke(() => func(arg1, arg2, arg3));
            public static object Invoke(System.Delegate func, params object[] args) => AppInstance.Dispatcher.Invoke(func, args);


        }
    }
}
