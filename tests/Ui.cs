/*
 * Test helpers that drive the main window through reflection and answer its modal dialogs. Get
 * reads any instance field by walking the type hierarchy, Click calls PerformClick on a named
 * control, and Answer runs an action while a timer handles the dialogs it opens. Open chains these
 * to show Form1, pick the job and load a map. Tests run one at a time, so Application.OpenForms
 * holds only one test's dialogs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace OCADtransformer.Tests
{
    /// <summary>
    /// Reaches the forms' private controls and answers the modal dialogs they open: a timer that
    /// ticks inside a dialog's loop types the next path into a file dialog, or closes a message
    /// box and keeps its text.
    /// </summary>
    static class Ui
    {
        public static T Get<T>(object owner, string name)
        {
            // Walks base types because a non-public field declared in a base class is not found
            // through the derived type.
            for (Type t = owner.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                if (f != null) return (T)f.GetValue(owner);
            }
            throw new MissingFieldException(owner.GetType().Name, name);
        }

        public static void Click(object form, string button)
        {
            object control = Get<object>(form, button);
            control.GetType().GetMethod("PerformClick").Invoke(control, null);
        }

        public static List<string> Answer(Action action, params string[] files)
        {
            var messages = new List<string>();
            var paths = new Queue<string>(files);
            var timer = new Timer { Interval = 50 };
            // A Windows Forms timer ticks on the UI thread, so it still fires inside a dialog's
            // modal message loop.
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms)
                {
                    // Each tick handles at most one form; with files "a" and "b", the first file
                    // dialog gets "a" and the second gets "b".
                    if (f.GetType().Name == "MessageBoxForm")
                    {
                        messages.Add(Get<string>(f, "msgbox_text"));
                        f.Close();
                        return;
                    }
                    // When the queue is empty, any further file dialog stays open.
                    if (f.GetType().Name == "DialogForm" && paths.Count > 0)
                    {
                        var dialog = Get<FileDialog>(f, "owner");
                        Get<ComboBox>(dialog, "fileNameComboBox").Text = paths.Dequeue();
                        Get<Button>(dialog, "openSaveButton").PerformClick();
                        return;
                    }
                }
            };
            timer.Start();
            // Disposing in finally stops ticks even if the action throws.
            try { action(); }
            finally { timer.Dispose(); }
            return messages;
        }

        public static string Temp(string name)
        {
            // A new GUID directory per call keeps each test's files apart.
            string dir = Path.Combine(Path.GetTempPath(), "ocadtest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, name);
        }

        /// <summary>Starts the main window, picks the kind of job and opens the map through Steg 1.</summary>
        public static Form1 Open(string map, string job = "rabTransformation")
        {
            var form = new Form1();
            form.Show();
            Click(form, job);
            Answer(() => Click(form, "butOpenOcadFile"), map);
            return form;
        }

        public static void Systems(Form1 form, string from, string to)
        {
            Get<ComboBox>(form, "cmbTransfSystem").SelectedItem = from;
            Get<ComboBox>(form, "cmbToSystem").SelectedItem = to;
        }
    }
}
