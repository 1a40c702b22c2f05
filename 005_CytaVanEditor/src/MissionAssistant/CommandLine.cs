/*
 * Parses command-line switches of the form /name(arg, key=value, "quoted arg") into objects, and
 * passes a process's command line to another window through WM_COPYDATA. CommandLine.Switches
 * parses this process's own command line once, on first use. CommandLineSwitches splits any
 * command line into CommandLineSwitch items, and each item hands its raw argument tokens to
 * CommandLineSwitchParameters, which splits them into an optional name and a value.
 * CommandLineTransmission hooks a WPF window's message loop. SendTo sends the current command line
 * to another window handle, and the receiving side rebuilds a CommandLineSwitches from that text
 * and raises Received on the dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Interop;

namespace CytaVan.Editor.MissionAssistant
{
    internal static class CommandLine
    {
        public static string Source
        {
            get { return Environment.CommandLine; }
        }

        public static CommandLineSwitches Switches
        {
            get { return switches.Value; }
        }

        /// <summary>
        /// Built on the first read of Switches by the default constructor, which reads
        /// Environment.CommandLine; every later read returns that same instance.
        /// </summary>
        static Lazy<CommandLineSwitches> switches = new Lazy<CommandLineSwitches>(() => new CommandLineSwitches());
    }

    [DebuggerDisplay("Name={Name}, Value={Value}")]
    internal sealed class CommandLineSwitchParameter
    {
        public string Name { get; private set; }
        public string Value { get; private set; }

        public bool IsNamed
        {
            get { return !string.IsNullOrEmpty(Name); }
        }

        public CommandLineSwitchParameter(string name, string value)
        {
            Name = name;
            Value = value;
        }
    }

    /// <summary>
    /// Holds the parsed arguments of one switch in command-line order; both indexers return an
    /// empty string, never null, for an absent entry.
    /// </summary>
    internal sealed class CommandLineSwitchParameters
        : IEnumerable<CommandLineSwitchParameter>
    {
        private CommandLineSwitchParameter[] parameters;

        public int Count
        {
            get { return parameters.Length; }
        }

        public string this[int index]
        {
            get
            {
                // An index outside 0..Count-1 gives an empty string instead of throwing.
                if (0 > index || index >= parameters.Length)
                {
                    return string.Empty;
                }
                return parameters[index].Value;
            }
        }

        public string this[string name]
        {
            get
            {
                // Only named parameters are searched, ignoring case; if two of them share a name,
                // SingleOrDefault throws InvalidOperationException.
                var found = parameters.Where(item => item.IsNamed).SingleOrDefault(item => string.Compare(item.Name, name, ignoreCase: true) == 0);
                return (found == null) ? string.Empty : found.Value;
            }
        }

        public CommandLineSwitchParameters(IEnumerable<string> sources)
        {
            // The protected CommandLineSwitch constructor and switches written without parentheses
            // pass null here; when IsNullOrEmpty reports no sources, the array is empty, so Count
            // is 0 and HasParameters is false.
            if (sources.IsNullOrEmpty())
            {
                parameters = new CommandLineSwitchParameter[0];
                return;
            }

            // A token that starts with a word followed by = is split into Name and Value; any
            // other token becomes a Value with an empty Name. Double quotes are trimmed from both
            // ends of the value, so mode=edit gives Name mode and Value edit, and "a b" gives
            // Value a b. A token the pattern does not match is dropped.
            var src = sources.Select(source => new
            {
                source,
                match = source.Match(string.Format("((?<name>\\w+)\\s*{0}\\s*)?(?<value>.+)", Regex.Escape("="))),
            })
                .Where(a => a.match.Success)
                .Select(a => new CommandLineSwitchParameter(a.match.Groups["name"].Value, a.match.Groups["value"].Value.Trim('"')))
                ;

            // ToArray runs the matching once, so lookups and enumeration read a fixed array.
            parameters = src.ToArray();
        }

        IEnumerator<CommandLineSwitchParameter> IEnumerable<CommandLineSwitchParameter>.GetEnumerator()
        {
            return ((IEnumerable<CommandLineSwitchParameter>)parameters).GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<CommandLineSwitchParameter>)this).GetEnumerator();
        }
    }

    [DebuggerDisplay("{Name}")]
    internal class CommandLineSwitch
    {
        public string Name { get; private set; }
        public CommandLineSwitchParameters Parameters { get; private set; }

        /// <summary>
        /// スイッチの種類（名前が <see cref="CommandLineSwitchType"/> にないものは Unknown）。
        /// </summary>
        public CommandLineSwitchType Type { get; private set; }

        public bool HasParameters
        {
            get { return Parameters.Any(); }
        }

        public CommandLineSwitch(string name, IEnumerable<string> parameters)
        {
            Name = name;
            Parameters = new CommandLineSwitchParameters(parameters);
            CommandLineSwitchType type;
            // TryParse ignores case, so a switch spelled in any letter case maps to the same Type.
            Type = Enum.TryParse(name, true, out type) ? type : CommandLineSwitchType.Unknown;
        }

        /// <summary>
        /// Builds a switch named after the enum member, with no parameters.
        /// </summary>
        protected CommandLineSwitch(CommandLineSwitchType type)
            : this(type.ToString(), null)
        {
        }
    }

    internal sealed class CommandLineSwitches
        : IEnumerable<CommandLineSwitch>
    {
        private IEnumerable<CommandLineSwitch> switches;

        public CommandLineSwitch this[string name]
        {
            // Looks up a switch by name, ignoring case; returns null when no switch has that name.
            get { return switches.SingleOrDefault(item => string.Compare(item.Name, name, ignoreCase: true) == 0); }
        }

        public IEnumerable<string> Names
        {
            get { return switches.Select(item => item.Name); }
        }

        /// <summary>
        /// The command line the switches were read from (CommandLineHelper reads its /name:value
        /// form from it).
        /// </summary>
        public string Source { get; private set; }

        public CommandLineSwitches(string commandLine = null)
        {
            // A null or whitespace argument falls back to this process's own command line.
            Source = string.IsNullOrWhiteSpace(commandLine) ? Environment.CommandLine : commandLine;
            switches = Analyze(Source);
        }

        public bool Contains(string name)
        {
            return switches.Any(item => string.Compare(item.Name, name, ignoreCase: true) == 0);
        }

        private IEnumerable<CommandLineSwitch> Analyze(string commandLine)
        {
            // Only reached when Environment.CommandLine itself is empty, because the constructor
            // replaces blank input.
            if (string.IsNullOrEmpty(commandLine))
            {
                return Enumerable.Empty<CommandLineSwitch>();
            }

            // Finds each / followed by a word, with an optional parenthesised argument list. The
            // greedy .+ stretches that list to the last closing parenthesis on the line. For
            // app.exe /open(file.xml, "a b") the function is open and the parameters text is
            // file.xml, "a b".
            var regex = string.Format("{0}(?<function>\\w+)(\\((?<parameters>.+)\\))?", Regex.Escape("/"));
            // FormerUnique is keyed on the function name. The argument text is cut into quoted
            // runs, kept with their quotes, or runs of characters other than whitespace and
            // commas. The example therefore yields file.xml and "a b", and
            // CommandLineSwitchParameters later trims those quotes.
            var matches = commandLine.Matches(regex)
                .FormerUnique(match => match.Groups["function"].Value, null)
                .Select(match => new CommandLineSwitch(match.Groups["function"].Value, (match.Groups["parameters"].Success) ? match.Groups["parameters"].Value.Matches("(\".+?\")|([\\S-[,]]+)").Select(item => item.Value) : null))
                .ToArray();
            return matches;
        }

        IEnumerator<CommandLineSwitch> IEnumerable<CommandLineSwitch>.GetEnumerator()
        {
            return switches.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<CommandLineSwitch>)this).GetEnumerator();
        }
    }

    /// <summary>
    /// コマンドラインを他プロセスとやり取りします
    /// </summary>
    internal sealed class CommandLineTransmission
        : IDisposable
    {
        /// <summary>
        /// Windows message number of WM_COPYDATA, used both to send a command line and to recognise
        /// an incoming one.
        /// </summary>
        private const int WM_COPYDATA = 0x4A;

        private HwndSource hwndSource;

        private bool disposed = false;

        /// <summary>
        /// Starts with a no-op handler, so raising the event needs no null check.
        /// </summary>
        public event Action<CommandLineSwitches> Received = _ => { };

        /// <summary>
        /// With no argument, the application's main window is hooked. The window must already have
        /// an HwndSource; otherwise hwndSource is null and AddHook throws.
        /// </summary>
        public CommandLineTransmission(Window window = null)
        {
            if (window == null)
            {
                window = Application.Current.MainWindow;
            }

            hwndSource = PresentationSource.FromVisual(window) as HwndSource;
            hwndSource.AddHook(HookProc);
        }

        /// <summary>
        /// 自プロセスのコマンドラインを送信します。
        /// </summary>
        /// <param name="hWnd">対象プロセスのメインウィンドウハンドル。</param>
        public static void SendTo(IntPtr hWnd)
        {
            // SendMessage is synchronous and returns only after the target window has handled the
            // message; its result is ignored.
            var receivedData = new COPYstringDATASTRUCT(Environment.CommandLine);

            SendWM_COPYDATA(hWnd, WM_COPYDATA, IntPtr.Zero, ref receivedData);
        }

        [DllImport("User32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Unicode)]
        private static extern int SendWM_COPYDATA(IntPtr hWnd, int msg, IntPtr wParam, ref COPYstringDATASTRUCT lParam);

        private struct COPYstringDATASTRUCT
        {
            public IntPtr dwData;           // アプリケーションが送るデータ
            public int cbData;              // lpDataのサイズ(バイト数)
            public string lpData;           // 送信データ

            public COPYstringDATASTRUCT(string data)
            {
                dwData = IntPtr.Zero;
                // Counts the UTF-16 bytes of the text, so "abc" gives 6.
                cbData = Encoding.Unicode.GetByteCount(data);
                lpData = data;
            }
        }

        private IntPtr HookProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            try
            {
                if (msg == WM_COPYDATA)
                {
                    // The data behind lParam is valid only while the sender's SendMessage is in
                    // progress, so it is copied out here before the handler is queued.
                    var data = (COPYstringDATASTRUCT)Marshal.PtrToStructure(lParam, typeof(COPYstringDATASTRUCT));
                    // BeginInvoke queues the parsing and the Received handlers, so the sending
                    // process is released without waiting for them.
                    this.hwndSource.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.Received(new CommandLineSwitches(data.lpData));
                    }));
                    // Marking the message handled stops WPF from passing it to later hooks and to
                    // the window.
                    handled = true;
                }
            }
            catch
            {
            }

            // Zero is returned whether or not the message was recognised, and an exception during
            // the copy is discarded by the catch above.
            return IntPtr.Zero;
        }

        ~CommandLineTransmission()
        {
            // Dispose(false) does not touch hwndSource, so the finalizer never removes the hook.
            this.Dispose(false);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The hook is removed on Dispose, when one was added. The disposed flag makes repeat
        /// calls do nothing.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing && this.hwndSource != null)
                {
                    this.hwndSource.RemoveHook(HookProc);
                }
                this.disposed = true;
            }
        }

    }
}
