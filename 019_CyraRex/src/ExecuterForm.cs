using System;
using System.Windows.Forms;
using CyraRex.Settings;

namespace CyraRex
{
    /// <summary>
    /// Carries out the settings' actions in file order and lists what each one did. A failed action
    /// does not stop the rest; the failures are collected and thrown together at the end, so the
    /// form is shown only when every action succeeded.
    /// </summary>
    class ExecuterForm : Form
    {
        private readonly ListBox _log = new ListBox();

        public ExecuterForm()
        {
            Text = "CyraRex";
            Width = 640;
            Height = 320;
            _log.Dock = DockStyle.Fill;
            _log.HorizontalScrollbar = true;
            Controls.Add(_log);
        }

        public void Init(CyraRexSettings settings)
        {
            var multyException = new MultipleException();
            foreach (SimpleSetting simpleSetting in settings)
            {
                try
                {
                    simpleSetting.Execute();
                    _log.Items.Add(Describe(simpleSetting));
                }
                catch (MultipleException ex)
                {
                    foreach (var exception in ex.Exeptions)
                        multyException.Add(exception);
                }
                catch (Exception ex)
                {
                    multyException.Add(ex);
                }
            }
            if (multyException.ExceptionExists)
                throw multyException;
        }

        private static string Describe(SimpleSetting simpleSetting)
        {
            if (simpleSetting is Copy)
                return string.Format("Copy {0} -> {1}", ((Copy)simpleSetting).From, ((Copy)simpleSetting).To);
            if (simpleSetting is Move)
                return string.Format("Move {0} -> {1}", ((Move)simpleSetting).From, ((Move)simpleSetting).To);
            if (simpleSetting is Delete)
                return string.Format("Delete {0}", ((Delete)simpleSetting).Path);
            if (simpleSetting is Rename)
                return string.Format("Rename {0} -> {1}", ((Rename)simpleSetting).Path, ((Rename)simpleSetting).NewName);
            return simpleSetting.GetType().Name;
        }
    }
}
