/*
 * Checks that the static Logger copies each call to every installed Loggable. Two recorders that
 * turn each call into one text line are installed together, and both must end with the same
 * expected sequence. Logger is process-wide, so Dispose reinstalls a console logger and later
 * tests do not write into a finished recorder.
 */
using System;
using System.Collections.Generic;
using Xunit;

public class LoggingTests : IDisposable
{
    private class Recorder : Loggable
    {
        public readonly List<string> Lines = new List<string>();
        public void Init() { Lines.Add("init"); }
        public void Destroy() { Lines.Add("destroy"); }
        /// <summary>
        /// Each method prefixes its level, and its channel and code when given, then lets
        /// Logger.GetStringOf render the arguments. The expected strings therefore show exactly how
        /// arguments are joined.
        /// </summary>
        public void Log(params object[] o) { Lines.Add("log " + Logger.GetStringOf(o)); }
        public void Debug(params object[] o) { Lines.Add("debug " + Logger.GetStringOf(o)); }
        public void Info(params object[] o) { Lines.Add("info " + Logger.GetStringOf(o)); }
        public void Warn(params object[] o) { Lines.Add("warn " + Logger.GetStringOf(o)); }
        public void Error(int code, params object[] o) { Lines.Add("error " + code + " " + Logger.GetStringOf(o)); }
        public void LogCh(string ch, params object[] o) { Lines.Add("log " + ch + " " + Logger.GetStringOf(o)); }
        public void DebugCh(string ch, params object[] o) { Lines.Add("debug " + ch + " " + Logger.GetStringOf(o)); }
        public void InfoCh(string ch, params object[] o) { Lines.Add("info " + ch + " " + Logger.GetStringOf(o)); }
        public void WarnCh(string ch, params object[] o) { Lines.Add("warn " + ch + " " + Logger.GetStringOf(o)); }
        public void ErrorCh(string ch, int code, params object[] o) { Lines.Add("error " + ch + " " + code + " " + Logger.GetStringOf(o)); }
    }

    public void Dispose()
    {
        Logger.Init(new Loggable[] { new ConsoleLogger() });
    }

    [Fact]
    public void LoggerHandsEachLineToEveryLoggableByLevelAndChannel()
    {
        var first = new Recorder();
        var second = new Recorder();
        Logger.Init(new Loggable[] { first, second });

        Logger.Warn("low", 3);
        // The null argument renders as nothing between two separating spaces, which gives "info
        // World lap  2" with a double space.
        Logger.InfoCh("World", "lap", null, 2);
        Logger.Error(42, "boom");
        // No code is passed here, so the expected line takes its code from CreateErrorHash of the
        // message text.
        Logger.ErrorCh("UI", "no code");
        Logger.Destroy();
        // Logged after Destroy, this line must reach neither recorder, which is why the expected
        // lists end at "destroy".
        Logger.Log("after destroy");

        var expected = new[] { "init", "warn low 3", "info World lap  2", "error 42 boom",
            "error UI " + Logger.CreateErrorHash("no code") + " no code", "destroy" };
        Assert.Equal(expected, first.Lines);
        Assert.Equal(expected, second.Lines);
    }

    [Fact]
    public void ErrorHashKeepsItsNineDigitForm()
    {
        // A null message still yields 900000000, and any text gives a value that stays within the
        // nine-digit range starting at 9.
        Assert.Equal(900000000, Logger.CreateErrorHash(null));
        Assert.InRange(Logger.CreateErrorHash("a long error message"), 900000000, 999999999);
    }
}
