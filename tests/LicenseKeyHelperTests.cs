/*
 * Tests the RSA key pair that LicenseKeyHelper keeps for each product name. CreateNewProduct hands
 * out only the public key and returns the stored pair when called again. GetLicenseKey gives back
 * the full pair. RecoverLicenseKey overwrites the stored pair with one from an XML export. A later
 * CreateNewProduct call shows which pair is stored.
 */
using System;
using System.Security.Cryptography;
using BrivaVik.Helpers;
using Xunit;

namespace Tests
{
    public class LicenseKeyHelperTests
    {
        // Keys persist in the machine key store, so each run uses names of its own.
        private static string NewProductName()
        {
            return "Test" + Guid.NewGuid().ToString("N");
        }

        [Fact]
        public void CreateNewProductKeepsOneKeyPairPerProduct()
        {
            LicenseKeyHelper helper = new LicenseKeyHelper();
            string name = NewProductName();
            string first, second, other;

            helper.CreateNewProduct(name, out first);
            helper.CreateNewProduct(name, out second);
            helper.CreateNewProduct(NewProductName(), out other);

            Assert.Contains("<Modulus>", first);
            // In .NET's RSA XML format, <D> holds the private exponent, so its absence shows only
            // the public half is handed out.
            Assert.DoesNotContain("<D>", first);
            Assert.Equal(first, second);
            Assert.NotEqual(first, other);
            // ToXmlString(false) exports just the public half, so equality ties GetLicenseKey to
            // the same stored pair.
            Assert.Equal(first, helper.GetLicenseKey(name).ToXmlString(false));
            Assert.Contains("<D>", helper.GetLicenseKey(name).ToXmlString(true));
        }

        [Fact]
        public void RecoverLicenseKeyPutsTheArchivedKeyBack()
        {
            LicenseKeyHelper helper = new LicenseKeyHelper();
            string name = NewProductName();
            string publicKey;
            RSACryptoServiceProvider archived = new RSACryptoServiceProvider(1024);

            helper.CreateNewProduct(name, out publicKey);
            helper.RecoverLicenseKey(name, archived.ToXmlString(true));
            // This call reads back the existing pair rather than making one, so it exposes what
            // recovery stored.
            helper.CreateNewProduct(name, out publicKey);

            Assert.Equal(archived.ToXmlString(false), publicKey);
            Assert.Equal(archived.ToXmlString(true), helper.GetLicenseKey(name).ToXmlString(true));
        }

        [Fact]
        public void RecoverLicenseKeyFromBrokenArchiveThrowsAndKeepsTheKey()
        {
            LicenseKeyHelper helper = new LicenseKeyHelper();
            string name = NewProductName();
            string before, after;

            helper.CreateNewProduct(name, out before);

            // The XML is cut off after the opening <Modulus>, so the import must fail before
            // anything stored is replaced.
            Assert.ThrowsAny<Exception>(() => helper.RecoverLicenseKey(name, "<RSAKeyValue><Modulus>"));

            helper.CreateNewProduct(name, out after);
            Assert.Equal(before, after);
        }
    }
}
