/*
 * A file's role in a raw and JPG pair. NotBound is the zero value.
 */
namespace FenteNo.DAM.Infrastructure.Enums;

public enum RawJpgType
{
    NotBound,

    Raw,

    Jpg
}
