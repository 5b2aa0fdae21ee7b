// Stands in for PdfiumViewer's PdfDocument (the PDFium wrapper library). The program names this
// type only for a field it never uses, so the type alone is given here; nothing renders through it.
using System;

namespace PdfiumViewer
{
    /// <summary>
    /// An open PDF document (type only).
    /// </summary>
    public class PdfDocument : IDisposable
    {
        public void Dispose()
        {
        }
    }
}
