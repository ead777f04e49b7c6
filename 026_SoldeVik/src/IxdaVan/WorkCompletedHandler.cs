using System.CodeDom.Compiler;
using System.ComponentModel;

namespace IxdaVan
{
    [GeneratedCode("System.Web.Services", "4.0.30319.33440")]
    public delegate void WorkCompletedHandler(object sender, AsyncCompletedEventArgs e);
}
