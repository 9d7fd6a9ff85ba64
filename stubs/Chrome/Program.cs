// Stand-in for the browser, which is not rebuilt here: writes each argument it was started with
// on a line of its own to standard output and exits 0.
using System;

namespace Chrome
{
    static class Program
    {
        static void Main(string[] args)
        {
            foreach (string argument in args)
            {
                Console.WriteLine(argument);
            }
        }
    }
}
