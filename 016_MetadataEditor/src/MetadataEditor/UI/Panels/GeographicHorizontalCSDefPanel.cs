using System;
using System.Windows.Forms;
using MetadataEditor.AL.Data;

namespace MetadataEditor.UI.Panels
{
    /// <summary>
    /// The geographic coordinate system of the horizontal coordinate system panel: latitude and longitude
    /// resolution and the geographic coordinate units, as <see cref="LocalHorizontalCSDefPanel"/> shows the local one.
    /// </summary>
    public class GeographicHorizontalCSDefPanel : UserControl
    {
        private readonly TextBox latresTxt = new TextBox();
        private readonly TextBox longresTxt = new TextBox();
        private readonly TextBox geogunitTxt = new TextBox();

        public GeographicHorizontalCSDefPanel()
        {
            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2 };
            AddRow(layout, "Latitude Resolution:", latresTxt);
            AddRow(layout, "Longitude Resolution:", longresTxt);
            AddRow(layout, "Geographic Coordinate Units:", geogunitTxt);
            Controls.Add(layout);
        }

        internal static void AddRow(TableLayoutPanel layout, string label, TextBox box)
        {
            box.Dock = DockStyle.Fill;
            layout.Controls.Add(new Label { Text = label, AutoSize = true });
            layout.Controls.Add(box);
        }

        public void SetMetadata(GeographicHorizontalCSDefData data)
        {
            if (data == null)
                throw new ArgumentNullException();

            latresTxt.Text = data.Latres;
            longresTxt.Text = data.Longres;
            geogunitTxt.Text = data.Geogunit;
        }

        public GeographicHorizontalCSDefData GetMetadata()
        {
            return new GeographicHorizontalCSDefData
            {
                Latres = latresTxt.Text,
                Longres = longresTxt.Text,
                Geogunit = geogunitTxt.Text
            };
        }

        public void InitHelpProvider(HelpProvider helper)
        {
            if (helper == null)
                throw new ArgumentNullException();
        }

        public void SubscribeToChangeData(EventHandler handler)
        {
            latresTxt.TextChanged += handler;
            longresTxt.TextChanged += handler;
            geogunitTxt.TextChanged += handler;
        }
    }
}
