/*
 * Draws temporary outlines on an ArcGIS screen display and loads cursors from raw bytes.
 * DrawEnvelopeOutline uses MakeScreenRect to order two pixel corners, converts that rectangle into
 * a map envelope and draws its closed outline. The outline uses an inverting raster op, so drawing
 * the same rectangle twice restores the pixels underneath. LoadModuleHandle writes the bytes to a
 * temporary file, loads a cursor from it and returns the handle as an int.
 */
using System;
using System.ComponentModel;
using System.IO;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;

namespace IxdaVan;

static class DisplayHelpers
{
    internal static tagRECT MakeScreenRect(int x1, int y1, int x2, int y2)
    {
        var p = default(tagRECT);
        p.left = Math.Min(x1, x2);
        p.right = Math.Max(x1, x2);
        // The larger y becomes top, so y1=10, y2=40 gives top 40 and bottom 10.
        p.top = Math.Max(y1, y2);
        p.bottom = Math.Min(y1, y2);
        return p;
    }

    internal static void DrawEnvelopeOutline(IScreenDisplay screenDisplay, int left, int top, int right, int bottom)
    {
        var simpleLineSymbolClass = new SimpleLineSymbolClass();
        simpleLineSymbolClass.ROP2 = esriRasterOpCode.esriRONot;

        screenDisplay.StartDrawing(screenDisplay.hDC, -1);
        screenDisplay.SetSymbol(simpleLineSymbolClass);

        var displayTransformation2 = screenDisplay.DisplayTransformation;
        var envelope = new EnvelopeClass();
        var rect = MakeScreenRect(left, top, right, bottom);
        displayTransformation2.TransformRect(envelope, ref rect, 5);

        var polyline = new PolylineClass();
        IPointCollection points = polyline;
        object missing = Type.Missing;
        object missing2 = Type.Missing;
        // The lower-left corner is added again at the end, so five points close the four edges
        // into a ring.
        points.AddPoint(envelope.LowerLeft, ref missing, ref missing2);
        points.AddPoint(envelope.UpperLeft, ref missing, ref missing2);
        points.AddPoint(envelope.UpperRight, ref missing, ref missing2);
        points.AddPoint(envelope.LowerRight, ref missing, ref missing2);
        points.AddPoint(envelope.LowerLeft, ref missing, ref missing2);

        screenDisplay.DrawPolyline(polyline);
        // This pairs with StartDrawing and must run after every draw call.
        screenDisplay.FinishDrawing();
    }

    internal static int LoadModuleHandle(byte[] a)
    {
        var tempFileName = Path.GetTempFileName();
        try
        {
            File.WriteAllBytes(tempFileName, a);
            var intPtr = NativeCursor.LoadCursorFromFile(tempFileName);
            // A Win32Exception built without arguments takes its message from the last Win32
            // error.
            if (intPtr == IntPtr.Zero)
                throw new Win32Exception();
            return (int)(IntPtr)intPtr;
        }
        finally
        {
            // The finally block deletes the temporary file whether loading succeeded or threw.
            File.Delete(tempFileName);
        }
    }
}
