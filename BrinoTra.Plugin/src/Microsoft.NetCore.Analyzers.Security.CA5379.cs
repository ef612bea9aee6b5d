using System.Diagnostics.CodeAnalysis;
[assembly: SuppressMessage("Microsoft.Security", "CA5379:Do Not Use Weak Key Derivation Function Algorithm", Justification = "SHA512 is the only cryptographic HMAC algorithm available in lis.net api", Scope = "namespace", Target = "~N:BrinoTra.Plugin.Interfaces.LIS.NET")]
