// Stand-in for Windows' notepad.exe, with which the program shows its access log search result
// (Process.Start("notepad.exe", file), which Mono runs from the program's folder): a window showing the
// file's text. Own code. Built into the program's output folder on Linux by HTTPClient_demo/HTTPClient_demo.csproj.
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

static class Notepad
{
    [STAThread]
    static void Main(string[] args)
    {
        Form form = new Form { Text = Path.GetFileName(args[0]) + " - notepad", Width = 800, Height = 600 };
        // Read-only, unlike Notepad, which lets the text be edited and saved.
        form.Controls.Add(new TextBox
        {
            Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false, Dock = DockStyle.Fill,
            Text = File.ReadAllText(args[0], Encoding.GetEncoding("shift_jis")),
        });
        Application.Run(form);
    }
}
