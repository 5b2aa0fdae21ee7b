using System;
using System.IO;
using System.Text;

/// <summary>
/// Plain text log beside the program: one file per day under Logs, each line stamped with the time.
/// </summary>
public static class SimpleLog
{
    private static readonly object locker = new object();

    public static string LogDirectory
    {
        get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs"); }
    }

    public static void Log(string message)
    {
        Write(message);
    }

    public static void Log(Exception exception)
    {
        Write(exception == null ? "" : exception.ToString());
    }

    public static void Log(string message, string title)
    {
        Write("[" + title + "] " + message);
    }

    private static void Write(string text)
    {
        try
        {
            lock (locker)
            {
                Directory.CreateDirectory(LogDirectory);
                string file = Path.Combine(LogDirectory, DateTime.Now.ToString("yyyy-MM-dd") + ".log");
                File.AppendAllText(file, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + text + Environment.NewLine, Encoding.UTF8);
            }
        }
        catch (Exception)
        {
        }
    }
}
