/*
 * Carries the outcome of loading a document: a success flag, an error code, error text and the
 * loaded document.
 */
using System;
using Common.Core.Interfaces.History;
using Common.Infrastructure.Enums;
using FenteNo.Core.Documents;

namespace FenteNo.Core.Models.History
{
    public class SWPhotoEditorLoadDocumentResult : ILoadDocumentResult<ILuminarImageDocument>, IHistoryParseResult
    {
        /// <summary>
        /// Only Exception can change after construction, which lets a failure result be given its
        /// cause after it has been built.
        /// </summary>
        public SWPhotoEditorLoadDocumentResult(bool success, DocumentErrorsEnum errorCode, string errorInfo, ILuminarImageDocument document)
        {
            IsSuccess = success;
            ErrorCode = errorCode;
            ErrorInfo = errorInfo;
            Document = document;
        }
        
        /// <inheritdoc />
        public bool IsSuccess { get; }
        
        /// <inheritdoc />
        public DocumentErrorsEnum ErrorCode { get; }

        /// <inheritdoc />
        public string ErrorInfo { get; }
        
        /// <inheritdoc />
        public ILuminarImageDocument Document { get; }

        /// <inheritdoc />
        public Exception Exception { get; set; }
    }
}
