/*
 * Discovers weather data assemblies named WdfData*.dll in the machine-wide weather data directory.
 * It builds one static list of weather stations from each assembly's embedded info text and serves
 * decompressed per-station data from the same assemblies. GetAllWeatherStations must run first,
 * because it creates both wdfData and the station list. DetermineClosestStation searches that list
 * and GetWdfStream reads wdfData. The station list is built on the first call only and is never
 * rebuilt afterwards, even if it came out empty.
 */
using BrinoTra.Plugin.Types;
using BrinoTra.Types.Serialization;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Threading;
using System.Xml.Serialization;

namespace BrinoTra.Types
{

    /// <summary>
    /// Supports retrieval of weather station data from the external weather station assemblies.
    /// </summary>
    public static class WbanManager
    {
        /// <summary>
        /// Each info-text line is comma-separated, and the index constants below give each field's
        /// position in the split line.
        /// </summary>
        private const char WbanFileSeparator = ',';

        private const int WbanIndex = 0;
        private const int CityIndex = 1;
        private const int StateIndex = 2;
        private const int CountryIndex = 3;
        private const int LatitudeIndex = 4;
        private const int LongitudeIndex = 5;
        private const int ElevationIndex = 6;
        private const int SourceIndex = 7;

        /// <summary>
        /// Null until the first GetAllWeatherStations call. It is assigned before loading starts,
        /// so a failed or empty load is not retried.
        /// </summary>
        private static List<WeatherStation> wbanList;
        /// <summary>
        /// Filled only with assemblies that carry an info resource; GetWdfStream searches them in
        /// this load order.
        /// </summary>
        public static List<dataAssembly> wdfData;
        /// <summary>
        /// True once at least one assembly with an info resource has been loaded.
        /// </summary>
        private static bool assemblyLoaded;

        /// <summary>
        /// Retrieves a list of all <see cref="WeatherStation"/>s supported
        /// </summary>
        /// <returns>a List of all <see cref="WeatherStation"/>s</returns>
        public static List<WeatherStation> GetAllWeatherStations()
        {
            if (wbanList == null)
            {
                assemblyLoaded = false;
                wbanList = new List<WeatherStation>();
                wdfData = new List<dataAssembly>();

                string dataDirectory = GeneralHelpers.GetMachineWideWeatherDataDirectory();
                if (Directory.Exists(dataDirectory))
                {
                    var directoryInfo = new DirectoryInfo(dataDirectory);
                    // Only the top level of the directory is searched. If the directory is
                    // missing, the list stays empty.
                    foreach (FileInfo dllFile in directoryInfo.GetFiles("WdfData*.dll", SearchOption.TopDirectoryOnly))
                    {
                        try
                        {
                            Assembly assembly = Assembly.LoadFile(dllFile.FullName);
                            var data = new dataAssembly();
                            string name = assembly.ManifestModule.Name;
                            // Cuts the last four characters (the ".dll" extension) to get the
                            // resource prefix. For example, "WdfData-US.dll" becomes "WdfData_US",
                            // and its info resource is "WdfData_US.wmoInfo.txt".
                            name = name.Substring(0, name.Length - 4);
                            if (name.Contains("-"))
                                name = name.Replace('-', '_');

                            data.asm = assembly;
                            data.name = name;
                            string infoFileName = name + ".wmoInfo.txt";
                            // The info stream is kept on the entry and parsed after every file has
                            // been tried.
                            Stream infoStream = data.asm.GetManifestResourceStream(infoFileName);
                            if (infoStream == null)
                            {
                                Logger.LogError("[WbanManager::GetAllWeatherStations] wmoInfo.txt is missing from " + assembly.ManifestModule.Name, new object[] { });
                            }
                            else
                            {
                                data.infoStream = infoStream;
                                wdfData.Add(data);
                                assemblyLoaded = true;
                            }
                        }
                        catch (BadImageFormatException ex)
                        {
                            // A file that is not a loadable assembly is logged and deleted. Other
                            // load failures are only logged and the file is kept.
                            Logger.LogException("[WbanManager::GetAllWeatherStations] ", ex, new object[] { });
                            File.Delete(dllFile.FullName);
                        }
                        catch (FileLoadException ex)
                        {
                            Logger.LogException("[WbanManager::GetAllWeatherStations] ", ex, new object[] { });
                        }
                        catch (Exception ex)
                        {
                            Logger.LogException("[WbanManager::GetAllWeatherStations] ", ex, new object[] { });
                        }
                    }
                }

                foreach (dataAssembly data in wdfData)
                {
                    // Each info stream is rewound to its start before it is parsed.
                    data.infoStream.Position = 0;
                    FillWeatherStationList(data.infoStream);
                }
            }
            return wbanList;
        }

        private static void FillWeatherStationList(Stream wbanStream)
        {
            // Switches to en-US so double.Parse with CurrentCulture reads "." as the decimal
            // point. The finally block restores both cultures, even when a line fails to parse.
            CultureInfo originalCulture = Thread.CurrentThread.CurrentCulture;
            CultureInfo originalUICulture = Thread.CurrentThread.CurrentUICulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture;

            try
            {
                using (StreamReader sr = new StreamReader(wbanStream))
                {
                    string s = sr.ReadLine();
                    while (s != null)
                    {
                        // Quotes are removed before splitting, so quoting does not keep a comma
                        // inside one field.
                        s = s.Replace("\"", "");

                        string[] fields = s.Split(WbanFileSeparator);
                        // A line such as "72505",Town,NY,US,41.5,-74.1,150,X gives station ID
                        // 72505, latitude 41.5, longitude -74.1 and elevation 150. Note that the
                        // constructor takes its arguments in a different order from the file's
                        // fields.
                        var ws = new WeatherStation(fields[CityIndex], fields[StateIndex], fields[CountryIndex], double.Parse(fields[LatitudeIndex], CultureInfo.CurrentCulture), double.Parse(fields[LongitudeIndex], CultureInfo.CurrentCulture), fields[WbanIndex], double.Parse(fields[ElevationIndex], CultureInfo.CurrentCulture), fields[SourceIndex]);

                        wbanList.Add(ws);

                        s = sr.ReadLine();
                    }
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = originalCulture;
                Thread.CurrentThread.CurrentUICulture = originalUICulture;
            }
        }

        /// <summary>
        /// Determines the closest weather station to the supplied location.
        /// </summary>
        /// <param name="location">To determine the closest weather station for</param>
        /// <returns>the closest <see cref="WeatherStation"/></returns>
        public static WeatherStation DetermineClosestStation(ExactLocation location)
        {
            // This is a linear scan of every station. It returns null when no stations are loaded.
            double closestDistance = double.MaxValue;
            WeatherStation closestWbanInfo = null;

            List<WeatherStation> cSource = GetAllWeatherStations();

            foreach (WeatherStation ws in cSource)
            {
                double distance = ((ExactLocation)ws).MilesFrom(location);
                // The comparison is strictly less-than, so for equal distances the earliest
                // station in the list wins.
                if (distance < closestDistance)
                {
                    closestDistance = distance;
                    closestWbanInfo = ws;
                }
            }


            return closestWbanInfo;
        }

        /// <summary>
        /// Only meaningful after GetAllWeatherStations has run.
        /// </summary>
        public static bool AssemblyLoaded
        {
            get { return assemblyLoaded; }
        }

        /// <summary>
        /// Opens the file for the supplied WMO identifier, decompresses it and then returns the stream.
        /// </summary>
        /// <param name="wmo">Requested weather identifier</param>
        /// <returns>An in-memory stream of the decompressed WMO weather data</returns>
        public static Stream GetWdfStream(string wmo)
        {
            // Returns data from the first assembly that holds the station's resource, in wdfData
            // order.
            foreach (dataAssembly data in wdfData)
            {
                // For example, station "725050" in "WdfData_US" is looked up as
                // "WdfData_US.725050.wdz".
                string manifestResourceName = data.name + "." + wmo + ".wdz";

                Stream wmoDataCompressed = data.asm.GetManifestResourceStream(manifestResourceName);
                MemoryStream wmoDataDecompressed = new MemoryStream();
                // The GZip stream is decompressed in chunks of this size until Read returns 0.
                byte[] b = new byte[65636];
                if (wmoDataCompressed != null)
                {
                    using (GZipStream gstream = new GZipStream(wmoDataCompressed, CompressionMode.Decompress, false))
                    {
                        while (true)
                        {
                            int bytesRead = gstream.Read(b, 0, b.Length);
                            if (bytesRead == 0)
                                break;

                            wmoDataDecompressed.Write(b, 0, bytesRead);
                        }
                    }

                    wmoDataCompressed.Close();
                    // The stream is rewound so the caller reads from the start; the caller owns
                    // it.
                    wmoDataDecompressed.Position = 0;
                    return wmoDataDecompressed;
                }
            }
            // Null means no loaded assembly contains data for this station.
            return null;
        }

        /// <summary>
        /// One loaded weather data assembly, with the resource-name prefix derived from its file
        /// name and its station info stream.
        /// </summary>
        public class dataAssembly
        {
            public Assembly asm;
            public string name;
            public Stream infoStream;
        }
    }
}
