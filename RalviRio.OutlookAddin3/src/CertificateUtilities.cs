/*
 * Finds, creates, installs, removes and lets the user pick X.509 certificates, mostly in the local
 * machine's personal store, and reads display names and alternative names from them. Each store
 * operation opens an X509Store and closes it in a finally block. The thumbprint lookups all go
 * through the StoreName/StoreLocation overload, which returns only a certificate that has a
 * private key. Self-signed creation issues the certificate with Rebex, then copies the generated
 * RSA key into a persisted machine-level CSP container and attaches it. File loading retries with
 * passwords from a callback until one works or the user gives up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Windows.Forms;
using RalviRio.Common;
using RalviRio.Common.Extensions;
using RalviRio.Common.Interfaces;
using Rebex.Security.Cryptography.Pkcs;
using Rebex.Security.Certificates;        
using RalviRio.Core;

internal static class CertificateUtilities
{
    /// <summary>
    /// Certificates whose FriendlyName equals this value are hidden from the picker in
    /// SelectCertificateFromStore.
    /// </summary>
    public static readonly string LetsEncryptCertificateFriendlyName = "Let's Encrypt certificate managed by RalviRio";

    /// <summary>
    /// Shared generator used only for certificate serial numbers in CreateSelfSignedCertificate.
    /// </summary>
    private static readonly Random rnd = new Random();

    /// <summary>
    /// Returns the first match that has a private key, or null when no match has one; without a
    /// thumbprint it searches by subject name "RalviRioServer", and the false argument makes Find
    /// return certificates whether or not they validate.
    /// </summary>
    public static X509Certificate2 GetEffectiveCertificateFromStore(StoreName storeName, StoreLocation storeLocation, string certThumbprint = null)
    {
        var storeOptions = OpenFlags.ReadOnly;
        var store = new X509Store(storeName, storeLocation);
        store.Open(storeOptions);
        try
        {
            X509Certificate2Collection certs;
            if (certThumbprint != null)
            {
                certs = store.Certificates.Find(X509FindType.FindByThumbprint, certThumbprint, false);
            }
            else
            {
                certs = store.Certificates.Find(X509FindType.FindBySubjectName, "RalviRioServer", false);
            }
            X509Certificate2 certificate = null;
            foreach (X509Certificate2 cert in certs)
            {
                if (cert.HasPrivateKey)
                {
                    certificate = cert;
                    // The first match with a private key wins, in the order the store enumerates
                    // them.
                    break;
                }
            }
            return certificate;
        }
        finally
        {
            store.Close();
        }
    }

    /// <summary>
    /// Fixed to the local machine's personal store, which is where the install, uninstall and
    /// create methods also work.
    /// </summary>
    public static X509Certificate2 GetEffectiveCertificateFromStore(string certThumbprint = null)
    {
        return GetEffectiveCertificateFromStore(StoreName.My, StoreLocation.LocalMachine, certThumbprint);
    }



    /// <summary>
    /// Creates a certificate only when no certificate's subject name matches subject; the store is
    /// closed first because InstallCertificate opens its own instance to add.
    /// </summary>
    public static void EnsureSelfSignedCertificate(string subject)
    {
        var store = new X509Store(StoreName.My, StoreLocation.LocalMachine);
        try
        {
            store.Open(OpenFlags.ReadWrite);
            if (store.Certificates.Find(X509FindType.FindBySubjectName, subject, false).Count > 0)
            {
                return;
            }
        }
        finally
        {
            store.Close();
        }

        CreateAndAddSelfSignedCertificate(subject);
    }

    public static void InstallCertificate(X509Certificate2 certificate)
    {
        var store = new X509Store(StoreName.My, StoreLocation.LocalMachine);
        try
        {
            store.Open(OpenFlags.ReadWrite);
            store.Add(certificate);
        }
        finally
        {
            store.Close();
        }
    }

    /// <summary>
    /// The lookup goes through the private-key filter, so a certificate without a private key is
    /// not removed; an unknown thumbprint does nothing.
    /// </summary>
    public static void UninstallCertificate(string thumbprint)
    {
        var certificate = GetEffectiveCertificateFromStore(thumbprint);
        if (certificate != null)
        {
            UninstallCertificate(certificate);
        }
    }

    public static void UninstallCertificate(X509Certificate2 certificate)
    {
        var store = new X509Store(StoreName.My, StoreLocation.LocalMachine);
        try
        {
            store.Open(OpenFlags.ReadWrite);
            store.Remove(certificate);
        }
        finally
        {
            store.Close();
        }
    }

    public static X509Certificate2 CreateAndAddSelfSignedCertificate(string subject)
    {
        var cert = CreateSelfSignedCertificate(subject, DateTime.Now);
        InstallCertificate(cert);
        return cert;
    }

    /// <summary>
    /// Validity is anchored on the date part of now: it starts two days before that midnight and
    /// ends twenty years after it, and subject is used both as the CN and as the only alternative
    /// hostname.
    /// </summary>
    public static X509Certificate2 CreateSelfSignedCertificate(string subject, DateTime now)
    {
        var m = now.Date;

        var certInfo = new CertificateInfo
        {
            EffectiveDate = m.AddDays(-2),
            ExpirationDate = m.AddYears(20),
            Subject = new DistinguishedName($"CN={subject}"),
            Usage = KeyUses.KeyEncipherment | KeyUses.DigitalSignature,
            SignatureHashAlgorithm = Rebex.Security.Cryptography.HashingAlgorithmId.SHA256
        };
        // Serial is a random positive int from 1 up to int.MaxValue - 1, since Next excludes its
        // upper bound.
        certInfo.SetSerialNumber(rnd.Next(1, int.MaxValue));
        certInfo.SetExtendedUsage(new[] { "1.3.6.1.5.5.7.3.1" });
        certInfo.SetAlternativeHostnames(new[] { subject });

        // The same 2048-bit RSA key signs the certificate and becomes its private key, so the
        // certificate is self-signed.
        var privateKey = PrivateKeyInfo.Generate(Rebex.Security.Certificates.KeyAlgorithm.RSA, 2048);
        var certX = CertificateIssuer.Issue(certInfo, privateKey);

        var certificate = (X509Certificate2)certX;

        // A new GUID container per certificate keeps keys from overwriting each other, and
        // UseMachineKeyStore puts the key beside the LocalMachine store the certificate goes into.
        var cspParams = new CspParameters
        {
            KeyContainerName = Guid.NewGuid().ToString()
        };
        cspParams.Flags = cspParams.Flags | CspProviderFlags.UseMachineKeyStore;

        var rsaParameters = privateKey.GetRSAParameters();
        var provider = new RSACryptoServiceProvider(cspParams);
        // Persisting keeps the key in the container after the provider is released, so the
        // installed certificate can still use it.
        provider.PersistKeyInCsp = true;
        provider.ImportParameters(rsaParameters);
        certificate.PrivateKey = provider;

        return certificate;
    }

    /// <summary>
    /// Returns true with the chosen certificate, or false with null when the dialog returns no
    /// selection.
    /// </summary>
    public static bool SelectCertificateFromStore(IntPtr handle, StoreName storeName, StoreLocation storeLocation, 
        string dialogTitle, string dialogMessage, out X509Certificate2 certificate)
    {
        certificate = null;

        var store = new X509Store(storeName, storeLocation);
        store.Open(OpenFlags.ReadOnly);
        try
        {
            // A separate collection lets entries be removed before the dialog without changing the
            // store.
            var certificates = new X509Certificate2Collection(store.Certificates);

            // Walking backward keeps RemoveAt from shifting indexes not yet visited.
            for (int i = certificates.Count - 1; i >= 0; i--)
            {
                var cert = certificates[i];
                if (!cert.HasPrivateKey)
                {
                    certificates.RemoveAt(i);
                }
                else if (cert.FriendlyName == LetsEncryptCertificateFriendlyName)
                {
                    certificates.RemoveAt(i);
                }
            }

            var selectedCertificates = X509Certificate2UI.SelectFromCollection(certificates, dialogTitle, dialogMessage, X509SelectionFlag.SingleSelection, handle);
            if (selectedCertificates.Count > 0)
            {
                certificate = selectedCertificates[0];
                return true;
            }
            return false;
        }
        finally
        {
            store.Close();
        }
    }

    /// <summary>
    /// The first attempt uses no password; on the error code checked below it asks
    /// providePasswordCallback and tries again, and a null callback or a null answer ends with
    /// false. The key is imported into the machine key set and persisted.
    /// </summary>
    public static bool LoadCertificateFromFile(IWin32Window owner, string path, out X509Certificate2 certificate, Func<string> providePasswordCallback)
    {
        certificate = null;

        string password = null;
        while (certificate == null)
        {
            try
            {
                certificate = new X509Certificate2(path, password, 
                    X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.PersistKeySet);
            }
            catch (CryptographicException ex)
            {
                if (ex.HResult == -2147024810)
                {
                    // The first prompt is not an error; only a failed password that was actually
                    // entered shows the message.
                    if (password != null)
                    {
                        ErrorDialog.Error(owner, SR.InvalidCertificatePassword);
                    }
                    password = providePasswordCallback?.Invoke();
                    if (password == null)
                    {
                        return false;
                    }
                }
                else
                {
                    // Any other CryptographicException ends the loop as a user-facing error that
                    // keeps the original as its inner exception.
                    throw new UserErrorException(SR.InvalidCertificate, ex);
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Falls back to the full Subject string if GetNameInfo throws.
    /// </summary>
    public static string GetCommonName(this X509Certificate2 certificate)
    {
        try
        {
            return certificate.GetNameInfo(X509NameType.SimpleName, false);
        }
        catch
        {
            return certificate.Subject;
        }
    }

    /// <summary>
    /// Takes the first extension with the given OID, formats it one entry per line and yields the
    /// trimmed text after the first '=' or ':' of each line; a line "DNS Name=example.com" yields
    /// "example.com", and lines with nothing after a separator are skipped.
    /// </summary>
    public static IEnumerable<string> GetSubjectAlternativeNames(this X509Certificate2 certificate)
    {
        var san = certificate.Extensions.OfType<X509Extension>()
            .Where(n => n.Oid.Value == "2.5.29.17")
            .Select(n => n.Format(true))
            .FirstOrDefault();

        if (!string.IsNullOrWhiteSpace(san))
        {
            // Splitting on all three line-break forms covers whichever one Format(true) emits.
            var pairs = san.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
            foreach (var pair in pairs)
            {
                var value = new string(pair.SkipWhile(x => x != '=' && x != ':').Skip(1).ToArray()).Trim();
                if (string.IsNullOrWhiteSpace(value))
                {
                    continue;
                }
                yield return value;
            }
        }
    }


    /// <summary>
    /// Same lookup, but throws a SecurityException instead of returning null when throwOnError is
    /// set.
    /// </summary>
    public static X509Certificate2 GetEffectiveCertificateFromStore(bool throwOnError, string certThumbprint = null)
    {
        var certificate = GetEffectiveCertificateFromStore(certThumbprint);
        if ((certificate == null) && throwOnError)
        {
            throw new System.Security.SecurityException(SR.ErrorServerCertNotFound);
        }
        return certificate;
    }

    /// <summary>
    /// Tries the friendly name, then the simple name, then the thumbprint, moving on whenever
    /// StringUtil.Normalize returns null, and uses the placeholder text when none remains.
    /// </summary>
    public static string GetDisplayName(this X509Certificate2 certificate)
    {
        if (certificate == null)
        {
            return SR.CertificateEmptyDisplayName;
        }

        var displayName = StringUtil.Normalize(certificate.FriendlyName);
        if (displayName == null)
        {
            displayName = StringUtil.Normalize(certificate.GetNameInfo(X509NameType.SimpleName, false));
        }
        if (displayName == null)
        {
            displayName = certificate.Thumbprint;
        }
        return displayName ?? SR.CertificateEmptyDisplayName;
    }
}
