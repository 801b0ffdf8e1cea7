/*
 * Two reader result codes: IR_OK and IR_Error.
 */
namespace CyraTo
{
    public enum MiplReaderErrorCode
    {
        IR_OK,
        IR_Error
    }
}
