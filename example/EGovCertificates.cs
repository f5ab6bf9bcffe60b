/*
 * Creates an RSA key pair and a self-signed X.509 certificate with BouncyCastle. It then stores
 * the key and certificate in a password-protected PKCS#12 file and returns that file's path. One
 * shared SecureRandom supplies the key generation, the serial number, the signature and the
 * encryption of the store.
 */
using System;
using System.IO;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;

namespace PayHost
{
    /// <summary>Self-signed certificates for the e-Gov jobs, made at run time as password-protected PFX (PKCS#12) files.</summary>
    public static class EGovCertificates
    {
        /// <summary>
        /// Every random input of MakePfx comes from this one shared generator.
        /// </summary>
        private static readonly SecureRandom s_Random = new SecureRandom();

        /// <summary>Makes a self-signed RSA certificate for the subject and writes it with its key to &lt;directory&gt;/&lt;name&gt;.p12.</summary>
        public static string MakePfx(string directory, string name, string subject, string password)
        {
            var generator = new RsaKeyPairGenerator();
            generator.Init(new KeyGenerationParameters(s_Random, 2048));
            AsymmetricCipherKeyPair keys = generator.GenerateKeyPair();
            var builder = new X509V3CertificateGenerator();
            // The same name is used as both issuer and subject, which is what makes the
            // certificate self-signed. The subject is placed into CN as written, so it must not
            // contain characters that X509Name reads as separators.
            var dn = new X509Name("CN=" + subject + ",O=TORMETO,C=JP");
            // A random 64-bit probable prime gives a positive serial that is very unlikely to
            // repeat.
            builder.SetSerialNumber(BigInteger.ProbablePrime(64, s_Random));
            builder.SetIssuerDN(dn);
            builder.SetSubjectDN(dn);
            // Starting the validity one day in the past keeps the certificate valid for a verifier
            // whose clock runs up to a day behind. It stays valid for one year from now.
            builder.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            builder.SetNotAfter(DateTime.UtcNow.AddYears(1));
            builder.SetPublicKey(keys.Public);
            var certificate = builder.Generate(new Asn1SignatureFactory("SHA256WITHRSA", keys.Private, s_Random));

            var store = new Pkcs12StoreBuilder().Build();
            // The key entry's alias is name, and its chain holds only the self-signed certificate.
            store.SetKeyEntry(name, new AsymmetricKeyEntry(keys.Private), new[] { new X509CertificateEntry(certificate) });
            // CreateDirectory does nothing when the folder already exists. File.Create then
            // overwrites any earlier <name>.p12 at that path.
            Directory.CreateDirectory(directory);
            var path = Path.Combine(directory, name + ".p12");
            using (var stream = File.Create(path))
            {
                store.Save(stream, password.ToCharArray(), s_Random);
            }
            return path;
        }
    }
}
