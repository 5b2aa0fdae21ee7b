using System;
using System.IO;
using System.Linq;
using Tools;
using Xunit;

namespace NorviTra.Tests.Tools
{
    public class LogTests
    {
        // The folder as Struct.SaveLog names it (BaseDirectory + "errorLogs\" + yyMMddHH); the native helper takes '\' as '/'.
        private static string HourFolder(DateTime time)
        {
            return (AppDomain.CurrentDomain.BaseDirectory + "errorLogs\\" + time.ToString("yyMMddHH")).Replace('\\', Path.DirectorySeparatorChar);
        }

        private static bool FolderHolds(DateTime time, string text)
        {
            string folder = HourFolder(time);
            return Directory.Exists(folder) && Directory.GetFiles(folder).Any(f => File.ReadAllText(f).Contains(text));
        }

        [Fact]
        public void ErrorLogLandsInHourFolder()
        {
            // The first SaveLog of a process also uploads the folders at once, which may take the files away.
            LogHelper.eventLogUpdata("start", "");
            string message = "failed " + Guid.NewGuid().ToString("N");
            DateTime before = DateTime.Now;
            LogHelper.AppVersion = "9.8.7";
            LogHelper.eventErrorLogUpdata("异常捕获", message);
            DateTime after = DateTime.Now;

            Assert.True(FolderHolds(before, message) || FolderHolds(after, message));
            string file = Directory.GetFiles(HourFolder(FolderHolds(before, message) ? before : after))
                .First(f => File.ReadAllText(f).Contains(message));
            string record = File.ReadAllLines(file).Last(l => l.Contains(message));
            Assert.Contains("\"app_version\":\"9.8.7\"", record);
            Assert.Contains("\"sn\":\"" + LogHelper.sn + "\"", record);
            // SaveLog hands back the native helper's result: 0 once the record is written.
            Assert.Equal(0, Struct.SaveLog("{\"code\":0}"));
        }
    }
}
