/*
 * Defines eight sealed command classes, numbered one to eight, that all derive from
 * FeatureReportCommand and are exposed to COM under their own fixed CLSID and ProgId. Each
 * constructor lets the base constructor run first, then overwrites the inherited fields. It stores
 * its key string in _name, fills _caption, _bitmap and _message from FeatureReportPaletteCmd
 * lookups on that same key, and copies the caption into _toolTip. GetGUID hands the same key
 * string back to the base. Apart from these fields, the classes hold no state and add no
 * behaviour.
 */
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.Framework;
using System;
using System.Runtime.InteropServices;
using SoldeVik.Utils;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    /// <summary>
    /// ClassInterfaceType.None stops .NET from generating a class interface, so COM clients reach
    /// the object only through the interfaces it implements. The Guid attribute fixes the CLSID
    /// across rebuilds, and changing it registers this command as a different COM class.
    /// </summary>
    [ComVisible(true)]
    [Guid("A5383D1D-697A-4AAD-A7CC-A4780EAB4B3A")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.FeatureReportCommand1")]
    public sealed class FeatureReportCommand1 : FeatureReportCommand
    {
        /// <summary>
        /// Holds the same text as the literals below, which the constructor and GetGUID spell out
        /// again; renaming this constant alone changes neither of them.
        /// </summary>
        private const string CommandName = "FeatureReportCommand1";

        #region COM Registration Function(s)
        /// <summary>
        /// The same value as the Guid attribute, written with braces; keep the two identical when
        /// either changes.
        /// </summary>
        public const string GUID = "{A5383D1D-697A-4AAD-A7CC-A4780EAB4B3A}";
        #endregion

        #region Instance Members
        /// <summary>
        /// base() runs before the body, so any values the base constructor gives these fields are
        /// replaced here.
        /// </summary>
        public FeatureReportCommand1() : base()
        { 
            _name = "FeatureReportCommand1";
            // The key passed to each lookup must match _name; a mismatch would show text or an
            // image belonging to another command.
            _caption = FeatureReportPaletteCmd.GetCaption("FeatureReportCommand1");
            _bitmap = FeatureReportPaletteCmd.GetBitmap("FeatureReportCommand1");
            _message = FeatureReportPaletteCmd.GetDescription("FeatureReportCommand1");
            // This must follow the caption assignment, because it copies whatever _caption holds
            // at this point; moved earlier, it would take the value left by the base constructor.
            _toolTip = _caption;
        }

        /// <summary>
        /// Returns the command's key string, the same literal used for _name and the lookups,
        /// rather than the braced GUID constant above.
        /// </summary>
        protected override string GetGUID()
        {
            return "FeatureReportCommand1";
        }
        #endregion
    }

    /// <summary>
    /// Second command, with its own fixed CLSID. Its members follow the same pattern as the first
    /// class, keyed by "FeatureReportCommand2".
    /// </summary>
    [ComVisible(true)]
    [Guid("46A6D97F-CC47-4B83-A0FA-1F90D9615F5A")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.FeatureReportCommand2")]
    public sealed class FeatureReportCommand2 : FeatureReportCommand
    {
        private const string CommandName = "FeatureReportCommand2";

        #region COM Registration Function(s)
        public const string GUID = "{46A6D97F-CC47-4B83-A0FA-1F90D9615F5A}";
        #endregion

        #region Instance Members
        public FeatureReportCommand2() : base()
        {
            _name = "FeatureReportCommand2";
            _caption = FeatureReportPaletteCmd.GetCaption("FeatureReportCommand2");
            _bitmap = FeatureReportPaletteCmd.GetBitmap("FeatureReportCommand2");
            _message = FeatureReportPaletteCmd.GetDescription("FeatureReportCommand2");
            // The caption is copied only after it is filled, so tooltip and caption always match.
            _toolTip = _caption;
        }

        protected override string GetGUID()
        {
            return "FeatureReportCommand2";
        }
        #endregion
    }

    /// <summary>
    /// Third command, with its own fixed CLSID. Copying a class to add a new command requires a new
    /// Guid value, a new ProgId and the GUID constant to match.
    /// </summary>
    [ComVisible(true)]
    [Guid("CA927881-0C35-4792-BF2D-52F725934A1A")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.FeatureReportCommand3")]
    public sealed class FeatureReportCommand3 : FeatureReportCommand
    {
        private const string CommandName = "FeatureReportCommand3";

        #region COM Registration Function(s)
        public const string GUID = "{CA927881-0C35-4792-BF2D-52F725934A1A}";
        #endregion

        #region Instance Members
        public FeatureReportCommand3() : base()
        {
            _name = "FeatureReportCommand3";
            // Each string key appears in five places in this class, and all of them have to change
            // together.
            _caption = FeatureReportPaletteCmd.GetCaption("FeatureReportCommand3");
            _bitmap = FeatureReportPaletteCmd.GetBitmap("FeatureReportCommand3");
            _message = FeatureReportPaletteCmd.GetDescription("FeatureReportCommand3");
            _toolTip = _caption;
        }

        protected override string GetGUID()
        {
            return "FeatureReportCommand3";
        }
        #endregion
    }

    /// <summary>
    /// Fourth command, with the same structure as the others; only its base() call is written on a
    /// separate line.
    /// </summary>
    [ComVisible(true)]
    [Guid("F9EC7CD6-FB0B-40ED-BCCC-E4EFD7ED99FA")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.FeatureReportCommand4")]
    public sealed class FeatureReportCommand4 : FeatureReportCommand
    {
        private const string CommandName = "FeatureReportCommand4";

        #region COM Registration Function(s)
        public const string GUID = "{F9EC7CD6-FB0B-40ED-BCCC-E4EFD7ED99FA}";
        #endregion

        #region Instance Members
        public FeatureReportCommand4()
            : base()
        {
            _name = "FeatureReportCommand4";
            _caption = FeatureReportPaletteCmd.GetCaption("FeatureReportCommand4");
            _bitmap = FeatureReportPaletteCmd.GetBitmap("FeatureReportCommand4");
            _message = FeatureReportPaletteCmd.GetDescription("FeatureReportCommand4");
            // Set last, for the same ordering reason as in the first class.
            _toolTip = _caption;
        }

        protected override string GetGUID()
        {
            return "FeatureReportCommand4";
        }
        #endregion
    }

    /// <summary>
    /// Fifth command, with its own fixed CLSID and the key "FeatureReportCommand5".
    /// </summary>
    [ComVisible(true)]
    [Guid("69600DB5-5996-4B1E-A1B8-CEE7A775D208")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.FeatureReportCommand5")]
    public sealed class FeatureReportCommand5 : FeatureReportCommand
    {
        private const string CommandName = "FeatureReportCommand5";

        #region COM Registration Function(s)
        public const string GUID = "{69600DB5-5996-4B1E-A1B8-CEE7A775D208}";
        #endregion

        #region Instance Members
        public FeatureReportCommand5() : base()
        {
            _name = "FeatureReportCommand5";
            _caption = FeatureReportPaletteCmd.GetCaption("FeatureReportCommand5");
            _bitmap = FeatureReportPaletteCmd.GetBitmap("FeatureReportCommand5");
            _message = FeatureReportPaletteCmd.GetDescription("FeatureReportCommand5");
            _toolTip = _caption;
        }

        /// <summary>
        /// Passes the key string, not the GUID constant, back to the base class.
        /// </summary>
        protected override string GetGUID()
        {
            return "FeatureReportCommand5";
        }
        #endregion
    }

    /// <summary>
    /// Sixth command; the ProgId ends with the same text as the key used in its constructor.
    /// </summary>
    [ComVisible(true)]
    [Guid("6B568718-281F-41D8-8633-16FF516F4B56")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.FeatureReportCommand6")]
    public sealed class FeatureReportCommand6 : FeatureReportCommand
    {
        private const string CommandName = "FeatureReportCommand6";

        #region COM Registration Function(s)
        public const string GUID = "{6B568718-281F-41D8-8633-16FF516F4B56}";
        #endregion

        #region Instance Members
        public FeatureReportCommand6() : base()
        {
            // _name and the three lookup keys in this constructor share one literal.
            _name = "FeatureReportCommand6";
            _caption = FeatureReportPaletteCmd.GetCaption("FeatureReportCommand6");
            _bitmap = FeatureReportPaletteCmd.GetBitmap("FeatureReportCommand6");
            _message = FeatureReportPaletteCmd.GetDescription("FeatureReportCommand6");
            _toolTip = _caption;
        }

        protected override string GetGUID()
        {
            return "FeatureReportCommand6";
        }
        #endregion
    }

    /// <summary>
    /// Seventh command, with its own fixed CLSID and the key "FeatureReportCommand7".
    /// </summary>
    [ComVisible(true)]
    [Guid("743FBD2D-6FF7-46C1-98B9-060115A596E8")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.FeatureReportCommand7")]
    public sealed class FeatureReportCommand7 : FeatureReportCommand
    {
        private const string CommandName = "FeatureReportCommand7";

        #region COM Registration Function(s)
        public const string GUID = "{743FBD2D-6FF7-46C1-98B9-060115A596E8}";
        #endregion

        #region Instance Members
        public FeatureReportCommand7() : base()
        {
            _name = "FeatureReportCommand7";
            _caption = FeatureReportPaletteCmd.GetCaption("FeatureReportCommand7");
            _bitmap = FeatureReportPaletteCmd.GetBitmap("FeatureReportCommand7");
            _message = FeatureReportPaletteCmd.GetDescription("FeatureReportCommand7");
            // Copied after the caption lookup, so the tooltip always repeats the caption.
            _toolTip = _caption;
        }

        protected override string GetGUID()
        {
            return "FeatureReportCommand7";
        }
        #endregion
    }

    /// <summary>
    /// Eighth and last command in the file, following the same pattern as the first class.
    /// </summary>
    [ComVisible(true)]
    [Guid("5B0D603B-AAAC-4289-87E4-15BA9965D690")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.FeatureReportCommand8")]
    public sealed class FeatureReportCommand8 : FeatureReportCommand
    {
        private const string CommandName = "FeatureReportCommand8";

        #region COM Registration Function(s)
        public const string GUID = "{5B0D603B-AAAC-4289-87E4-15BA9965D690}";
        #endregion

        #region Instance Members
        public FeatureReportCommand8() : base()
        {
            _name = "FeatureReportCommand8";
            _caption = FeatureReportPaletteCmd.GetCaption("FeatureReportCommand8");
            _bitmap = FeatureReportPaletteCmd.GetBitmap("FeatureReportCommand8");
            _message = FeatureReportPaletteCmd.GetDescription("FeatureReportCommand8");
            // The final assignment depends on _caption having been set just above.
            _toolTip = _caption;
        }

        /// <summary>
        /// Returns the key string "FeatureReportCommand8" to the base class.
        /// </summary>
        protected override string GetGUID()
        {
            return "FeatureReportCommand8";
        }
        #endregion
    }
}
