using System;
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
            Assert.DoesNotContain("<D>", first);
            Assert.Equal(first, second);
            Assert.NotEqual(first, other);
            Assert.Equal(first, helper.GetLicenseKey(name).ToXmlString(false));
            Assert.Contains("<D>", helper.GetLicenseKey(name).ToXmlString(true));
        }
    }
}
