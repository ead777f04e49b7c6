/*
 * Exception type for table export failures; the message may be omitted.
 */
using System;

namespace IxdaVan
{
    /// <summary>
    /// 表导出异常
    /// </summary>
    internal sealed class TableExportException : Exception
    {
        public TableExportException(string message = null)
            : base(message)
        {
        }
    }
}
