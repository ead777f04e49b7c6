/*
 * Edits a label class's SQL where clause through ArcMap's SQL query dialog. The dialog opens on
 * the clause and feature layer stored in the `LabelClassProperty` being edited. It returns the new
 * clause only when the user accepts.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using ESRI.ArcGIS.CartoUI;
using ESRI.ArcGIS.Framework;
using BriteTra.LayerProperties;
using BriteTra.LayerProperties.Properties;

namespace IxdaVan
{
    class WhereClauseEditor : System.Drawing.Design.UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Only label class properties get the modal editor. The context is read without a null
            // check.
            if (!(context.Instance is LabelClassProperty))
            {
                return UITypeEditorEditStyle.None;
            }
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IApplication app = LayerPropertiesExtension.CurrentApplication;
            if (app == null)
            {
                return value;
            }
            LabelClassProperty classProperty = context.Instance as LabelClassProperty;
            if (classProperty == null)
            {
                return value;
            }
            ISQLQueryDialog2 qryDlg = new SQLQueryDialogClass();
            // The dialog is seeded from `classProperty.WhereClause` rather than from the incoming
            // value. `app.hWnd` makes the application window its owner.
            if (qryDlg.DoModalEx(classProperty.WhereClause, classProperty.FeatureLayer, app.hWnd))
            {
                return qryDlg.SQLQuery;
            }
            // A cancelled dialog leaves the grid value unchanged.
            return value;
        }
    }
}
