using System;
using System.Diagnostics;
using System.IO;
using Xunit;
using Xunit.Abstractions;

namespace Durak.Tests
{
    /// <summary>
    /// Jobs 1 to 4 as `dotnet run --project host -- --job NAME` runs them: each start in a process of its own (the
    /// program's singletons live for a process), checking what the start printed: the server stand-in's requests and
    /// answers, and the program's log. They use the server stand-in's fixed port, so they run in the start's collection.
    /// </summary>
    [Collection("Start")]
    public class Jobs1To4Tests
    {
        private readonly ITestOutputHelper _output;

        public Jobs1To4Tests(ITestOutputHelper output)
        {
            _output = output;
        }

        /// <summary>Runs the host with these arguments; returns its exit code and what it printed.</summary>
        private (int Code, string Output) Start(string args, bool refuseSignIn = false)
        {
            string host = Path.Combine(AppContext.BaseDirectory, "Host.dll");
            for (int attempt = 0; ; attempt++)
            {
                var info = new ProcessStartInfo("dotnet", "\"" + host + "\" " + args) { RedirectStandardOutput = true, RedirectStandardError = true };
                info.Environment["DURAK_SIGNIN_REFUSE"] = refuseSignIn ? "1" : "0";
                using (var process = Process.Start(info))
                {
                    var error = process.StandardError.ReadToEndAsync();
                    string output = process.StandardOutput.ReadToEnd();
                    process.WaitForExit();
                    output += error.Result;
                    // The port is the machine's: another start holding it is waited out.
                    if (output.Contains("Address already in use") && attempt < 20)
                    {
                        System.Threading.Thread.Sleep(1000);
                        continue;
                    }
                    _output.WriteLine(output);
                    return (process.ExitCode, output);
                }
            }
        }

        [Fact]
        public void VkSignInFromTheLobbyBindsTheProviderToTheAccount()
        {
            var (code, output) = Start("--job vk --frames 2400");

            Assert.Equal(0, code);
            Assert.Contains("AuthenticateVK() authenticate callback: success == True", output);
            Assert.Contains("<- AuthByProvider", output);
            Assert.Contains("-> BindProvider", output);
        }

        [Fact]
        public void GoogleSignInFromTheLobbyBindsTheProviderToTheAccount()
        {
            var (code, output) = Start("--job google --frames 2400");

            Assert.Equal(0, code);
            Assert.Contains("<- AuthByProvider", output);
            Assert.Contains("-> BindProvider", output);
        }

        [Fact]
        public void ARefusedSignInTakesTheAuthErrorPathAndBindsNothing()
        {
            var (code, output) = Start("--job vk --frames 2400", refuseSignIn: true);

            Assert.Equal(0, code);
            Assert.Contains("AuthenticateVK_error", output);
            Assert.DoesNotContain("<- AuthByProvider", output);
            Assert.DoesNotContain("-> BindProvider", output);
        }
    
        [Fact]
        public void AStoredTokenTheServerRefusesLeadsToASignInAgain()
        {
            // The first start keeps its token in the data folder; the second start's server stand-in never issued it.
            string data = Path.Combine(Path.GetTempPath(), "durak-jobs-" + Guid.NewGuid().ToString("N"));
            try
            {
                Assert.Equal(0, Start("--data \"" + data + "\"").Code);
                var (code, output) = Start("--data \"" + data + "\"");

                Assert.Equal(0, code);
                Assert.Contains("<- Authorization", output);
                Assert.Contains("-> ServerError", output);
                Assert.DoesNotContain("presses \"new game\"", output);
                Assert.Contains("lobby reached", output);
            }
            finally
            {
                try { Directory.Delete(data, true); } catch (IOException) { }
            }
        }
    }
}
