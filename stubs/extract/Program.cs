/*
 * A stand-in for the installer's extract tool: `extract "in" "out"`. The real tool decrypts the
 * library with the product's licence; this one has no key, so it copies the encrypted bytes as
 * they are and never produces an activated library.
 */
using System.IO;

class Program
{
    static int Main(string[] args)
    {
        if (args.Length != 2)
            return 2;
        File.Copy(args[0], args[1], true);
        return 0;
    }
}
