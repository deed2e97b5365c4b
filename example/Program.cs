using System;
using BrivaVik.Helpers;
using Common.Utilities;

namespace Example
{
    public class Program
    {
        public static void Main(string[] args)
        {
            string publicKey;

            // The key pair stays in the machine key store, so this name gives the same key each run.
            new LicenseKeyHelper().CreateNewProduct("ExampleProduct", out publicKey);
            Console.WriteLine("Public key of ExampleProduct: " + publicKey);

            Console.WriteLine("1 KB fits on / above a 1 KB limit: " + DriveUtils.IsFreeSpaceOK("/", 1024, 1024));

            Console.WriteLine("Dots in \"a.b.c..d\": " + StringUtils.CharCount("a.b.c..d", '.'));

            Console.WriteLine("Link in \"<a href=\\\"page%20two.htm\\\">\": " + UriUtils.Trim("<a href=\"page%20two.htm\">"));
        }
    }
}
