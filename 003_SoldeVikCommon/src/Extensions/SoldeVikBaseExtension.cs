/*
 * Base for ArcMap extensions. The host's Startup call stores the IApplication passed as
 * initialization data and then calls the overridable parameterless Startup. COM registration and
 * unregistration add or remove the class's CLSID key in the ArcMap extension category.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;

namespace SoldeVik.Common.Extensions
{
  public abstract class SoldeVikBaseExtension : IExtension
  {
    #region Member Variables
    private IApplication m_application;
    #endregion

    #region Constructor
    protected SoldeVikBaseExtension()
    {
    }
    #endregion

    #region IExtension Members
    public abstract string Name { get; }

    public virtual void Startup()
    {
    }

    public void Startup(ref object initializationData)
    {
      // Application stays null when the initialization data is not an IApplication, so overrides
      // need to check it before use.
      m_application = initializationData as IApplication;
      Startup();
    }

    public virtual void Shutdown()
    {
    }
    #endregion

    #region Properties
    protected IApplication Application
    {
      get { return m_application; }
    }
    #endregion

    #region Registration and Unregistration methods
    /// <summary>
    /// Invoked by the .NET COM registration process when the class is registered.
    /// </summary>
    [ComRegisterFunction]
    [ComVisible(false)]
    static void AfterRegister(Type registerType)
    {
      // Required for ArcGIS Component Category Registrar support
      ArcGISCategoryRegistration(registerType);
    }

    [ComUnregisterFunction]
    [ComVisible(false)]
    static void AfterUnregister(Type registerType)
    {
      // Required for ArcGIS Component Category Registrar support
      ArcGISCategoryUnregistration(registerType);
    }

    static void ArcGISCategoryRegistration(Type registerType)
    {
      // The tripled braces emit literal braces around the GUID, giving a key path of the form
      // HKEY_CLASSES_ROOT\CLSID\{guid}.
      var regKey = string.Format(CultureInfo.InvariantCulture, @"HKEY_CLASSES_ROOT\CLSID\{{{0}}}",
                               registerType.GUID);
      MxExtension.Register(regKey);
    }

    static void ArcGISCategoryUnregistration(Type registerType)
    {
      var regKey = string.Format(CultureInfo.InvariantCulture, @"HKEY_CLASSES_ROOT\CLSID\{{{0}}}",
                               registerType.GUID);
      MxExtension.Unregister(regKey);
    }
    #endregion
  }
}
