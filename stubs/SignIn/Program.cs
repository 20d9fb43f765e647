// Stand-in for the sign-in (OIDC) service (not part of the project): starts it on 127.0.0.1.
using Galrivan.SignIn;

if (args.Length < 1 || !int.TryParse(args[0], out int port))
{
    Console.Error.WriteLine("usage: SignIn <port> [data file]");
    return 1;
}
string dataFile = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "headend-data.json");
await using var server = new SignInServer(port, dataFile);
await server.StartAsync();
Console.WriteLine("sign-in service on " + server.Issuer + " (discovery " + server.Issuer + "/.well-known/openid-configuration), users from " + dataFile);
await server.WaitForShutdownAsync();
return 0;
