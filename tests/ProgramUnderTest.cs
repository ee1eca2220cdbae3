/*
 * Runs the built program from a temporary folder and lets tests read, change and call into its
 * main form. The constructor copies the program's build output and the test assemblies into that
 * folder and writes the changed ini. If the ini names a COM port, it opens a serial line there. It
 * then creates an AppDomain based on the folder and a FormHost inside it; Start returns once the
 * form is shown or closed. Every later call crosses into that domain by remoting and runs on the
 * form's UI thread, while a timer answers message boxes. Dispose closes the form, unloads the
 * domain and deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // The program HTTPClient_demo as a user runs it: a copy of its output folder as working folder, its shipped ini
    // with the given "key=value" changes, and Form1 shown on a UI thread of its own in an AppDomain of its own
    // (so its static fields start fresh each time). Message boxes are answered Yes at once and their texts kept.
    public sealed class ProgramUnderTest : IDisposable
    {
        /// <summary>
        /// A new folder per instance: the GUID in "N" format is 32 hex digits without dashes.
        /// </summary>
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "prog_" + Guid.NewGuid().ToString("N"));
        readonly AppDomain domain;
        /// <summary>
        /// A remoting proxy: every call on it runs in the program's domain.
        /// </summary>
        readonly FormHost host;

        public ProgramUnderTest(params string[] iniChanges)
        {
            // The program must be built first. Directory.GetFiles is not recursive, and only .dll,
            // .exe and .config files are copied.
            string output = Path.Combine(ModuleLine.RepoRoot, "HTTPClient_demo", "bin", "Debug", "net48");
            Directory.CreateDirectory(Dir);
            foreach (string file in Directory.GetFiles(output))
                if (file.EndsWith(".dll") || file.EndsWith(".exe") || file.EndsWith(".config")) File.Copy(file, Path.Combine(Dir, Path.GetFileName(file)));
            // The new domain loads assemblies from Dir, so FormHost's assembly and its xunit
            // references must sit there. Overwrite is allowed in case the build output already
            // holds copies.
            foreach (string dll in new[] { "Tests.dll", "xunit.core.dll", "xunit.abstractions.dll" })
                File.Copy(Path.Combine(ModuleLine.RepoRoot, "tests", "bin", "Debug", "net48", dll), Path.Combine(Dir, dll), true);
            string ini = File.ReadAllText(Path.Combine(ModuleLine.RepoRoot, "HTTPClient_demo", "HTTPClient_demo.ini"));
            // Trace: "port=80" turns the line "port=1\r\n" into "port=80\n", since ".*" also takes
            // the "\r". "port" drops the whole line. A key that is not in the ini is not added.
            // The "$" is doubled so that it stays literal in the replacement.
            foreach (string change in iniChanges)      // "key=value" sets a key, "key" removes it
                ini = Regex.Replace(ini, "^" + change.Split('=')[0] + "=.*(\n|$)", change.Contains("=") ? change.Replace("$", "$$") + "\n" : "", RegexOptions.Multiline);
            File.WriteAllText(IniPath, ini);

            // The changed ini is read, so an iniChanges entry can switch the program to serial
            // mode.
            Match com = Regex.Match(ini, "^ip_address=(COM[0-9]+)", RegexOptions.Multiline);
            if (com.Success) Line = new ModuleLine(com.Groups[1].Value, null, Dir);     // the serial line in the working folder
            // Relative paths the program opens then resolve inside Dir. The current directory is
            // process-wide, which is why the assembly attribute above turns off parallel tests.
            Environment.CurrentDirectory = Dir;
            domain = AppDomain.CreateDomain("HTTPClient_demo.exe", null, new AppDomainSetup { ApplicationBase = Dir + "/" });
            // This loads the "Tests" assembly from Dir. FormHost is a MarshalByRefObject, so a
            // proxy comes back.
            host = (FormHost)domain.CreateInstanceAndUnwrap("Tests", typeof(FormHost).FullName);
            host.Start();
        }

        /// <summary>
        /// Null unless ip_address is a COM port.
        /// </summary>
        public readonly ModuleLine Line;      // serial mode (ip_address=COMn): the line to the module stand-in
        public string IniPath { get { return Path.Combine(Dir, "HTTPClient_demo.ini"); } }
        public string[] Messages { get { return host.Messages; } }

        // "name" or "name.Member.0.Member": a field or property of Form1 (static or not), then members or array items of that value
        public object Get(string path) { return host.Get(path); }
        /// <summary>
        /// The path resolves as in Get, and its last name is the field or property written.
        /// </summary>
        public void Set(string path, object value) { host.Set(path, value); }
        // a method of Form1, run on its UI thread (as its event handlers are)
        public object Call(string method, params object[] args) { return host.Call(method, args); }
        // the texts of a ListView's rows, a string[] of sub-item texts per row
        public string[][] Rows(string listView) { return host.Rows(listView); }

        // waits until condition() holds, polling; false after the timeout
        public static bool WaitFor(Func<bool> condition, int timeoutMs = 20000)
        {
            // With the default 20000 ms, the condition is checked up to 200 times, 100 ms apart.
            // One more check after the last sleep catches a condition that became true during it.
            for (int waited = 0; waited < timeoutMs; waited += 100)
            {
                if (condition()) return true;
                Thread.Sleep(100);
            }
            return condition();
        }

        public string ReadLog(string name)
        {
            // FileShare.ReadWrite lets the log be read while the program still holds it open for
            // writing.
            using (var stream = new FileStream(Path.Combine(Dir, name), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                return new StreamReader(stream, System.Text.Encoding.GetEncoding("shift_jis")).ReadToEnd();
        }

        /// <summary>
        /// Closes the form but keeps the domain; a later Dispose calls host.Close again, which then
        /// returns at once.
        /// </summary>
        public void Close() { host.Close(); }

        public void Dispose()
        {
            // The form is closed before the domain is unloaded, and the current directory leaves
            // Dir before Dir is deleted. An IOException from files still held leaves the folder
            // behind instead of failing the test.
            host.Close();
            AppDomain.Unload(domain);
            if (Line != null) Line.Dispose();
            Environment.CurrentDirectory = Path.GetTempPath();
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }
    }

    // Lives in the program's AppDomain.
    public class FormHost : MarshalByRefObject
    {
        Form form;
        Thread ui;
        readonly List<string> messages = new List<string>();
        /// <summary>
        /// Fires every 200 ms on thread-pool threads, apart from the form's UI thread.
        /// </summary>
        System.Threading.Timer closer;

        public string[] Messages { get { lock (messages) return messages.ToArray(); } }

        public void Start()
        {
            // Either event releases Start, so a form that closes before it is shown does not hold
            // Start for the whole 60 s.
            var shown = new ManualResetEvent(false);
            closer = new System.Threading.Timer(_ => CloseMessageBoxes(), null, 200, 200);
            ui = new Thread(() =>
            {
                form = (Form)Activator.CreateInstance(Type.GetType("Example.Form1, HTTPClient_demo"));
                form.Shown += (s, e) => shown.Set();
                form.FormClosed += (s, e) => shown.Set();
                Application.Run(form);
            });
            // Windows Forms needs a single-threaded apartment.
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            // Returns after 60 s even if neither event came.
            shown.WaitOne(60000);
        }

        /// <summary>
        /// Any open form with a private instance field msgbox_text counts as a message box.
        /// OpenForms is copied first because forms can open or close during the loop. Tag marks a
        /// form whose text was already recorded, so a box still open at the next tick is recorded
        /// only once. Setting DialogResult on the box's own thread closes it with Yes.
        /// </summary>
        void CloseMessageBoxes()
        {
            foreach (Form open in new System.Collections.ArrayList(Application.OpenForms))
            {
                FieldInfo text = open.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                // BeginInvoke needs a window handle, so forms without one wait for a later tick.
                if (text == null || !open.IsHandleCreated) continue;
                lock (messages)
                {
                    if (open.Tag == null) messages.Add((string)text.GetValue(open));
                    open.Tag = "closed";
                }
                open.BeginInvoke(new MethodInvoker(() => open.DialogResult = DialogResult.Yes));
            }
        }

        const BindingFlags ALL = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// Invoke blocks until f has run on the UI thread, and an exception from f is rethrown to
        /// the caller.
        /// </summary>
        object OnUi(Func<object> f)
        {
            object result = null;
            form.Invoke(new MethodInvoker(() => result = f()));
            return result;
        }

        /// <summary>
        /// Walks names[0..count) from the form; Set passes one less so it stops at the owner of the
        /// member it writes. A numeric name indexes only into an Array; for example, "buf.2" on an
        /// int[] field gives its third item. Each name is looked up as a field first, then as a
        /// property.
        /// </summary>
        object Resolve(string[] names, int count)
        {
            object value = form;
            for (int i = 0; i < count; i++)
            {
                int index;
                if (value is Array && int.TryParse(names[i], out index)) { value = ((Array)value).GetValue(index); continue; }
                Type type = value.GetType();
                FieldInfo field = type.GetField(names[i], ALL);
                value = field != null ? field.GetValue(value) : type.GetProperty(names[i], ALL).GetValue(value, null);
            }
            return value;
        }

        public object Get(string path)
        {
            string[] names = path.Split('.');
            return OnUi(() => Resolve(names, names.Length));
        }

        public void Set(string path, object value)
        {
            string[] names = path.Split('.');
            OnUi(() =>
            {
                object owner = Resolve(names, names.Length - 1);
                string last = names[names.Length - 1];
                FieldInfo field = owner.GetType().GetField(last, ALL);
                if (field != null) field.SetValue(owner, value);
                else owner.GetType().GetProperty(last, ALL).SetValue(owner, value, null);
                return null;
            });
        }

        public object Call(string method, object[] args)
        {
            // This picks the first method, public or not, static or not, with that name and number
            // of parameters. Invoke wraps an exception from the method in a
            // TargetInvocationException.
            MethodInfo info = Array.Find(form.GetType().GetMethods(ALL), m => m.Name == method && m.GetParameters().Length == args.Length);
            return OnUi(() => info.Invoke(form, args));
        }

        /// <summary>
        /// The ListView must be a direct member of the form. Each row starts with the item's own
        /// text, which is its first sub-item.
        /// </summary>
        public string[][] Rows(string listView)
        {
            return (string[][])OnUi(() =>
            {
                var rows = new List<string[]>();
                foreach (ListViewItem item in ((ListView)Resolve(new[] { listView }, 1)).Items)
                {
                    var texts = new List<string>();
                    foreach (ListViewItem.ListViewSubItem sub in item.SubItems) texts.Add(sub.Text);
                    rows.Add(texts.ToArray());
                }
                return rows.ToArray();
            });
        }

        public void Close()
        {
            // Returns at once if Start was not called or Close already ran.
            if (ui == null) return;
            // BeginInvoke queues Close on the UI thread. The closer timer is disposed only after
            // the join, so message boxes shown while closing are still answered.
            if (ui.IsAlive && form.IsHandleCreated) form.BeginInvoke(new MethodInvoker(form.Close));
            ui.Join(30000);
            closer.Dispose();
            ui = null;
        }

        /// <summary>
        /// A null lease keeps the proxy alive while the domain lives, however long the test runs.
        /// </summary>
        public override object InitializeLifetimeService() { return null; }
    }
}
