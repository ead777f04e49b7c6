/*
 * Edits a CI_Telephone as a two-column grid in which each row pairs a type, Voice or Fax, with a
 * number. SetMetadata fills the grid from the object's Voice and Facsimile lists, GetMetadata
 * builds a new object from the rows, and SubscribeToChangeData tells the owner about edits. The
 * order of the type combo's Items links rows to lists: index 0 is voice and index 1 is fax.
 */
using Metadata.Standards.NAP.AL;
using MetadataEditor.Common.Utils;
using SoldeVik;
using Metadata.Standards.NAP.UI;
using System;
using System.Windows.Forms;
using MetadataEditor.Common;

namespace Metadata.Standards.NAP.UI.Panels
{
    public partial class TelephonePanel : UserControl
    {
        public TelephonePanel()
        {
            InitializeComponent();
        }

        public void Clear() { telephoneDataGview.Rows.Clear(); }
        /// <summary>
        /// Replaces all rows and lists every voice number before any fax number, so rows entered in
        /// mixed order come back grouped by type after a GetMetadata then SetMetadata round trip.
        /// </summary>
        public void SetMetadata(CI_Telephone data) {
            if (data == null)
                throw new ArgumentNullException();
            
            telephoneDataGview.Rows.Clear();

            foreach (string item in data.Voice)
                telephoneDataGview.Rows.Add(telephoneTypeCol.Items[0],item);
            foreach (string item in data.Facsimile)
                telephoneDataGview.Rows.Add(telephoneTypeCol.Items[1], item);
        }
        public CI_Telephone GetMetadata() {
            string type=null;
            string val=null;
            var rval=new CI_Telephone();

            foreach(DataGridViewRow row in this.telephoneDataGview.Rows){
                // The grid's blank editing row at the bottom holds no entry and is skipped.
                if(row.IsNewRow)
                    continue;
                type=row.Cells[0].Value as string;
                val= row.Cells[1].Value as string;
                // A row whose type cell matches neither item, such as one left empty, is dropped
                // from the result.
                if(Equals(type,telephoneTypeCol.Items[0]))
                    rval.Voice.Add((NapString)val);
                else  if(Equals(type,telephoneTypeCol.Items[1]))
                    rval.Facsimile.Add((NapString)val);
            }

            return rval;
        }
		public void InitHelpProvider(HelpProvider helper) { Gui.InitHelpText(helper, TelephoneLabel, telephoneDataGview, Resources.TelephonePanel_TIP); }

		/// <summary>
		/// The one handler is attached to row adds, row removals and cell edits. Calling this twice
		/// attaches it twice, so it then fires twice for each change.
		/// </summary>
		public void SubscribeToChangeData(EventHandler handler) {
			this.telephoneDataGview.RowsAdded += (handler.Invoke);
			this.telephoneDataGview.RowsRemoved += (handler.Invoke);
			this.telephoneDataGview.CellValueChanged += (handler.Invoke);
		}
	}
}
