using System.Diagnostics.CodeAnalysis;
[assembly: SuppressMessage("Microsoft.Security", "CA5359:Do Not Disable Certificate Validation", Justification = "<Pending>", Scope = "namespace", Target = "~N:BrinoTra.Plugin.Interfaces.LIS.NET")]
