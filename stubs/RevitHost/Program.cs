// RevitHost: the README's example. Starts the add-in as Revit would and presses the buttons named
// on the command line; message boxes and dialogs are answered from --answer (in order), else with
// OK, Yes or the dialog's Cancel; --check TEXT ticks the check box of that name or text in the
// dialogs. Prints each Result and message.
//
// Picks come from --pick ID[,ID...] (one pick each, in order), or --pick ID@X,Y,Z for an element
// picked at a point (mm); the document's elements are printed when it opens.
//
//   RevitHost.exe [--addin PATH] [--sfx-home DIR] [--answer ok|yes|no|cancel]... [--check TEXT]... [--pick IDS]... [-auto] [-CSTpath] [-CBRpath] [BUTTON]...
//
// A command the add-in posts (UIApplication.PostCommand) runs after the event or button that posted it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace RevitHost
{
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            string here = AppDomain.CurrentDomain.BaseDirectory;
            string addIn = Path.Combine(here, "CreateSteelDetail.dll");
            string sfxHome = Environment.GetEnvironmentVariable("SFX_INSTALL_DIR");
            if (string.IsNullOrEmpty(sfxHome)) sfxHome = Path.GetFullPath(Path.Combine(here, "..", "..", "..", "..", "Sfx"));
            Queue<DialogResult> answers = new Queue<DialogResult>();
            List<string> buttons = new List<string>();
            List<string> checks = new List<string>();
            List<string> picks = new List<string>();
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--addin": addIn = Path.GetFullPath(args[++i]); break;
                    case "--sfx-home": sfxHome = Path.GetFullPath(args[++i]); break;
                    case "--pick": picks.Add(args[++i]); break;
                    case "--answer": answers.Enqueue((DialogResult)Enum.Parse(typeof(DialogResult), args[++i], true)); break;
                    case "--check": checks.Add(args[++i]); break;
                    default:
                        // Revit's own command-line options (-auto, -CSTpath, -CBRpath ...) are read by the add-in, not pressed.
                        if (!args[i].StartsWith("-")) buttons.Add(args[i]);
                        break;
                }
            }

            // The add-in finds the detailing program's home folder through this setting.
            Environment.SetEnvironmentVariable("SFX_INSTALL_DIR", sfxHome);

            DialogDriver.Start();
            DialogDriver.Handler = form => Answer(form, answers, checks);

            RevitSession session = new RevitSession();
            if (session.Start(addIn) != Result.Succeeded) return 1;
            session.PrintRibbon();
            Document document = session.OpenDocument("Project1");
            foreach (Element element in new FilteredElementCollector(document))
            {
                Console.WriteLine("Element " + element.Id + " " + element.GetType().Name + " \"" + element.Name + "\"");
            }
            session.RunPostedCommands();
            foreach (string pick in picks)
            {
                string[] at = pick.Split('@');
                if (at.Length == 2)
                {
                    double[] mm = at[1].Split(',').Select(double.Parse).ToArray();
                    session.UIApplication.ActiveUIDocument.Selection.QueuePick(new ElementId(long.Parse(at[0])), new XYZ(mm[0], mm[1], mm[2]) / 304.8);
                }
                else
                {
                    session.UIApplication.ActiveUIDocument.Selection.QueuePick(pick.Split(',').Select(id => new ElementId(long.Parse(id))).ToArray());
                }
            }
            foreach (string name in buttons)
            {
                string message;
                Result result = session.Press(name, out message);
                Console.WriteLine("Button " + name + ": " + result + (string.IsNullOrEmpty(message) ? "" : " (" + message + ")"));
                session.RunPostedCommands();
            }
            session.Shutdown();
            return 0;
        }

        private static void Answer(Form form, Queue<DialogResult> answers, List<string> checks)
        {
            DialogResult wanted = answers.Count > 0 ? answers.Dequeue() : DialogResult.None;
            if (DialogDriver.IsMessageBox(form))
            {
                Console.WriteLine("MessageBox [" + form.Text + "]: " + DialogDriver.MessageBoxText(form).Replace("\n", " / "));
                DialogResult pressed = wanted == DialogResult.None
                    ? DialogDriver.Press(form, DialogResult.OK, DialogResult.Yes, DialogResult.Cancel)
                    : DialogDriver.Press(form, wanted);
                Console.WriteLine("  answered " + pressed);
                return;
            }
            Console.WriteLine("Dialog " + form.GetType().Name + " [" + form.Text + "]");
            foreach (Control control in DialogDriver.Controls(form))
            {
                if (control is CheckBox box)
                {
                    if (checks.Contains(box.Name) || checks.Contains(box.Text)) box.Checked = true;
                    Console.WriteLine("  " + box.Name + ": [" + (box.Checked ? "x" : " ") + "] " + box.Text);
                }
                else if (control is Label || control is TextBox) Console.WriteLine("  " + control.Name + ": " + control.Text.Replace("\n", " / "));
            }
            // The dialog's own button for the answer is pressed, so that its click handler runs; a
            // dialog that its button leaves open is closed with the answer.
            Button button = DialogDriver.Controls(form).OfType<Button>().FirstOrDefault(b => b.Visible && wanted != DialogResult.None
                && (b.DialogResult == wanted || string.Equals(b.Text.Replace("&", ""), wanted.ToString(), StringComparison.OrdinalIgnoreCase)));
            if (button != null) button.PerformClick();
            if (button == null || (form.DialogResult == DialogResult.None && form.Visible))
            {
                form.DialogResult = wanted == DialogResult.None ? DialogResult.Cancel : wanted;
            }
            Console.WriteLine("  answered " + (button != null ? button.Text : form.DialogResult.ToString()));
        }
    }
}
