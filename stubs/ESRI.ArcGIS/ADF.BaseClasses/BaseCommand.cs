// Stand-in for the host's API (ESRI.ArcGIS.ADF.BaseClasses.BaseCommand): a plain class written from the suite's calls; no GIS engine.: a command's properties give the fields its subclass sets; the bitmap is handed to the host as a handle.
using System.Drawing;
using ESRI.ArcGIS.SystemUI;

namespace ESRI.ArcGIS.ADF.BaseClasses
{
    public abstract class BaseCommand : ICommand
    {
        protected Bitmap m_bitmap;
        protected string m_caption;
        protected string m_category;
        protected bool m_enabled = true;
        protected string m_message;
        protected string m_name;
        protected string m_toolTip;

        public virtual int Bitmap => m_bitmap == null ? 0 : m_bitmap.GetHbitmap().ToInt32();
        public virtual string Caption => m_caption;
        public virtual string Category => m_category;
        public virtual bool Checked => false;
        public virtual bool Enabled => m_enabled;
        public virtual int HelpContextID => 0;
        public virtual string HelpFile => null;
        public virtual string Message => m_message;
        public virtual string Name => m_name;
        public virtual string Tooltip => m_toolTip;

        public abstract void OnClick();

        public abstract void OnCreate(object hook);
    }
}
