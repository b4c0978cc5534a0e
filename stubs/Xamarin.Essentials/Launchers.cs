// Stands in for Xamarin.Essentials.Browser, Email, Launcher and FileSystem: the console phone
// has no browser, mail composer or file viewer, so it prints what it would have opened; the
// cache folder is a real folder under the phone's data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Xamarin.Essentials also has an External launch mode; this stub declares only
    /// SystemPreferred, and its OpenAsync ignores the mode passed in.
    /// </summary>
    public enum BrowserLaunchMode { SystemPreferred }

    public static class Browser
    {
        public static Task OpenAsync(string uri) { Console.WriteLine("[phone] the phone would open: " + uri); return Task.CompletedTask; }
        public static Task OpenAsync(Uri uri) => OpenAsync(uri.AbsoluteUri);
        public static Task OpenAsync(Uri uri, BrowserLaunchMode launchMode) => OpenAsync(uri.AbsoluteUri);
    }

    /// <summary>
    /// Xamarin.Essentials' EmailMessage also has Cc, Bcc, body format and attachments, which this
    /// stub leaves out.
    /// </summary>
    public class EmailMessage
    {
        public string Subject { get; set; }
        public string Body { get; set; }
        public List<string> To { get; set; }
    }

    public class FeatureNotSupportedException : NotSupportedException { }

    public static class Email
    {
        public static Task ComposeAsync(EmailMessage message)
        {
            Console.WriteLine($"[phone] the phone would open the mail composer:\n  To: {string.Join(", ", message.To ?? new List<string>())}\n  Subject: {message.Subject}\n  {message.Body?.Replace("\n", "\n  ")}");
            return Task.CompletedTask;
        }
    }

    public class ReadOnlyFile
    {
        public ReadOnlyFile(string fullPath) { FullPath = fullPath; }
        public string FullPath { get; }
    }

    public class OpenFileRequest
    {
        public string Title { get; set; }
        public ReadOnlyFile File { get; set; }
    }

    public static class Launcher
    {
        public static Task OpenAsync(OpenFileRequest request)
        {
            Console.WriteLine($"[phone] the phone would open the file ({request.Title}): {request.File.FullPath}");
            return Task.CompletedTask;
        }
    }

    public static class FileSystem
    {
        public static string CacheDirectory => Directory.CreateDirectory(Path.Combine(StandInStorage.Folder, "cache")).FullName;
    }
}
