/*
 * Opens, or brings back, a single modeless search form for datasets and documents, and fills it
 * with locations taken from the host's current selection. ICommandSubType reports two subtypes.
 * The value stored by SetSubType decides how DetachForm reads the selection: subtype 1 uses the
 * ArcCatalog selected location, and subtype 2 uses the layers selected in the ArcMap table of
 * contents. When a form of this type is already open, it is refilled, restored from minimized and
 * activated instead of being created again. Window settings are loaded before the first show and
 * saved on close, under the same key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.SystemUI;
using SoldeVik.Common;
using SoldeVik.Utils.UI;
using SoldeVik.Utils.ArcMap;
using BriteTra.Resources;
using BriteTra.UI.Dialogs;

namespace BriteTra.Commands;

[ClassInterface(ClassInterfaceType.None)]
[Guid("bbe384b2-4fbb-4566-a27a-92279b849f00")]
[ComVisible(true)]
[ProgId("BriteTra.Commands.FindDocumentsCmd")]
public sealed class FindDocumentsCmd : SoldeVikBaseCommand, ICommandSubType
{
	public const string _Name = @"SoldeVik_FindDocumentsCmd";	

	public FindDocumentsCmd()
	{
		_name = @"SoldeVik_FindDocumentsCmd";
		_caption = Resource.FindDocumentsCmd_Caption;
		_toolTip = Resource.FindDocumentsCmd_Tooltip;
		_message = Resource.FindDocumentsCmd_Message;
		_bitmap = Properties.Resources.dco;
	}


	/// <summary>
	/// Always enabled. DoExecute checks the host itself, and DetachForm skips any subtype whose
	/// host interface is absent.
	/// </summary>
	public override bool Enabled => true;


	#region ICommandSubType Members and Variables

	/// <summary>
	/// Stays 0 until SetSubType is called. Any value other than 1 or 2 leaves the form's locations
	/// and mode unchanged.
	/// </summary>
	private int _subtype = 0;

	int ICommandSubType.GetCount()
	{ return 2; }

	void ICommandSubType.SetSubType(int SubType)
	{
		_subtype = SubType;
	}

	#endregion


	protected override void DoExecute()
    {
        if (Application == null)
            return;

        // FirstOrDefault returns null when no such form is open. This lookup keeps the form to a
        // single instance.
        var f = System.Windows.Forms.Application.OpenForms.OfType<FindDatasetsAndDocumentsForm>().FirstOrDefault();
        if (f == null)
        {
            var newForm = new FindDatasetsAndDocumentsForm();
            newForm.Application = Application;
            f = newForm;
            // The new form is filled before Show, so it first appears with the selection already
            // loaded.
            DetachForm(f);
            SoldeVik.Utils.UI.GuiSettingsManager.LoadSettings("FindDatasetsAndDocumentsForm", f);
            // The handler saves settings and then unsubscribes itself, so each form instance is
            // handled only once.
            f.FormClosed += form_FormClosed;
            f.Show(Owner);
            return;
        }

        // An existing form is refilled from the current selection each time the command runs.
        DetachForm(f);

        if (f.WindowState == FormWindowState.Minimized)
			f.WindowState = FormWindowState.Normal;
		f.Activate();
	}

	private void form_FormClosed(object sender, FormClosedEventArgs e)
	{
		var f = sender as Form;
		if (f != null)
        {
            SoldeVik.Utils.UI.GuiSettingsManager.SaveSettings("FindDatasetsAndDocumentsForm", f);	
			f.FormClosed -= form_FormClosed;
		}
	}

    /// <summary>
    /// Sets the form's locations and search mode from the host selection. A file location switches
    /// the form to dataset searching, while dataset, database, locator or layer locations switch it
    /// to document searching.
    /// </summary>
    private void DetachForm(FindDatasetsAndDocumentsForm f)
    {
        switch (_subtype)
        {
            case 1:
                //delegate to ArcCatalog to return the selected object location
                var catApp = Application as IGxApplication;
                if (catApp == null)
                    break;

                // The null-conditional operator turns a missing selection into a null location,
                // which the check below skips.
                IGxObject location = catApp.Selection?.Location;
                if (location != null && location.IsValid)
                {
                    if (location is IGxFile)
                    {
                        var file = location as IGxFile;
                        // Files whose extension is not a supported document are ignored, and the
                        // form keeps its previous locations and mode.
                        if (DocumentUtils.IsSupportedDocument(Path.GetExtension(file.Path)))
                        {
                            f.SetLocations(new[] { file.Path });
                            f.Mode = FindDatasetsAndDocumentsForm.SearchingMode.Datasets;
                        }
                    }
                    else if (location is IGxDataset || location is IGxDatabase || location is IGxLocator)
                    {
                        f.SetLocations(new[] { FindDatasetsAndDocumentsForm.Location.From(location)});
                        f.Mode = FindDatasetsAndDocumentsForm.SearchingMode.Documents;
                    }
                }
                break;
            case 2:
                //delegate to ArcMap to return the selected layers in the table of contents
                var amDoc = Application.Document as IMxDocument;
                if (amDoc == null)
                    break;

                var lyrs = new List<FindDatasetsAndDocumentsForm.Location>();
                // Each selected layer is flattened into its leaf layers. Only leaves that are both
                // IDataset and IDataLayer become locations.
                foreach (ILayer l1 in AppUtils.GetSelectedObjects<ILayer>(amDoc.CurrentContentsView))
                {
                    foreach (ILayer l in EnumLayerChildren(l1))
                    {
                        IDataset ds = l as IDataset;
                        if (ds != null && l is IDataLayer)
                            lyrs.Add(FindDatasetsAndDocumentsForm.Location.From(ds));
                    }
                }
                // Called even when the list is empty, so in that case the form's earlier locations
                // are replaced with none.
                f.SetLocations(lyrs);

                f.Mode = FindDatasetsAndDocumentsForm.SearchingMode.Documents;
                break;
        }
    }

    /// <summary>
    /// Recursively yields the leaf layers under a layer. The composite layers themselves are never
    /// yielded. A null or invalid layer, including a nested one, yields nothing. For example, a
    /// group holding two plain layers and one invalid layer yields the two plain layers.
    /// </summary>
    private static IEnumerable<ILayer> EnumLayerChildren(ILayer layer)
    {
        if (layer == null || !layer.Valid)
            yield break;

        var composite = layer as ICompositeLayer;
        if (composite != null)
        {
            for (int i = 0; i < composite.Count; i++)
            {
                foreach (ILayer child in EnumLayerChildren(composite.get_Layer(i)))
                    yield return child;
            }
        }
        else
            yield return layer;
    }
}
