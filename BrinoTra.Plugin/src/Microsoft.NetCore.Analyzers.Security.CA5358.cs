using System.Diagnostics.CodeAnalysis;
[assembly: SuppressMessage("Microsoft.Security", "CA5358:Review cipher mode usage with cryptography experts", Justification = "<Pending>", Scope = "namespace", Target = "~N:BrinoTra.Plugin.Interfaces.LIS.NET")]
