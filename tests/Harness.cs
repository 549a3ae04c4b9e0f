using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Syratra;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Runs a test of Form1 as the program runs: in a process of its own started from a temporary
    /// copy of the program's folder, which is also its current folder (Form1 takes its folder from
    /// the command line). There it starts Form1 and reaches its private members.
    /// </summary>
    public sealed class Harness
    {
        private const string ChildVariable = "UPDATER_TEST_CHILD";

        public Form1 Form;

        /// <summary>Runs the scenario in a fresh program folder; extra files are written there first.</summary>
        public static void Run(Action<Harness> scenario, params string[] files)
        {
            if (Environment.GetEnvironmentVariable(ChildVariable) != null)
            {
                scenario(new Harness());
                return;
            }
            MethodBase test = new StackFrame(1).GetMethod();
            string folder = Path.Combine(Path.GetTempPath(), "updater-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
                    File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
                for (int i = 0; i + 1 < files.Length; i += 2)
                    File.WriteAllText(Path.Combine(folder, files[i]), files[i + 1]);

                ProcessStartInfo start = new ProcessStartInfo("mono", "--debug Tests.exe " + test.DeclaringType.FullName + " " + test.Name);
                start.WorkingDirectory = folder;
                start.UseShellExecute = false;
                start.RedirectStandardOutput = start.RedirectStandardError = true;
                start.EnvironmentVariables[ChildVariable] = "1";
                using (Process child = Process.Start(start))
                {
                    string error = child.StandardError.ReadToEndAsync().Result;
                    string output = child.StandardOutput.ReadToEnd();
                    child.WaitForExit();
                    Assert.True(child.ExitCode == 0, output + error);
                }
            }
            finally
            {
                try { Directory.Delete(folder, true); } catch (IOException) { }
            }
        }

        /// <summary>The child's start: runs one test method, whose Run call then runs its scenario.</summary>
        public static int Main(string[] args)
        {
            try
            {
                Type type = typeof(Harness).Assembly.GetType(args[0]);
                type.GetMethod(args[1]).Invoke(Activator.CreateInstance(type), null);
                return 0;
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine(e.InnerException);
                return 1;
            }
        }

        public Form1 Start()
        {
            Form = new Form1();
            Form.Show();
            return Form;
        }

        public T Get<T>(string name)
        {
            FieldInfo field = typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
            return (T)field.GetValue(field.IsStatic ? null : Form);
        }

        public void Set(string name, object value)
        {
            FieldInfo field = typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
            field.SetValue(field.IsStatic ? null : Form, value);
        }

        public object Call(string name, params object[] args)
        {
            MethodInfo method = typeof(Form1).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
            return method.Invoke(method.IsStatic ? null : Form, args);
        }

        public string Text(string control)
        {
            return Get<Control>(control).Text;
        }

        /// <summary>Runs the form's message loop until the condition holds, or fails after the timeout.</summary>
        public void WaitFor(Func<bool> condition, int seconds = 20)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.Elapsed.TotalSeconds < seconds, "timed out");
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }
    }
}
