using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using StandIn;

namespace Example
{
    // The start: does the host's part for one of the two programs and runs the frame loop.
    //   room [<scene.jscene> <resource folder>]   the room designer; serves TCP on 127.0.0.1:8800 until close_app or Ctrl-C
    //   studio                                    the product-mockup studio
    public static class Program
    {
        public static int Main(string[] args)
        {
            var mode = args.FirstOrDefault();
            if (mode != "room" && mode != "studio")
            {
                Console.Error.WriteLine("usage: example room [<scene.jscene> <resource folder>] | example studio");
                return 2;
            }

            // The player sees its own command line without the mode word, as "app scene folder".
            typeof(Environment).GetField("s_commandLineArgs", BindingFlags.NonPublic | BindingFlags.Static)
                ?.SetValue(null, new[] { "app" }.Concat(args.Skip(1)).ToArray());
            using var cancel = new CancellationTokenSource();
            Console.CancelKeyPress += (_, e) => { e.Cancel = true; cancel.Cancel(); };

            if (mode == "room")
            {
                RoomScene.Build();
                Console.WriteLine("Room designer running; TCP commands on 127.0.0.1:8800. Ctrl-C to stop.");
                Host.RunUntilQuit(cancel.Token);
            }
            else
            {
                var studio = StudioScene.Build().Commerce().Shell().Editing().Export();
                Host.RunUntil(() => cancel.IsCancellationRequested || Host.HasQuit, 600);
                studio.Print(Console.Out);
                if (!Host.HasQuit && !cancel.IsCancellationRequested)
                    Host.RunUntilQuit(cancel.Token);
            }
            return 0;
        }
    }
}
