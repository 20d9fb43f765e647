// The host program: the phone's touch screen. Starts the MainLauncher activity of the app named on the command
// line (field: the field app 005, radio: the radio service app 007), runs the phone's main loop and reads
// commands on stdin: screen, tap <text>, type <entry> <text>, back, wait <ms>, quit. It prints each binding
// failure that Xamarin.Forms reports. client: another app that binds the radio service (RadioClient).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using Android.App;
using AndroidStandIn;

namespace PhoneHost
{
    public static class Program
    {
        static readonly Dictionary<string, string> Apps = new Dictionary<string, string>
        {
            { "field", "Galrivan.Mobile.Field.Droid" },
            { "radio", "Galrivan.Mobile.Radio.AndroidService" },
        };

        public static int Main(string[] args)
        {
            if (args.Length == 1 && args[0] == "client") return RadioClient.Run();
            if (args.Length != 1 || !Apps.ContainsKey(args[0]))
            {
                Console.Error.WriteLine("usage: Host field|radio|client   (then commands on stdin: screen, tap <text>, type <entry> <text>, back, wait <ms>, quit)");
                return 2;
            }
            Assembly app;
            try { app = Assembly.Load(Apps[args[0]]); }
            catch (Exception e) { Console.Error.WriteLine("cannot load " + Apps[args[0]] + ": " + e.Message); return 1; }

            MainLoop.Attach();
            // Xamarin.Forms reports a binding path that resolves nowhere; the screen shows each as it happens.
            Xamarin.Forms.Internals.Log.Listeners.Add(new BindingFailures());
            // As on Android, an exception nobody catches on the main thread stops the app.
            Exception crash = null;
            MainLoop.UnhandledException = e => crash = crash ?? e;
            var lines = new BlockingCollection<string>();
            var reader = new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null) lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true };

            // The phone's other program and its devices: the optical service, and the wand when PHONE_WAND is set.
            Phone.Programs[Galrivan.Stubs.OpticalService.OpticalProbeService.PackageName] = typeof(Galrivan.Stubs.OpticalService.OpticalProbeService).Assembly;
            Galrivan.Stubs.Wand.PhoneWand.Install();
            try { Phone.Launch(app); }
            catch (Exception e) { crash = e; }
            if (crash != null) return Crashed(crash);
            var screen = new Screen();
            Activity shown = Phone.CurrentActivity;
            screen.Print();
            reader.Start();

            void Pump(int millis)
            {
                long end = MainLoop.Now + millis;
                do
                {
                    MainLoop.RunFor((int)Math.Max(0, Math.Min(20, end - MainLoop.Now)));
                    if (crash != null) break;
                    if (Phone.CurrentActivity != shown)
                    {
                        shown = Phone.CurrentActivity;
                        if (shown != null) screen.Print();
                    }
                } while (MainLoop.Now < end && shown != null && crash == null);
            }

            while (Phone.CurrentActivity != null)
            {
                Pump(0);
                if (crash != null) return Crashed(crash);
                if (!lines.TryTake(out string line, 20))
                {
                    if (lines.IsCompleted) break;
                    continue;
                }
                line = line.Trim();
                if (line.Length == 0) continue;
                int space = line.IndexOf(' ');
                string command = space < 0 ? line : line.Substring(0, space);
                string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
                try
                {
                    switch (command)
                    {
                        case "screen": screen.Print(); break;
                        case "tap": Report(screen.Tap(rest)); break;
                        case "type": Report(screen.Type(rest)); break;
                        case "back": screen.Back(); break;
                        case "wait":
                            if (!int.TryParse(rest, out int ms) || ms < 0) { Console.WriteLine("! wait <ms>"); break; }
                            Pump(ms);
                            break;
                        case "quit": return 0;
                        default: Console.WriteLine("! unknown command: " + command); break;
                    }
                }
                catch (Exception e)
                {
                    // A page or view model that failed to build says why (its innermost exception).
                    var cause = e.GetBaseException();
                    Console.WriteLine("! " + cause.GetType().Name + ": " + cause.Message);
                }
                // Lets the work the command started (commands, navigation, awaits) run before the next one.
                Pump(100);
            }
            return 0;
        }

        static int Crashed(Exception e)
        {
            Console.Error.WriteLine("FATAL EXCEPTION: main");
            Console.Error.WriteLine(e);
            Console.WriteLine("(the app has stopped)");
            return 1;
        }

        class BindingFailures : Xamarin.Forms.Internals.LogListener
        {
            public override void Warning(string category, string message)
            {
                if (category != "Binding") return;
                // "'X' property not found on 'Y', target property: 'Z'" is shown as "binding: 'X' not found on Y".
                var m = System.Text.RegularExpressions.Regex.Match(message, "^'(.*)' property not found on '(.*)', target property: '(.*)'$");
                Console.WriteLine("binding: " + (m.Success ? "'" + m.Groups[1].Value + "' not found on " + m.Groups[2].Value + " (" + m.Groups[3].Value + ")" : message));
            }
        }

        static void Report(string error)
        {
            if (error != null) Console.WriteLine("! " + error);
        }
    }
}
