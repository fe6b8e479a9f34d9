/*
 * Offers two print overloads: a stream with a file name, or a string.
 */
using System.IO;

namespace BELVADOR.Models.Interfaces;

public interface IPrintService
{
    void Print(Stream inputStream, string fileName);

    void Print(string document);
}
