/*
 * Hands a base64 PDF or an Ical.Net calendar to the device so the user can open it in another app.
 * On iOS both go through platform services from DependencyService, ISave for the PDF and IEventIOS
 * for each event. On other platforms the content is written to a uniquely named file in the cache
 * directory and opened through a system app chooser.
 */
using System;
using System.Threading.Tasks;
using AlleLin.Models.Calendario;
using Syncfusion.Pdf.Parsing;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.IO;
using AlleLin.Services;
using AlleLin.Models.ResponseConnessioni.Asl;
using Ical.Net.Serialization;

namespace AlleLin.Models.StaticClass
{
    public static class DownloadClass
    {

        /// <summary>
        /// Throws FormatException on invalid base64; the decoded bytes are loaded with Syncfusion
        /// and re-saved into documentStream, which only the iOS branch uses.
        /// </summary>
        public async static Task downloadFile(string base64)
        {
            byte[] fileBytes = Convert.FromBase64String(base64);
            MemoryStream documentStream = new MemoryStream();

            //creating temporary pdf document
            PdfLoadedDocument loadedDocument = new PdfLoadedDocument(fileBytes);

            //create memory stream and save the document
            loadedDocument.Save(documentStream);

            //Close the document

            loadedDocument.Close(true);

            if (Device.RuntimePlatform == Device.iOS)
            {
                await DependencyService.Get<ISave>().SaveAndView(Guid.NewGuid().ToString() + ".pdf", "application / pdf", documentStream, PDFOpenContext.ChooseApp).ConfigureAwait(true);
            }
            else
            {
                // Other platforms write the original decoded bytes; the Guid name keeps each
                // download from overwriting an earlier file.
                string dirPath = Path.Combine(FileSystem.CacheDirectory , Guid.NewGuid().ToString() + ".pdf");
                File.WriteAllBytes(dirPath , fileBytes);
                await Launcher.OpenAsync(new OpenFileRequest
                {
                    File = new ReadOnlyFile(dirPath),
                    Title = "Seleziona app"
                }).ConfigureAwait(true);
            }

        }


        /// <summary>
        /// appuntamento is read as a ResponseAppuntamentiAsl whose appuntamenti list lines up index
        /// by index with calendar.Events.
        /// </summary>
        public async static Task AggiungiAlCalendario(Ical.Net.Calendar calendar , dynamic appuntamento)
        {
          
            if (Device.RuntimePlatform == Device.iOS)
            {
                var prova = appuntamento as ResponseAppuntamentiAsl; ;
                // The loop is bounded by the event count, so appuntamenti needs at least as many
                // entries; each dataAppuntamento is used as both start and end, parsed day first
                // with the Italian culture.
                for (int i = 0 ; i < calendar.Events.Count ; i++)
                {
                    // A parse or save failure for one event is swallowed, so that event is skipped
                    // and the loop moves on.
                    try
                    {
                        await DependencyService.Get<IEventIOS>().
                            SaveAndView(DateTime.ParseExact(prova.appuntamenti[i].dataAppuntamento , "dd/MM/yyyy", StaticVariable.cultureInfo),
                            DateTime.ParseExact(appuntamento.appuntamenti[i].dataAppuntamento , "dd/MM/yyyy", StaticVariable.cultureInfo),
                            calendar.Events[i].Summary, calendar.Events[i].Description,
                            calendar.Events[i].Location).ConfigureAwait(true);
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            else
            {
                // Only a Denied write status triggers the permission requests, and then nothing is
                // exported in this call; any other status goes straight to export.
                var status = await Permissions.CheckStatusAsync<Permissions.CalendarWrite>().ConfigureAwait(true);
                if (status == PermissionStatus.Denied)
                {
                    await Permissions.RequestAsync<Permissions.CalendarRead>().ConfigureAwait(true);
                    await Permissions.RequestAsync<Permissions.CalendarWrite>().ConfigureAwait(true);
                    await Permissions.RequestAsync<Permissions.StorageWrite>().ConfigureAwait(true);
                }
                else
                {
                    // The calendar is serialized to iCalendar text, UTF-8 encoded and written to a
                    // cache .ics file for an external app to import.
                    var calendarSerializer = new CalendarSerializer(new SerializationContext());
                    var serializedCalendar = calendarSerializer.SerializeToString(calendar);

                    var calendarBytes = System.Text.Encoding.UTF8.GetBytes(serializedCalendar);
                    var calendarStream = new MemoryStream(calendarBytes);
                    string dirPath = Path.Combine(FileSystem.CacheDirectory , Guid.NewGuid().ToString() + ".ics");
                    File.WriteAllBytes(dirPath , calendarBytes);
                    await Launcher.OpenAsync(new OpenFileRequest
                    {
                        File = new ReadOnlyFile(dirPath),
                        Title = "Seleziona app"
                    }).ConfigureAwait(true);
                }
            }
        }

    }
}
