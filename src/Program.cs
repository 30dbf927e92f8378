using System;
using System.Diagnostics;
using System.Globalization;
using System.Threading;

namespace PowerShell.HostService.Console
{
    internal sealed class Program
    {
        private static AutoResetEvent _processExitEvent = new AutoResetEvent(false);

        public static void Main(string[] args)
        {
            // GetProcessById throws when no process has that id, and the empty catch turns that
            // into an immediate exit.
            try
            {
                // Validate that we have an argument that represents the host process pid
                if (args.Length != 1 || !args[0].StartsWith("/hpPid:", StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }

                // Parse out the parent PID
                int parentProcessId;
                // NumberStyles.None accepts digits only, so "/hpPid:-5" or "/hpPid: 12" fails and
                // the process exits.
                if (!int.TryParse(args[0].Remove(0, "/hpPid:".Length), NumberStyles.None, CultureInfo.InvariantCulture, out parentProcessId))
                {
                    return;
                }

                // If the host process exits, then we can exit too
                Process hostProc = Process.GetProcessById(parentProcessId);
                if (hostProc != null)
                {
                    // Exited is only raised when EnableRaisingEvents is true, so this must come
                    // before waiting or the wait never ends. The handler goes first, or an exit in
                    // between is raised to no one.
                    hostProc.Exited += (sender, eventArgs) => _processExitEvent.Set();
                    hostProc.EnableRaisingEvents = true;
                }

                _processExitEvent.WaitOne();
            }
            catch { }
        }
    }
}
