#nullable enable
using System.Diagnostics;
using System.Linq;
namespace PaintDotNet.Diagnostics
{
    internal static class ProcessUtil
    {
        /// <summary>
        /// Starts the program without a shell, each argument quoted where it holds a space, waits
        /// for it and returns its exit code.
        /// </summary>
        public static int TryExec(string fileName, string[] args, ProcessExecOptions options, string? workingDirectory)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo(fileName, string.Join(" ", args.Select(arg => arg.Contains(" ") ? $"\"{arg}\"" : arg)))
            {
                UseShellExecute = false
            };
            if (workingDirectory is not null)
            {
                startInfo.WorkingDirectory = workingDirectory;
            }
            using (Process process = Process.Start(startInfo))
            {
                process.WaitForExit();
                return process.ExitCode;
            }
        }
    }
}
