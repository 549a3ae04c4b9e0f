using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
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

        /// <summary>Runs the scenario in a fresh program folder.</summary>
        public static void Run(Action<Harness> scenario)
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
                string from = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
                {
                    string to = Path.Combine(folder, file.Substring(from.Length));
                    Directory.CreateDirectory(Path.GetDirectoryName(to));
                    File.Copy(file, to);
                }

                ProcessStartInfo start = new ProcessStartInfo("mono", "--debug Tests.exe " + test.DeclaringType.FullName + " " + test.Name);
                start.WorkingDirectory = folder;
                start.UseShellExecute = false;
                start.RedirectStandardOutput = start.RedirectStandardError = true;
                start.EnvironmentVariables[ChildVariable] = "1";
                start.EnvironmentVariables["MONO_IOMAP"] = "all";
                start.EnvironmentVariables["HOME"] = folder;
                using (Process child = Process.Start(start))
                {
                    var error = child.StandardError.ReadToEndAsync();
                    var output = child.StandardOutput.ReadToEndAsync();
                    if (!child.WaitForExit(120 * 1000))
                        child.Kill();
                    child.WaitForExit();
                    Assert.True(child.ExitCode == 0, output.Result + error.Result);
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

        /// <summary>
        /// Serves Files (path to content) on 127.0.0.1 as the vendor's server would, and points
        /// Domainlist.inc at its Firmware/ folder. Paths it lacks answer 404.
        /// </summary>
        public string Serve()
        {
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            HttpListener listener = new HttpListener();
            // Any host name, so that a request for the vendor's address through this proxy is served.
            listener.Prefixes.Add("http://*:" + port + "/");
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    HttpListenerContext context = listener.GetContext();
                    byte[] content;
                    lock (Requests)
                        Requests.Add(context.Request.Url.AbsolutePath);
                    if (Files.TryGetValue(context.Request.Url.AbsolutePath, out content))
                        context.Response.OutputStream.Write(content, 0, content.Length);
                    else
                        context.Response.StatusCode = 404;
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();
            string domain = "http://127.0.0.1:" + port + "/Firmware/";
            File.WriteAllText("Domainlist.inc", "; test server\nDefault: " + domain + "\n");
            return domain;
        }

        public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
        public readonly List<string> Requests = new List<string>();

        /// <summary>Puts the stand-in server's shipped files (stubs/server) into Files.</summary>
        public void AddShippedServer()
        {
            foreach (string file in Directory.GetFiles("server", "*", SearchOption.AllDirectories))
                Files[file.Substring("server".Length).Replace('\\', '/')] = File.ReadAllBytes(file);
        }

        public int RequestCount(string path)
        {
            lock (Requests)
                return Requests.Count(r => r == path);
        }

        public void Plug(params string[] deviceIds)
        {
            File.WriteAllLines("USBDevices.txt", deviceIds);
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
                Thread.Sleep(20);
            }
        }
    }
}
