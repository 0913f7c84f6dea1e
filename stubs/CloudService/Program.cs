// Stand-in for the maker's cloud file service, started by hand:
//   mono CloudService.exe <folder> <user> <password> [port]
// then start the program with NORTAVEL_API_URI set to the address it prints.
using System;

namespace CloudService
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.WriteLine("usage: CloudService <folder> <user> <password> [port]");
                return 1;
            }
            using (var server = new CloudServer(args[0], args[1], args[2]))
            {
                server.Start(args.Length > 3 ? int.Parse(args[3]) : 0);
                Console.WriteLine("NORTAVEL_API_URI=" + server.BaseUri);
                Console.WriteLine("Press Enter to stop.");
                Console.ReadLine();
            }
            return 0;
        }
    }
}
