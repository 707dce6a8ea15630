// Stand-in for the program that the setup installs and launches; the real one can't be had here.
// It only shows where it was started from, so that an install can be seen to have launched it
// from the right folder.
using System;

namespace IRShield
{
    public static class Program
    {
        public static void Main()
        {
            Console.WriteLine("IRShield started from " + AppDomain.CurrentDomain.BaseDirectory);
            Console.ReadLine();
        }
    }
}
