/*
 * Does the host's part for the plug-in and no more: with the host stand-in's drawing as the active
 * document, it finds the command STATEST among the methods of Commands and runs it as the host
 * does when the user types it. On Windows the Stair Creator window opens; where WPF is missing
 * (Linux, Mono) the command stops at the window and the reason is printed.
 */
using System;
using System.Linq;
using System.Reflection;
using Autodesk.AutoCAD.Runtime;

namespace Stair_Creator.Example
{
    static class Program
    {
        static int Main()
        {
            var command = typeof(Stair_Creator.Commands).GetMethods().Single(m => m.GetCustomAttribute<CommandMethodAttribute>()?.GlobalName == "STATEST");
            try
            {
                command.Invoke(Activator.CreateInstance(command.DeclaringType), null);
                return 0;
            }
            catch (System.Exception e)
            {
                Console.WriteLine("STATEST stopped: " + (e.InnerException ?? e).Message);
                return 1;
            }
        }
    }
}
