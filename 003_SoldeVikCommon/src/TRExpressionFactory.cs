/*
 * Wraps a native export of IxdaVan.dll that builds expression objects; each Create call returns
 * whatever that function returns.
 */
using System.Runtime.InteropServices;

using ObriNo.Licensing.Core;
using SoldeVik.Utils.Logging;


namespace SoldeVik.Common
{
	public class TRExpressionFactory
	{
		[DllImport("IxdaVan.dll")]
		private static extern ITRExpression2 CreateTRExpressionObject();

		public TRExpressionFactory() { }

		public ITRExpression2 Create()
		{
			return CreateTRExpressionObject();
		}
	}
}
