using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace PdfConvertor.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartStopsAtTheLicenceCallAndWritesNothing()
        {
            string dir = Samples.Dir();
            string input = Samples.Pdf(dir);
            string output = Path.Combine(dir, "out.txt");
            DateTime now = DateTime.Now;
            string hash = MD5.EncryptMD5((12476 + 7113 * now.Hour + 77 * now.Minute).ToString());
            var info = new ProcessStartInfo("mono", string.Format("\"{0}\" {1} \"{2}\" \"\" \"{3}\" 75 72 1 3 png 1",
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PdfConvertor.exe"), hash, input, output))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            info.EnvironmentVariables["TMP"] = dir;
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process process = Process.Start(info))
            {
                string printed = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                process.WaitForExit();
                Assert.NotEqual(0, process.ExitCode);
                Assert.True(printed.Contains("The licence can't be decrypted"), printed);
            }
            Assert.False(File.Exists(output));
            Directory.Delete(dir, true);
        }
    }
}
