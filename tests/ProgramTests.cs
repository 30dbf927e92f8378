/*
 * Checks that Program.Main keeps running while the process named by its pid argument lives, and
 * returns once that process dies or the arguments are malformed, using a real "sleep" process as
 * host.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Xunit;

namespace PowerShell.HostService.Console.Tests
{
    public class ProgramTests
    {
        [Fact]
        public async Task RunsWhileTheHostLivesAndEndsWithIt()
        {
            using Process host = Process.Start("sleep", "30");
            Task main = Task.Run(() => Program.Main(new[] { "/HPPID:" + host.Id }));

            await Task.Delay(1000);
            // One second in, Main must still be waiting on the live host.
            Assert.False(main.IsCompleted);
            host.Kill();
            // WaitAsync throws TimeoutException, failing the test, if Main hasn't returned within
            // five seconds of the kill.
            await main.WaitAsync(TimeSpan.FromSeconds(5));
        }

        // Each bad start has a live pid at hand, so a broken check would make Main wait.
        [Theory]
        [InlineData("/hpTid:{0}")]
        [InlineData("/hpPid: {0}")]
        [InlineData("/hpPid:{0}", "second")]
        [InlineData("/hpPid:2147483647")]
        public async Task BadStartEndsAtOnce(params string[] args)
        {
            using Process host = Process.Start("sleep", "30");
            // Each {0} becomes the live pid; the last case has no placeholder and keeps its fixed
            // number.
            string[] withPid = Array.ConvertAll(args, arg => string.Format(arg, host.Id));

            // Main must return within two seconds, well before the host would exit.
            await Task.Run(() => Program.Main(withPid)).WaitAsync(TimeSpan.FromSeconds(2));
            host.Kill();
        }
    }
}
