using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using Xunit;

// The registry and the tracing singletons are shared by the whole process and by the programs it starts.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EvroTro.Tests
{
    public class SybeRelTests
    {
        private static string Run(params string[] args)
        {
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SybeRel.exe") + "\" \"" + string.Join("\" \"", args) + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            using (Process process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output.Trim();
            }
        }

        private static readonly string Name = "SybeRelTest" + Guid.NewGuid().ToString("N");

        [Fact]
        public void SetGetListAndRemoveClientValues()
        {
            Run("set", "REG_SZ", Name, "hello");
            Assert.Equal("hello", Run("get", "REG_SZ", Name));
            Assert.Contains(Name + " hello", Run("get"));

            Run("set", "REG_DWORD", Name + "Num", "42");
            Assert.Equal("42", Run("get", "REG_DWORD", Name + "Num"));

            Run("remove", @"Software\EvroTro\Client", Name);
            Run("remove", @"Software\EvroTro\Client", Name + "Num");
            Assert.DoesNotContain(Name, Run("get"));
            Assert.Equal("", Run("get", "REG_SZ", Name));
            Assert.Equal("0", Run("get", "REG_DWORD", Name + "Num"));
        }

        [Fact]
        public void SetAndGetUnderAnotherPath()
        {
            string path = @"Software\EvroTro\" + Name;
            Run("set", "REG_SZ", "Value", "there", path);
            Assert.Equal("there", Run("get", "REG_SZ", "Value", path));
            Assert.Equal("", Run("get", "REG_SZ", "Value"));
            Registry.CurrentUser.DeleteSubKeyTree(path);
        }

        [Fact]
        public void GetvalReadsThePresenterCommand()
        {
            using (RegistryKey key = Registry.ClassesRoot.CreateSubKey(@"stpresent2\shell\open\command"))
            {
                key.SetValue(Name, "presenter.exe %1");
            }
            try
            {
                Assert.Equal("presenter.exe %1", Run("getval", Name));
            }
            finally
            {
                using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(@"stpresent2\shell\open\command", true))
                {
                    key.DeleteValue(Name);
                }
            }
        }

        [Fact]
        public void FailuresAreReportedNotThrown()
        {
            Assert.Equal("subkey not found", Run("remove", @"Software\EvroTro\" + Name, "Value"));
            Assert.StartsWith("System.FormatException", Run("set", "REG_DWORD", Name, "many"));
            Assert.Equal("0", Run("get", "REG_DWORD", Name));
        }
    }
}
