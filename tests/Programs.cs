using System;
using System.IO;
using System.Reflection;

namespace Tests
{
    internal static class Programs
    {
        /// <summary>
        /// Runs a program's Main as its start does, with the given console input, and returns
        /// what it wrote to the console.
        /// </summary>
        internal static string Run(string program, string[] args, string input = "")
        {
            TextReader stdin = Console.In;
            TextWriter stdout = Console.Out;
            StringWriter output = new StringWriter();
            try
            {
                Console.SetIn(new StringReader(input));
                Console.SetOut(output);
                Assembly.Load(program).GetType(program + ".Program").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { args });
            }
            finally
            {
                Console.SetIn(stdin);
                Console.SetOut(stdout);
            }
            return output.ToString();
        }
    }
}
