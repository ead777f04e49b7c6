/*
 * Code-behind for a WPF page whose only work is loading its XAML layout in the constructor. Unlike
 * the IXtCustomControl pages, it exposes no default element and adds no behavior of its own.
 */
using System.Data.OleDb;
using System.Windows;
using System.Windows.Controls;
using Common.Controls.ArcGIS;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessor;
using Microsoft.Win32;
using SoldeVik.Utils;
using SoldeVik.Utils.Common;
using SoldeVik.Utils.Models;
using SoldeVik.Utils.Resources;
using SoldeVik.IxdaVan.Configuration;
using SoldeVik.IxdaVan.Core.CrashLogger;
using SoldeVik.IxdaVan.Enums;
using SoldeVik.IxdaVan.Functions.Features.Near;

namespace SoldeVik.IxdaVan.UI.View.Pages.Custom {
  /// <summary>
  /// Interaction logic for XtNearDistancePage.xaml
  /// </summary>
  public partial class XtNearDistancePage : UserControl {
    public XtNearDistancePage() {
      // Builds the visual tree from the markup and connects named elements; without it the control
      // shows nothing.
      InitializeComponent();
    }
  }
}
