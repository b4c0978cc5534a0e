// Stands in for Syncfusion.Pdf.Portable (NuGet Syncfusion.Xamarin.Pdf): a loaded PDF is kept as
// its bytes and saved back unchanged; bytes without a PDF header do not load.
using System;
using System.IO;
using System.Text;

namespace Syncfusion.Pdf
{
    public class PdfDocument { }
}

namespace Syncfusion.Pdf.Parsing
{
    public class PdfLoadedDocument
    {
        byte[] bytes;

        public PdfLoadedDocument(byte[] file)
        {
            if (file == null || !Encoding.ASCII.GetString(file, 0, Math.Min(file.Length, 1024)).Contains("%PDF-"))
                throw new ArgumentException("The data is not a PDF document.", nameof(file));
            bytes = file;
        }

        public void Save(Stream stream) => stream.Write(bytes, 0, bytes.Length);

        public void Close(bool completely) => bytes = null;
    }
}
