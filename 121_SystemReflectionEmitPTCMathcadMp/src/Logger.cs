using System.Collections.Concurrent;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;

namespace System.Reflection.Emit.PTC.Mathcad.Mpl
{
  public static class Logger
  {
    private static readonly object _lock = new();
    /// <summary>
    /// A fixed default path; it can be changed through LogFileName.
    /// </summary>
    private static string _logFileName = @"D:\PrimeLogs\Mplasb.log";
    private static bool _isEnabled = false;

    // Персистентний логгер 
    private static readonly ConcurrentQueue<string> _logQueue = new ConcurrentQueue<string>();
    /// <summary>
    /// An auto-reset event wakes the writer once per Set, and several Set calls made before it
    /// wakes collapse into one.
    /// </summary>
    private static readonly AutoResetEvent _logSignal = new AutoResetEvent(initialState: false);
    private static readonly Thread? _logThread;
    private static volatile bool _isRunning = true;

    [DllImport("kernel32.dll")]
    private static extern uint GetCurrentThreadId();

    public static bool IsEnabled
    {
      get => _isEnabled;
      set => _isEnabled = value;
    }

    public static string LogFileName
    {
      get => _logFileName;
      set
      {
        lock (_lock)
        {
          _logFileName = value;
        }
      }
    }

    /// <summary>
    /// Logging starts disabled, but the writer thread is started here anyway, so messages logged
    /// after IsEnabled is set reach the file.
    /// </summary>
    static Logger()
    {
      IsEnabled = false;
      if (_isRunning)
      {
        _logThread = new Thread(ProcessLogQueue) { IsBackground = true };
        _logThread.Start();
        AppDomain.CurrentDomain.ProcessExit += (_, __) =>
        {
          Shutdown();
        };
      }
    }

    // Метод для запису логу з перевіркою вимкнення і додаванням caller info
    public static void Log(string message,
        [CallerFilePath] string filePath = "",
        [CallerMemberName] string memberName = "",
        [CallerLineNumber] int lineNumber = 0
        )
    {
      if (!_isEnabled)
        return;

      // Messages go through a queue so callers never wait on file input and output.
      string fileName = System.IO.Path.GetFileNameWithoutExtension(filePath);

      // Отримуємо часовий штамп, ID потоку .NET та ID потоку ОС
      string logTimestamp = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.ffffff");
      int logThreadId = Thread.CurrentThread.ManagedThreadId;
      // The OS thread id is read through a kernel32 import, so this line only runs on Windows.
      uint osThreadId = GetCurrentThreadId();

      string formattedMessage = $"{logTimestamp} | Thread[{logThreadId}] (OS:{osThreadId}) | {fileName}.{memberName} | {message}{Environment.NewLine}";

      // Кладемо повідомлення в чергу без блокування
      _logQueue.Enqueue(formattedMessage);

      // Сигналізуємо про наявність нового повідомлення
      _logSignal.Set();
    }

    private static void ProcessLogQueue()
    {
      // The whole queue is drained after each signal, so messages that arrived while the thread
      // was writing are not lost.
      while (_isRunning)
      {
        // Чекаємо сигналу, що є нові повідомлення
        _logSignal.WaitOne();

        while (_logQueue.TryDequeue(out string? message))
        {
          // Write failures are swallowed, and the message is dropped.
          try
          {
            // Записуємо повідомлення у файл
            File.AppendAllText(_logFileName, message);
          }
          catch (Exception)
          {
          }
        }
      }
    }

    /// <summary>
    /// The flag is cleared before the signal, so the writer sees it after its last drain and exits;
    /// Join waits only if a thread exists.
    /// </summary>
    public static void Shutdown()
    {
      if (_isRunning)
      {
        _isRunning = false;
        _logSignal.Set();
        _logThread?.Join();
      }
    }
  }
}
