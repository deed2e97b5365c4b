using System;
using System.Linq;
using System.Security.Cryptography;

namespace BrivaVik.Helpers
{
    public class LicenseKeyHelper
    {
        // Consts.
        private static readonly int CRYPTO_PROVIDER_TYPE = 1;
        private static readonly string CRYPTO_PROVIDER_NAME = "Microsoft Strong Cryptographic Provider";
        
        // Methods.
        public LicenseKeyHelper()
        {
        }
        public RSACryptoServiceProvider GetLicenseKey(string productName)
        {

            // The container name is "LicenseKey" followed by the product name, so each product
            // gets its own persisted key pair and the same name always reopens the same key.
            CspParameters csp = new CspParameters(CRYPTO_PROVIDER_TYPE, CRYPTO_PROVIDER_NAME, "LicenseKey" + productName);

            // The machine key store makes the key shared by every account on this computer rather
            // than tied to the calling user.
            csp.Flags = CspProviderFlags.UseMachineKeyStore;

            RSACryptoServiceProvider provider;

            try
            {

                provider = new RSACryptoServiceProvider(1024, csp);

            }

            catch (CryptographicException ce)
            {

                // The existing container is detected only by the start of the exception message.
                // Any other cryptographic failure is rethrown to the caller.
                if (ce.Message.StartsWith("Object already exists"))
                {

                    csp.Flags = CspProviderFlags.UseExistingKey;

                    provider = new RSACryptoServiceProvider(1024, csp);

                }

                else
                {

                    throw ce;

                }

            }

            // This keeps the key in the container after the provider is cleared or disposed, so
            // later calls with the same product name get the same key.
            provider.PersistKeyInCsp = true;

            return provider;
        }

        /// <summary>        
        /// This function creates a new product license.
        /// </summary>        
        public void CreateNewProduct(string productName, out string publicKey) 
        {

            RSACryptoServiceProvider provider = GetLicenseKey(productName);

            // Passing false exports only the public parameters. The private key stays in the
            // container.
            publicKey = provider.ToXmlString(false);

            provider.Clear();

        }

        /// <summary>
        /// This function recoveres the private key from an xml string.
        /// </summary>
        /// <param name="productName"></param>
        /// <param name="privateKeyFromArchive"></param>
        public void RecoverLicenseKey(string productName, string privateKeyFromArchive) 
        {
          RSACryptoServiceProvider provider = GetLicenseKey(productName);

          // A broken archive throws here, before the key held in the container changes.
          provider.FromXmlString(privateKeyFromArchive);

          // The import alone changes only the copy in memory, so the old key is deleted and the
          // archived one is written into a new key in this product's container.
          provider.PersistKeyInCsp = false;
          provider.Clear();

          CspParameters csp = new CspParameters(CRYPTO_PROVIDER_TYPE, CRYPTO_PROVIDER_NAME, "LicenseKey" + productName);
          csp.Flags = CspProviderFlags.UseMachineKeyStore;

          provider = new RSACryptoServiceProvider(1024, csp);
          provider.FromXmlString(privateKeyFromArchive);
          provider.PersistKeyInCsp = true;
        }
    }
}
