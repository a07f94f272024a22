// Stand-in for InstrumentStudio, another program that is not part of this project; copied under the launcher's
// file name, it stands in for the legacy soft front panel too. It prints the file name it was started as, then
// each argument it received on a line of its own, so that an argument holding a space shows as one.
using System;

namespace InstrumentStudio
{
    public static class Program
    {
        private static void Main()
        {
            foreach (var argument in Environment.GetCommandLineArgs())
            {
                Console.WriteLine(argument);
            }
        }
    }
}
