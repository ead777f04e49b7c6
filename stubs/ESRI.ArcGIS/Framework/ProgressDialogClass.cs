// Stand-in for the host's progress dialog (the one ESRI.ArcGIS.Framework.ProgressDialogFactoryClass creates): keeps what is set, shows nothing.
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Framework
{
    public class ProgressDialogClass : IStepProgressor, IProgressDialog2
    {
        public string Message { get; set; }
        public int MaxRange { get; set; }
        public int MinRange { get; set; }
        public int Position { get; set; }
        public int StepValue { get; set; }
        public bool CancelEnabled { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public esriProgressAnimationTypes Animation { get; set; }
        public int OffsetPosition(int offsetValue) { Position += offsetValue; return Position; }
        public void Hide() { }
        public void Show() { }
        public void Step() { Position += StepValue; }
        public void HideDialog() { }
        public void ShowDialog() { }
    }
}
