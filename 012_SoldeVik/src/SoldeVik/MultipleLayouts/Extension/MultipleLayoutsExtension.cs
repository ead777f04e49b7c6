/*
 * A COM-visible extension that stores its state in the document through IPersistVariant. Load
 * reads a marker and, only when it is V1, builds a LayoutManager from the rest of the stream and
 * installs it as ActualMultipleLayoutsExtension.ActiveController. Save writes just the Empty
 * marker. Both log errors instead of throwing and release the stream in finally.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;

using App.Documents;

using ESRI.ArcGIS.esriSystem;

using SoldeVik.Common.Extensions;
using SoldeVik.MultipleLayouts.Utils;
using SoldeVik.Utils.Logging;

namespace SoldeVik.MultipleLayouts.Extension
{
  /// <summary>
  /// MultipleLayouts extension
  /// </summary>
  [ProgId("SoldeVik.MultipleLayouts.Extension.MultipleLayoutsExtension")]
  [ComVisible(true), ClassInterface(ClassInterfaceType.None)]
  [Guid("2f44f84e-b8e7-4632-9ef3-8b8ba86cd8e3")]
  public sealed class MultipleLayoutsExtension : SoldeVikBaseExtension, IPersistVariant
  {
    private const string MultipleLayoutsExtensionName = "SoldeVik Multiple Layouts Extension";

    #region Properties

    /// <summary>
    /// Extension name.
    /// </summary>
    public override string Name
    {
      get { return MultipleLayoutsExtensionName; }
    }

    UID IPersistVariant.ID
    {
      get
      {
        try
        {
          // The "B" format gives the class GUID from the Guid attribute as a string in braces.
          UIDClass id = new UIDClass { Value = GetType().GUID.ToString("B") };
          return id;
        }
        catch (Exception e)
        {
          // The error is logged and then rethrown, so the caller still sees the failure.
          Logger.Error(e, Assembly.GetCallingAssembly().GetName().Name);
          throw;
        }
      }
    }
    #endregion

    #region IPersistVariant members

    void IPersistVariant.Load(IVariantStream Stream)
    {
      Logger.Info("Loading extension configuration...");
      try
      {
        // Any other marker, such as the Empty one that Save writes, leaves the current controller
        // unchanged.
        if (VariantStreamUtils.ReadStruct<ProcessState>(Stream) == ProcessState.V1)
        {
          var load = new LayoutManager(ApplicationContext.Current);
          load.LoadState(Stream);
          // The controller is installed only after LoadState returns; if LoadState throws, the
          // catch logs it and the previous controller stays.
          ActualMultipleLayoutsExtension.ActiveController = load;
        }
      }
      catch (Exception e)
      {
        Trace.WriteLine(e.ToString());
        Logger.Error(e, Assembly.GetCallingAssembly().GetName().Name);
      }
      finally
      {
        // Runs in finally, so the stream is released even after an error; it is not used after
        // this.
        Marshal.ReleaseComObject(Stream);
      }
      Logger.Info("Load extesion configuration completed!");
    }

    void IPersistVariant.Save(IVariantStream Stream)
    {
      Logger.Info("Saving extension configuration...");
      try
      {
        // Only the marker is written, so reloading a document saved here creates no LayoutManager.
        VariantStreamUtils.WriteStruct(Stream, ProcessState.Empty);
      }
      catch (Exception e)
      {
        Trace.WriteLine(e.ToString());
        Logger.Error(e, Assembly.GetCallingAssembly().GetName().Name);
      }
      finally
      {
        Marshal.ReleaseComObject(Stream);
      }
      Logger.Info("Extesion configuration savved!");
    }

    #endregion
  }
}
