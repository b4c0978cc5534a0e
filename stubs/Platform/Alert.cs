// Stands in for the Android dialogs that Xamarin.Forms' platform shows for Page.DisplayAlert,
// DisplayActionSheet and DisplayPromptAsync: it queues them and shows them one at a time.
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Platform
{
    public sealed class Alert
    {
        public string Kind { get; private set; }      // "ALERT", "CHOOSE" (action sheet) or "PROMPT"
        public string Title { get; private set; }
        public string Message { get; private set; }
        public IReadOnlyList<string> Choices { get; private set; }
        Action<string> complete;                      // the chosen text (or the typed text for a prompt)
        string cancel;

        static readonly List<Alert> queue = new List<Alert>();
        internal static Alert Pending { get { lock (queue) return queue.FirstOrDefault(); } }

        // MessagingCenter holds its subscribers weakly: this one lives as long as the phone.
        static readonly object me = new object();

        internal static void Subscribe()
        {
            MessagingCenter.Subscribe<Page, AlertArguments>(me, Page.AlertSignalName, (p, a) => Add(new Alert
            {
                Kind = "ALERT", Title = a.Title, Message = a.Message, cancel = a.Cancel,
                Choices = new[] { a.Accept, a.Cancel }.Where(c => c != null).ToList(),
                complete = c => a.SetResult(a.Accept != null && c == a.Accept)
            }));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(me, Page.ActionSheetSignalName, (p, a) => Add(new Alert
            {
                Kind = "CHOOSE", Title = a.Title, cancel = a.Cancel,
                Choices = new[] { a.Destruction }.Concat(a.Buttons ?? new string[0]).Append(a.Cancel).Where(c => c != null).ToList(),
                complete = a.SetResult
            }));
            MessagingCenter.Subscribe<Page, PromptArguments>(me, Page.PromptSignalName, (p, a) => Add(new Alert
            {
                Kind = "PROMPT", Title = a.Title, cancel = a.Cancel,
                Message = a.Message + (string.IsNullOrEmpty(a.Placeholder) ? "" : $" ({a.Placeholder})") +
                          (string.IsNullOrEmpty(a.InitialValue) ? "" : $" [{a.InitialValue}]"),
                Choices = new[] { a.Accept, a.Cancel }.ToList(),
                complete = c => a.SetResult(c == a.Cancel ? null : c)
            }));
        }

        static void Add(Alert alert)
        {
            lock (queue) queue.Add(alert);
        }

        // Number (1-based) or text of a choice; for a prompt, the text typed (the Cancel text cancels).
        internal void Answer(string answer)
        {
            answer = (answer ?? "").Trim();
            var chosen = Kind == "PROMPT" ? answer
                : int.TryParse(answer, out var n) && n >= 1 && n <= Choices.Count ? Choices[n - 1]
                : Choices.FirstOrDefault(c => c.Equals(answer, StringComparison.OrdinalIgnoreCase))
                  ?? throw new InvalidOperationException($"'{answer}' is not a choice of this {Kind.ToLowerInvariant()}");
            lock (queue) queue.Remove(this);
            complete(chosen);
        }

        // The phone's back key dismisses the dialog.
        internal void Cancel()
        {
            lock (queue) queue.Remove(this);
            complete(Kind == "ALERT" ? null : cancel);
        }

        public override string ToString()
        {
            var lines = new List<string> { $"=== {Kind}: {Title} ===" };
            if (!string.IsNullOrEmpty(Message)) lines.Add(Message);
            if (Kind == "PROMPT") lines.Add($"(type: answer <text>; `answer {cancel}` or `back` cancels)");
            else lines.AddRange(Choices.Select((c, i) => $"[{i + 1}] {c}"));
            return string.Join(Environment.NewLine, lines);
        }
    }
}
