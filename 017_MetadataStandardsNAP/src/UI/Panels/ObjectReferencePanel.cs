/*
 * Lets the user edit one ObjectReference. The constructor fills the two drop-downs with enum
 * values, each labelled by its Description. SetMetadata stores the given object and copies its
 * fields into the controls. GetMetadata writes the controls back into that same stored object and
 * returns it, so SetMetadata must run first. InitHelpProvider attaches help text to each label and
 * control pair.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using MetadataEditor.Common.Utils;
using SoldeVik.IxdaVan.UI.WinFormsControls;
using ObjectReference = Metadata.Standards.NAP.AL.ObjectReference;
using Actuate = Metadata.Standards.NAP.AL.Actuate;
using Show = Metadata.Standards.NAP.AL.Show;

namespace Metadata.Standards.NAP.UI.Panels {
	public partial class ObjectReferencePanel : UserControl {
		
		/// <summary>
		/// Assigned only in SetMetadata; GetMetadata changes and returns this same instance rather
		/// than building a new one.
		/// </summary>
		private ObjectReference thesaurus;

		public ObjectReferencePanel() {
			this.InitializeComponent();
			// Item text comes from GetDescription, so enum members without a Description show
			// their plain name.
			ComboBoxItem<Actuate>.FillComboBox(this.comboBoxActuate, value => GetDescription(typeof(Actuate), value));
			ComboBoxItem<Show>.FillComboBox(this.cbShow, value => GetDescription(typeof(Show), value));
		}

		public void SetMetadata(ObjectReference data) {
			if (data == null) {
				throw new ArgumentNullException();
			}

			this.thesaurus = data;

			this.tbType.Text = this.thesaurus.Type;
			this.tbTitle.Text = this.thesaurus.Title;
			this.tbHRef.Text = this.thesaurus.HRef;
			this.tbArcRole.Text = this.thesaurus.Arcrole;
			this.tbUuidRef.Text = this.thesaurus.UuidRef;

			// A newly built item is assigned here, so the selection only takes effect when the
			// combo box finds an equal item among those added in the constructor.
			this.comboBoxActuate.SelectedItem = new ComboBoxItem<Actuate>(this.thesaurus.Actuate);
			this.cbShow.SelectedItem = new ComboBoxItem<Show>(this.thesaurus.Show);
			this.tbRole.Text = this.thesaurus.Role;
		}

		public ObjectReference GetMetadata() {
			this.thesaurus.UuidRef = this.tbUuidRef.Text;
			this.thesaurus.Type = this.tbType.Text;
			this.thesaurus.Title = this.tbTitle.Text;
			this.thesaurus.HRef = this.tbHRef.Text;
			this.thesaurus.Arcrole = this.tbArcRole.Text;

			// Both drop-downs need a selected item here; a null SelectedItem casts to null and the
			// Value access then throws.
			this.thesaurus.Actuate = ((ComboBoxItem<Actuate>)this.comboBoxActuate.SelectedItem).Value;
			this.thesaurus.Show = ((ComboBoxItem<Show>) this.cbShow.SelectedItem).Value;
			this.thesaurus.Role = this.tbRole.Text;
			return this.thesaurus;
		}

		public void InitHelpProvider(HelpProvider helper) {
			Gui.InitHelpText(helper, this.labelCoupledResourceUuid, this.tbUuidRef,Resources.ObjectCoupledResourceUuid);
			Gui.InitHelpText(helper, this.labelType, this.tbType, Resources.ObjectCoupledResourceType);
			Gui.InitHelpText(helper, this.labelTitle, this.tbTitle, Resources.ObjectTitleDescription);
			Gui.InitHelpText(helper, this.labelReference, this.tbHRef, Resources.ObjectHRefDescription);
			Gui.InitHelpText(helper, this.labelArcRole, this.tbArcRole, Resources.ObjectArcRoleDescription);
			Gui.InitHelpText(helper, this.labelActuate, this.comboBoxActuate, Resources.ObjectActuateDescription);
			Gui.InitHelpText(helper, this.labelShow, this.cbShow, Resources.ObjectShowDescription);
			Gui.InitHelpText(helper, this.labelRole, this.tbRole, Resources.ObjectRoleDescription);
		}	
		
		/// <summary>
		/// Finds the enum field whose name matches the value and returns its Description when that
		/// text is non-empty; otherwise it falls back to ToString, which gives the member name.
		/// </summary>
		private static string GetDescription(Type t, object value) {
			//  Find the description string for the given field/value.
			var attributes = (DescriptionAttribute[]) t.GetField(Enum.GetName(t, value))
													 .GetCustomAttributes(typeof(DescriptionAttribute), false);
            var attribute = attributes.FirstOrDefault();
            if (attribute != null) {
				if (!string.IsNullOrEmpty(attribute.Description))
					return attribute.Description;
			}
			// No DescriptionAttribute, convert value to string.
			return value.ToString();
		}
	}
}
