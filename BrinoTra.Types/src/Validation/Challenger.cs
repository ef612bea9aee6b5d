using System.IO;
using System.Security.Cryptography;
using System.Reflection;

namespace BrinoTra.Types.Validation
{
    public class Challenger
    {
        /// <summary>
        /// Only the public key is loaded, so this instance can verify signatures but cannot create
        /// them.
        /// </summary>
        private System.Security.Cryptography.RSACryptoServiceProvider _rsa;
        private readonly SHA1CryptoServiceProvider _sha = new SHA1CryptoServiceProvider();

        /// <summary>
        /// Constructor for Challenger. Initializes public and private RSA keys
        /// </summary>
        public Challenger()
        {
            // Keys are loaded once per instance, and each call to VerifyResponse reuses them.
            LoadKeys();
        }

        /// <summary>
        /// Generates a challenge based on the CPU Id of the host machine
        /// </summary>
        /// <returns></returns>
        public static byte[] GenerateChallenge()
        {
            // The challenge is tied to the host CPU, so a response signed for one machine will not
            // verify on another.
            return GeneralHelpers.GetCPUId();
        }

        /// <summary>
        /// Indicates whether the product must be registered with the web service.
        /// </summary>
        /// <returns></returns>
        public static bool MustRegisterProduct()
        {
            return false;
        }

        /// <summary>
        /// Loads the RSA keys 
        /// </summary>
        private void LoadKeys()
        {
            //Generate the RSA server keys
            _rsa = RSA.Create() as RSACryptoServiceProvider;

            Assembly assem = Assembly.GetExecutingAssembly();
            // If the embedded resource is absent, the provider keeps whatever key RSA.Create
            // produced, and responses signed by the real key will not verify.
            using (Stream publicKeyStream = assem.GetManifestResourceStream("BrinoTra.Types.Resources.SPV2PublicKey.xml"))
            {
                if (publicKeyStream != null)
                {
                    string publicKeyString;
                    using (StreamReader reader = new StreamReader(publicKeyStream))
                    {
                        publicKeyString = reader.ReadToEnd();
                    }
                    _rsa.FromXmlString(publicKeyString);
                }
            }
        }

        /// <summary>
        /// Verify that the signed challenge matches the startUpPacket is valid
        /// </summary>
        /// <param name="challenge">Original Challenge</param>
        /// <param name="response">Dealer response</param>
        /// <returns></returns>
        public bool VerifyResponse(byte[] challenge, byte[] response)
        {          	        
            // The response must be an RSA signature over the SHA-1 hash of the challenge bytes.
            bool result = _rsa.VerifyData(challenge, _sha, response);
            return result;
        }
    }
}
