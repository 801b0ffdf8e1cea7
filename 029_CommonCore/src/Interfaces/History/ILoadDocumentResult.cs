using System;
using Common.Infrastructure.Enums;

namespace Common.Core.Interfaces.History
{
    public interface ILoadDocumentResult<TDocument>
    {
        bool IsSuccess { get; }
        DocumentErrorsEnum ErrorCode { get; }
        string ErrorInfo { get; }
        TDocument Document { get; }
        /// <summary>
        /// Exception is the only settable member; the rest are read-only.
        /// </summary>
        Exception Exception { get; set; }
    }
}
