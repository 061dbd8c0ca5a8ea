/*
 * Lets tests drive the form without a user. Get reads a field through the class chain, Click calls
 * a non-public event handler, and Answer runs an action while a timer closes every modal dialog
 * that it opens. Test parallelization is turned off for the whole assembly because
 * Application.OpenForms and the files in the toolbox folder are shared by all tests in the
 * process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EvnoMex.Tests
{
    /// <summary>
    /// Reaches a form's private members and answers the modal dialogs that its handlers open
    /// </summary>
    internal static class FormHelper
    {
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        internal static T Get<T>(object o, string name)
        {
            // The walk goes up BaseType because GetField with NonPublic | Instance does not return
            // private fields declared in a base class.
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Any);
                if (f != null) return (T)f.GetValue(o);
            }
            // A field name that no class in the chain declares throws, so a renamed control fails
            // the test at once.
            throw new MissingFieldException(o.GetType().Name, name);
        }

        internal static void Click(object form, string handler)
        {
            // Handlers get a null sender and EventArgs.Empty, so the handler must not use its
            // sender.
            form.GetType().GetMethod(handler, Any).Invoke(form, new object[] { null, EventArgs.Empty });
        }

        /// <summary>
        /// Runs act while every file dialog that opens is given fileName and every message box is answered with result;
        /// returns the texts of the message boxes
        /// </summary>
        internal static List<string> Answer(Action act, string fileName = null, DialogResult result = DialogResult.Yes)
        {
            List<string> texts = new List<string>();
            // A Windows Forms timer ticks through the message loop. A modal dialog runs its own
            // loop, so Tick still fires every 50 ms while act is blocked inside ShowDialog.
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // ToList copies the forms first, because setting DialogResult closes a modal form
                // and would change OpenForms during the loop.
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Modal).ToList())
                {
                    // The framework's dialog forms are recognized by type name, and their fields
                    // are read by name.
                    if (f.GetType().Name == "MessageBoxForm")
                    {
                        texts.Add(Get<string>(f, "msgbox_text"));
                        f.DialogResult = result;
                    }
                    else if (f.GetType().Name == "DialogForm")
                    {
                        FileDialog dialog = Get<FileDialog>(f, "owner");
                        // Without a file name, every file dialog is cancelled.
                        if (fileName == null) f.DialogResult = DialogResult.Cancel;
                        else
                        {
                            // The name goes into the dialog's file name box, and then the handler
                            // of its open/save button runs, as if the user had typed and clicked.
                            Get<ComboBox>(dialog, "fileNameComboBox").Text = fileName;
                            typeof(FileDialog).GetMethod("OnClickOpenSaveButton", Any).Invoke(dialog, new object[] { null, EventArgs.Empty });
                        }
                    }
                    else f.DialogResult = DialogResult.OK;
                }
            };
            timer.Start();
            try { act(); }
            finally { timer.Dispose(); }
            return texts;
        }
    }
}
