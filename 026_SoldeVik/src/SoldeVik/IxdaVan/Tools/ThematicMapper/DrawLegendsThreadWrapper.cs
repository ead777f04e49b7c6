using ESRI.ArcGIS.Display;
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Media.Imaging;
using ESRI.ArcGIS.esriSystem;
using System.Threading;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;
using SoldeVik.Utils;
using SoldeVik.IxdaVan.Core;
namespace SoldeVik.IxdaVan.Tools.ThematicMapper
{
  /// <summary>
  /// Wrapper for drawing the legends in a thread separate to the UI.
  /// </summary>
  public sealed class DrawLegendsThreadWrapper
  {
    /// <summary>
    /// The handler that draws the bitmap on the legend class.
    /// </summary>
    /// <param name="b">The symbol bitmap.</param>
    /// <param name="legendClass">The legend class.</param>
    /// <param name="finishHandler">The finish handler.</param>
    public delegate void GetBitmapSourceHandler(Bitmap b, XtLegendClass legendClass, DrawFinishedHandler finishHandler);
    /// <summary>
    /// Draw finished handler.
    /// </summary>
    public delegate void DrawFinishedHandler();

    private volatile Boolean logicBreak;
    private volatile Boolean methodFinished;

    /// <summary>
    /// Event that is raised when we're done, means all drawing methods are finished
    /// </summary>
    public event DrawFinishedHandler DrawMethodFinished;

    private Dispatcher dispatcher;
    private ObservableCollection<XtLegendGroup> legendGroups;
    private ThemeLayer ruleModel;
    private volatile Boolean waitingOnUI;
    /// <summary>
    /// Instance constructor
    /// </summary>
    public DrawLegendsThreadWrapper()
    {
      this.methodFinished = true;
      logicBreak = false;
    }

    /// <summary>
    /// The dispatcher.
    /// </summary>
    public Dispatcher Dispatcher
    {
      get { return dispatcher; }
      set { dispatcher = value; }
    }
    /// <summary>
    /// The legend groups.
    /// </summary>
    public ObservableCollection<XtLegendGroup> LegendGroups
    {
      get { return legendGroups; }
      set { legendGroups = value; }
    }
    /// <summary>
    /// The rule model.
    /// </summary>
    public ThemeLayer RuleModel
    {
      get { return ruleModel; }
      set { ruleModel = value; }
    }

    /// <summary>
    /// Request a stop of the drawing.
    /// </summary>
    public void RequestStop()
    {
        logicBreak = true;
    }

    /// <summary>
    /// The method for drawing the legends
    /// </summary>
    /// <param name="param">The thread parameter, usually a DrawLegendsThreadWrapper</param>
    public void DrawLegends(object param)
    {
      this.logicBreak = false;
      this.methodFinished = false;

      try
      {
        if (!(param is DrawLegendsThreadWrapper))
        {
          return;
        }

        GetBitmapSourceHandler handler = new GetBitmapSourceHandler(SetSymbolBitmap);
        DrawFinishedHandler finishHandler = new DrawFinishedHandler(SymbolDraw);

        foreach (XtLegendGroup legendGroup in LegendGroups)
        {
          if (this.logicBreak == true)
            return;

          Int32 classCount = 0;
          foreach (XtLegendClass legendClass in legendGroup.LegendClasses)
          {
            // Count of finished classes
            classCount++;

            if (this.logicBreak == true)
              return;

            IMemoryBlobStreamVariant memBlob = new MemoryBlobStreamClass();
            IObjectStream objectStream = new ObjectStreamClass();
            UInt32 cb = 4;
            Byte headerLength;
            UInt32 cbRead;
            ISymbol symbol;
            Guid guid;
            
            memBlob.ImportFromVariant(legendClass.SerializedSymbolBytes);
            objectStream.Stream = memBlob as IStream;
            objectStream.RemoteRead(out headerLength, cb, out cbRead);

            if (Convert.ToInt32(headerLength) > 0)
            {
              guid = typeof(ISymbol).GUID;
              symbol = objectStream.LoadObject(ref guid, null) as ISymbol;
              Bitmap b = global::IxdaVan.ThemeMapBuilder.CreateSymbolBitmap(symbol, 30, 20);

              if (classCount % 200 == 0)
              {
                  waitingOnUI = false;

                  // Request symbol bitmap to be drawn and wait until finished
                  dispatcher.BeginInvoke(handler, DispatcherPriority.Background, new object[] { b, legendClass, finishHandler });

                  while (!waitingOnUI)
                  {
                      // Sleep a while until the previous symbol drawn
                      Thread.Sleep(10);
                  }
              }
              else
              {
                  dispatcher.BeginInvoke(handler, DispatcherPriority.Background, new object[] { b, legendClass, null });
              }
            }
          }
        }
      }
      catch 
      {
        //Ignore...
        return;
      }
      finally
      {
        methodFinished = true;
        this.logicBreak = false;
        RaiseDrawMethodFinished();
      }
    }

    void SetSymbolBitmap(Bitmap bitmap, XtLegendClass legendClass, DrawFinishedHandler finishHandler)
    {
      IntPtr ptr = IntPtr.Zero;
      System.Windows.Media.Imaging.BitmapSource source;

      try
      {
        ptr = bitmap.GetHbitmap();

        source = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(ptr, IntPtr.Zero, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());


        // Assign the bitmap to the symbol
        legendClass.SymbolBitmap = source;
      }
      finally
      {
        // Make sure the bitmap resources it's freed!!!
        if (ptr != IntPtr.Zero)
        {
          NativeMethods.DeleteObject(ptr);
        }
        if (bitmap != null)
        {
          bitmap.Dispose();
        }

        if (finishHandler != null)
        {
          finishHandler();
        }
      }
      
    }

    private void SymbolDraw()
    {
      waitingOnUI = true;
    }

    private void RaiseDrawMethodFinished()
    {
      var handlers = DrawMethodFinished;
      if (handlers != null)
      {
        handlers();
      }
    }
  }
}
