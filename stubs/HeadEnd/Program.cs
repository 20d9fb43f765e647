// Stand-in for the head-end data server (not part of the project): starts it on 127.0.0.1.
using Galrivan.HeadEnd;

if (args.Length < 1 || !int.TryParse(args[0], out int port))
{
    Console.Error.WriteLine("usage: HeadEnd <port> [data file] [working folder]");
    return 1;
}
string dataFile = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "headend-data.json");
string workingDirectory = args.Length > 2 ? args[2] : Path.Combine(Path.GetTempPath(), "galrivan-headend");
await using var server = new HeadEndServer(port, dataFile, workingDirectory);
await server.StartAsync();
Console.WriteLine("head-end on http://127.0.0.1:" + port + "/ (sessions on ws://127.0.0.1:" + port + "/session), data from " + dataFile);
await server.WaitForShutdownAsync();
return 0;
