/*
 * Launches the TestCodeCoverage executable from the test assembly's own folder and drives its
 * adder window through White. After the test, any leftover process of that name is killed.
 * TestInitialize starts a fresh process and finds its window before each test; TestCleanup asserts
 * the process is gone before disposing the Application. The class is also White's additional wait
 * hook. WaitFor polls a stored condition for up to five seconds, then resets it and signals
 * EventSynch, which the test waits on with timeouts.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using White.Core;
using White.Core.Configuration;
using White.Core.UIItems;
using White.Core.UIItems.WindowItems;
using Button = White.Core.UIItems.Button;

namespace UnitTests
{
    [TestClass]
    public class UnitTest1 : IWaitHook
    {
        /// <summary>
        /// Auto-reset, so each Set releases a single WaitOne. The test's waits all carry timeouts,
        /// so they also act as plain delays when nothing signals.
        /// </summary>
        protected readonly AutoResetEvent EventSynch = new AutoResetEvent(false);
        Application application;
        Window mainWindow;
        /// <summary>
        /// Starts as an always-true condition, so WaitFor returns at once until WaitCondition
        /// stores a pending one.
        /// </summary>
        Func<bool> waitCondition = () => true;

        [TestInitialize]
        public void TestInitialize()
        {
            application = Launch();
            mainWindow = GetTestHarnessWindowViaWhiteApi(application);
        }

        [TestCleanup]
        public void TestCleanup()
        {
            CloseAndAssertTestHarnessIsNotRunning();
            application.Dispose();
        }


        [TestMethod]
        public void AdderUXRunner()
        {
            EventSynch.WaitOne(2000);

            TextBox one = mainWindow.Get<TextBox>("One");
            TextBox two = mainWindow.Get<TextBox>("Two");
            TextBox total = mainWindow.Get<TextBox>("Total");
            Button add = mainWindow.Get<Button>("Add");

            one.Text = "1";
            two.Text = "2";

            add.Click();
            EventSynch.WaitOne(1000);
            // Traced case: "1" plus "2" is expected to show "3".
            Assert.AreEqual("3", total.Text);

            // A non-numeric operand, here "x" with "2", is expected to leave Total empty.
            one.Text = "x";
            add.Click();
            EventSynch.WaitOne(1000);
            Assert.AreEqual("", total.Text);
        }

        /// <summary>
        /// A failed launch is only logged and yields null. GetTestHarnessWindowViaWhiteApi turns
        /// that null into a failed assertion.
        /// </summary>
        protected Application Launch()
        {
            ProcessStartInfo startInfo = GetProcessStartInfo();
            Application manager = null;
            try
            {
                manager = Application.Launch(startInfo);
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
            }
            return manager;
        }

        protected Window GetTestHarnessWindowViaWhiteApi(Application manager)
        {
            Assert.IsNotNull(manager, "Failed to launch TestHarness.exe");

            Window win = null;
            int attempts = 0;
            // One initial lookup plus five retries, one second apart. If all six fail, win stays
            // null and the assertion below fails.
            while (true)
            {
                try
                {
                    win = manager.GetWindow("MainWindow");
                }
                catch
                {
                    if (attempts == 5) break;
                    attempts++;
                    Thread.Sleep(1000);
                    continue;
                }
                break;
            }
            Assert.IsNotNull(win, "Failed to find 'MainWindow'");

            // Registered only after the window is found, so window lookup runs without this hook.
            CoreAppXmlConfiguration.Instance.AdditionalWaitHook = this;
            return win;
        }

        private ProcessStartInfo GetProcessStartInfo()
        {
            var startInfo = new ProcessStartInfo
            {
                WorkingDirectory = GetWorkingDirectory(),
                FileName = Executable,
                UseShellExecute = true,
                CreateNoWindow = false
            };
            return startInfo;
        }

        private string GetWorkingDirectory()
        {
            // CodeBase is a file URI. UriBuilder and unescaping turn it into a local path, so for
            // example %20 becomes a space. Its directory becomes the working directory in which
            // the relative Executable name is launched.
            string filePath = Assembly.GetExecutingAssembly().CodeBase;

            var builder = new UriBuilder(filePath);
            string file = Uri.UnescapeDataString(builder.Path);
            string workingDirectory = Path.GetDirectoryName(file);
            return workingDirectory;
        }
        public void WaitFor(UIItemContainer itemContainer)
        {
            TimeSpan timeout = TimeSpan.FromSeconds(5);
            var started = DateTime.Now;
            Console.WriteLine("Checking condition {0} for {1} state {2}", waitCondition.Method, itemContainer,
                              waitCondition());
            // An already-true condition returns without signalling. Otherwise it polls every 100
            // ms for up to five seconds. It then resets to always-true and sets EventSynch whether
            // the condition came true or timed out.
            if (!waitCondition())
            {
                Console.WriteLine("Condition false.");
                while (!waitCondition() && DateTime.Now - started < timeout)
                {
                    Thread.Sleep(100);
                }
                Console.WriteLine("After Wait {0}.", WaitCondition);
                waitCondition = () => true;
                EventSynch.Set();
            }
        }

        protected Func<bool> WaitCondition
        {
            get { return waitCondition; }
            set
            {
                // The new delegate is evaluated once here. A true result is not stored and signals
                // immediately; a false one is stored for WaitFor.
                if (!value())
                {
                    Console.WriteLine("Wait condition false, storing delegate");
                    waitCondition = value;
                }
                else
                {
                    waitCondition = () => true;
                    Console.WriteLine("Wait condition already true, setting eventsynch");
                    EventSynch.Set();
                }
            }
        }

        protected void CloseAndAssertTestHarnessIsNotRunning()
        {
            // The check sleeps a second before its answer, so a process that exits on its own in
            // that time is not killed.
            if (CheckIfTestHarnessProcessIsRunning())
            {
                KillTestHarnessProcessAndLogResults();
            }
            bool result = CheckIfTestHarnessProcessIsRunning();
            Assert.IsFalse(result, "Process {0} still found to be running even after attempts to close it", Executable);
        }

        /// <summary>
        /// The one-second sleep happens only when a match exists, so an absent process is reported
        /// without delay.
        /// </summary>
        private static bool CheckIfTestHarnessProcessIsRunning()
        {
            if (Process.GetProcessesByName(ProcessName).Length > 0)
            {
                Thread.Sleep(1000);
            }
            return Process.GetProcessesByName(ProcessName).Length > 0;
        }

        private static void KillTestHarnessProcessAndLogResults()
        {
            var sb = new StringBuilder();
            try
            {
                Process[] list = Process.GetProcessesByName(ProcessName);
                if (list.Length > 0)
                {
                    sb.AppendLine(string.Format("Process {0} is running {1} instances", ProcessName, list.Length));
                    foreach (Process process in list)
                    {
                        sb.AppendLine("Attempting to kill a process instance now");
                        // An exception here is caught and logged, and it ends the loop, so later
                        // instances are left running. The final assertion in
                        // CloseAndAssertTestHarnessIsNotRunning then reports them.
                        process.Kill();
                    }
                }
            }
            catch (Exception ex)
            {
                sb.AppendLine();
                sb.AppendLine("Exception in CloseAndAssertTestHarnessIsNotRunning");
                sb.AppendLine(ex.ToString());
            }
            finally
            {
                Console.WriteLine(sb.ToString());
            }
        }

        /// <summary>
        /// Given without ".exe", since GetProcessesByName matches on the name without its
        /// extension.
        /// </summary>
        private static string ProcessName
        {
            get { return "TestCodeCoverage"; }
        }

        protected virtual string Executable
        {
            get { return @"TestCodeCoverage.exe"; }
        }
    }
}
