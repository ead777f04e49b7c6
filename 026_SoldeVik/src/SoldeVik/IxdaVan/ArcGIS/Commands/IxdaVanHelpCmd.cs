using System.Runtime.InteropServices;

using SoldeVik.IxdaVan.UI.Images;
using IxdaVan;
using BriteTra.Resources;


namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
  ///<summary>
  /// A command to open the help topic
  ///</summary>
  [ComVisible(true)]
  [Guid("8CACC217-F8C9-4D6B-8F15-166DB97CBB7A")]
  [ClassInterface(ClassInterfaceType.None)]
  [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.IxdaVanHelpCmd")]
  public sealed class IxdaVanHelpCmd : SoldeVikBaseCommand
  {
    public const string _NAME = "IxdaVanHelp";

    /// <summary>
    /// Initializes a new instance of the <see cref="IxdaVanHelpCmd"/> class.
    /// </summary>
    public IxdaVanHelpCmd()
    {
      _name = global::IxdaVan.StringLookup.Decrypt("", 61271);
      _caption = Resource.IxdaVanHelpCmd_Caption;
      _toolTip = Resource.IxdaVanHelpCmd_Tooltip;
      _message = Resource.IxdaVanHelpCmd_Message;

      //Get the embedded bitmap for the toolbar
      _bitmap = ImageManager.GetBitmap(_name);
    }

    /// <summary>
    /// Gets a value indicating whether the command is enabled.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if enabled; otherwise, <c>false</c>.
    /// </value>
    public override bool Enabled
    {
      get{return true;}
    }

    /// <summary>
    /// When overridden in a derived class, executes the command in concrete implementation
    /// </summary>
    protected override void DoExecute()
    {
      HelpService.Instance.ShowHelpTopicById(_helpOwner, 13000);
    }

    private static System.Windows.Forms.Form _helpOwner =
      new System.Windows.Forms.Form();
  }
}
