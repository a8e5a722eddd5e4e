// Stand-in for the Java classes that src/ calls (Java.Lang, Java.IO, Java.Text, Java.Util): Exec
// starts the real process and the readers read its real output; dates and the locale map onto
// .NET's DateTime and the current culture.
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace Java.Lang
{
    public class Runtime
    {
        static readonly Runtime _runtime = new Runtime();

        public static Runtime GetRuntime() { return _runtime; }

        public Process Exec(string[] command)
        {
            System.Diagnostics.ProcessStartInfo start = new System.Diagnostics.ProcessStartInfo(command[0])
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            // Arguments are joined with single spaces and no quoting, so an element holding a
            // space becomes several arguments; Java's exec passes each array element as one
            // argument.
            for (int i = 1; i < command.Length; i++)
                start.Arguments += (i > 1 ? " " : "") + command[i];
            try
            {
                return new Process(System.Diagnostics.Process.Start(start));
            }
            catch (System.ComponentModel.Win32Exception e)
            {
                throw new Java.IO.IOException("Cannot run program \"" + command[0] + "\": " + e.Message);
            }
        }
    }

    public class Process
    {
        readonly System.Diagnostics.Process _process;

        internal Process(System.Diagnostics.Process process) { _process = process; }

        public Stream InputStream { get { return _process.StandardOutput.BaseStream; } }

        public int WaitFor()
        {
            _process.WaitForExit();
            return _process.ExitCode;
        }

        public void Destroy()
        {
            if (!_process.HasExited)
                _process.Kill();
            _process.Dispose();
        }
    }
}

namespace Java.IO
{
    public class IOException : System.Exception
    {
        public IOException(string message) : base(message) { }
    }

    public class InputStreamReader : StreamReader
    {
        public InputStreamReader(Stream stream, string charsetName) : base(stream, Encoding.GetEncoding(charsetName)) { }
    }

    public class BufferedReader
    {
        readonly TextReader _reader;

        public BufferedReader(TextReader reader) { _reader = reader; }

        public string ReadLine() { return _reader.ReadLine(); }
    }
}

namespace Java.Text
{
    public class SimpleDateFormat
    {
        readonly string _pattern;

        public SimpleDateFormat(string pattern) { _pattern = pattern; }

        public string Format(Java.Util.Date date)
        {
            // The pattern is read as a .NET custom format string, not with Java's SimpleDateFormat
            // letters, so the two agree only where their letters happen to match.
            return date.Time.ToString(_pattern, CultureInfo.InvariantCulture);
        }
    }
}

namespace Java.Util
{
    public class Date
    {
        internal readonly DateTime Time = DateTime.Now;
    }

    public class Locale
    {
        public static Locale Default { get { return new Locale(); } }

        public string Language { get { return CultureInfo.CurrentCulture.TwoLetterISOLanguageName; } }
    }
}

namespace Java.Net { }

namespace Java.Util.Concurrent { }
