/*
 * Loads the package XML named by the first argument, then selects each declaration in turn, prints
 * it into the folder named by the second argument and reports its page count.
 */
using System;
using System.IO;
using Fenvovia.Reporting;

namespace RenderPackage
{
    /// <summary>Renders every page of every declaration of a package XML file to PNG files.</summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Any argument count other than two prints usage and returns 2, apart from the 0 of a
            // finished run.
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: RenderPackage <package.xml> <output folder>");
                return 2;
            }

            var control = new ImageSharpDeclarationControl(true, Path.Combine(args[1], "preview"), 0, 0, 0);
            control.LoadFromXml(File.ReadAllText(args[0]));
            for (int i = 0; i < control.Declarations.Count; i++)
            {
                // Print and the page count are read only after this index is set.
                control.SelectedDeclarationIndex = i;
                control.Print(args[1], "declaration", i + 1);
                Console.WriteLine($"declaration {i + 1}: {control.TotalPagesInSelectedDeclaration} pages");
            }

            return 0;
        }
    }
}
