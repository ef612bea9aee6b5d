/*
 * Keeps an in-memory catalog of inverters and PV modules grouped by manufacturer, loaded from a
 * gzip-compressed text file in an application data folder. InitializeAll clears the four shared
 * collections and refills them by parsing that file, and the lookup methods read from them
 * afterwards. Save writes the same line format back, compressed, then writes a sidecar file
 * holding the Base64 MD5 of the compressed bytes. CheckSPFWebsiteForUpdate compares that hash with
 * one published at a configured URL and, when they differ or no local file exists, downloads the
 * catalog, installs it only if its hash matches, and reloads.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using BrinoTra.Plugin.Types;
using BrinoTra.Types;

namespace BrinoTra.EquipmentLists
{
	public static class EquipmentV2
	{
		/// <summary>
		/// The catalog file and its hash sidecar share this base name; both names are also appended
		/// to the configured URL to fetch the remote copies.
		/// </summary>
		private const string EquipmentBaseFilename = "EquipmentV2";
		private const string EquipmentFilename = EquipmentBaseFilename + ".dat";
		private const string EquipmentMD5Filename = EquipmentBaseFilename + "MD5.dat";

		/// <summary>
		/// Backing field for EquipmentPath, also used as the lock object around reads and writes of
		/// the catalog file.
		/// </summary>
		private static string _equipmentPath;

		private static readonly List<string> _moduleManufacturers; // Holds a complete list of panel manufacturers
		private static readonly List<string> _inverterManufacturers; // Holds a complete list of inverter manufacturers

		// Maps manufacturer name to list of all modules made by that manufacturer
		// Ordered by Manufacturer then alphabetically by Model
		private static readonly Dictionary<string, List<PanelCharacteristics>> _modulesByManufacturer;

		// Maps manufacturer name to list of all inverters made by that manufacturer
		// Ordered by Manufacturer then alphabetically by Model
		private static readonly Dictionary<string, List<InverterCharacteristics>> _invertersByManufacturer;

		/// <summary>
		/// ServicePointManager settings are process-wide, so every later WebRequest in the
		/// application also uses TLS 1.2 with Expect100Continue.
		/// </summary>
		static EquipmentV2()
		{
			_moduleManufacturers = new List<string>();
			_inverterManufacturers = new List<string>();
			_invertersByManufacturer = new Dictionary<string, List<InverterCharacteristics>>();
			_modulesByManufacturer = new Dictionary<string, List<PanelCharacteristics>>();
			ServicePointManager.Expect100Continue = true;
			ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
		}

		public static IEnumerable<string> ModuleManufacturers => _moduleManufacturers;

		public static IEnumerable<string> InverterManufacturers => _inverterManufacturers;

		/// <summary>
		/// Clearing first means a reload never mixes old and new entries; if parsing fails partway,
		/// the read clears everything again and the catalog is left empty.
		/// </summary>
		public static void InitializeAll()
		{
			string fullPath = EquipmentFullPath;
			if (fullPath != null)
			{
				ClearEquipmentDictionaries();
				ReadEquipmentDBFile(fullPath);
			}
		}

		public static string EquipmentFullPath => Path.Combine(EquipmentPath, EquipmentFilename);
		public static string EquipmentMD5FullPath => Path.Combine(EquipmentPath, EquipmentMD5Filename);

		private static void ClearEquipmentDictionaries()
		{
			_moduleManufacturers.Clear();
			_inverterManufacturers.Clear();
			_invertersByManufacturer.Clear();
			_modulesByManufacturer.Clear();
		}

		public static string EquipmentPath
		{
			get
			{
				// Falls back lazily to the application data directory whenever no usable path has
				// been set.
				if (string.IsNullOrWhiteSpace(_equipmentPath))
				{
					_equipmentPath = GeneralHelpers.GetApplicationDataDirectory();
				}

				return _equipmentPath;
			}
			set
			{
				// A path that is not an existing directory is treated as a file path and its
				// parent is used, so "C:\data\eq\EquipmentV2.dat" sets "C:\data\eq"; a value with
				// no parent leaves the path unchanged.
				if (Directory.Exists(value))
				{
					_equipmentPath = value;
				}
				else
				{
					var dirName = Path.GetDirectoryName(value);
					if (!string.IsNullOrWhiteSpace(dirName))
					{
						_equipmentPath = dirName;
					}
				}
			}
		}

		/// <summary>
		/// Expects the inverter section first, then a "-" line, then the module section. Each
		/// section repeats a manufacturer name line, an integer id line, and one data line per
		/// model, e.g. "Acme", "7", inverter line, "-", "PanelCo", "3", panel line.
		/// </summary>
		private static void ReadEquipmentDBFile(string fullPath)
		{
			string fileData;
			lock (_equipmentPath)
			{
				using (var fileStream = File.Open(fullPath, FileMode.Open, FileAccess.Read))
				{
					fileData = ExtractGzStream(fileStream);
				}
			}

			// Both Windows and Unix line ends are not split here; only Environment.NewLine
			// separates lines, and blank lines are dropped.
			string[] lines = fileData.Split(new[] { Environment.NewLine }, 199999, StringSplitOptions.RemoveEmptyEntries);
			int lineNum = 0;

			// first string is manufacturer
			string tempStr = lines[lineNum++];
			if (string.IsNullOrEmpty(tempStr))
			{
				Logger.LogError("[EquipmentV2::ReadEquipmentDBFile] Bad Manufacturer, Assume Equipment file is corrupt.");
				ClearEquipmentDictionaries();
				return;
			}

			// The line after a manufacturer name must parse as an int, otherwise int.Parse throws
			// out of this method.
			int manuId = int.Parse(lines[lineNum++]);
			_inverterManufacturers.Add(tempStr);
			_invertersByManufacturer.Add(tempStr, new List<InverterCharacteristics>());

			bool parsingInverters = true;

			for (; lineNum < lines.Length; lineNum++)
			{
				string currentLine = lines[lineNum];

				if (parsingInverters)
				{
					// A line that ParseData accepts is a model of the current manufacturer;
					// anything it rejects is checked as the delimiter, then taken as a new
					// manufacturer name.
					var parsedData = InverterCharacteristics.ParseData(tempStr, manuId, currentLine);
					if (parsedData != null)
					{
						var toUpdate = _invertersByManufacturer[tempStr];
						toUpdate.Add(parsedData);
						// Sorting after each insertion keeps every manufacturer's list ordered by
						// the element type's own comparison at all times.
						toUpdate.Sort();
						continue; // Line successfully parsed, continue to next line
					}

					if (currentLine.Equals("-"))
					{ // delimitor (ignores list separators "," within the iv curve data)
						parsingInverters = false;
						continue;
					}

					if (string.IsNullOrEmpty(currentLine))
					{
						Logger.LogError("[EquipmentV2::ReadEquipmentDBFile] Invalid Line while parsing inverters, Assume Equipment file is corrupt.");
						ClearEquipmentDictionaries();
						return; // fatalerror
					}

					tempStr = currentLine;
					// Pre-increment consumes the id line so the loop's own increment moves on to
					// the first model line.
					manuId = int.Parse(lines[++lineNum]);
					_inverterManufacturers.Add(tempStr);
					_invertersByManufacturer.Add(tempStr, new List<InverterCharacteristics>());
				}
				else
				{
					// Module lines are parsed the same way, with new manufacturers added to the
					// module collections instead.
					var parsedData = PanelCharacteristics.ParseData(tempStr, manuId, currentLine);
					if (parsedData != null)
					{
						var toUpdate = _modulesByManufacturer[tempStr];
						toUpdate.Add(parsedData);
						toUpdate.Sort();
						continue; // Line successfully parsed, continue to next line
					}

					if (string.IsNullOrEmpty(currentLine))
					{
						Logger.LogError("[EquipmentV2::ReadEquipmentDBFile] Invalid Line while parsing modules, Assume Equipment file is corrupt.");
						ClearEquipmentDictionaries();
						return; // fatalerror
					}

					tempStr = currentLine;
					manuId = int.Parse(lines[++lineNum]);
					_moduleManufacturers.Add(tempStr);
					_modulesByManufacturer.Add(tempStr, new List<PanelCharacteristics>());
				}
			}

			// Put manufacturer lists in alphabetical order
			_inverterManufacturers.Sort();
			// Manufacturer name lists are sorted once at the end with the default string comparer.
			_moduleManufacturers.Sort();
		}

		/// <summary>
		/// Writes the argument dictionaries rather than the in-memory catalog, and does not reload
		/// it afterwards.
		/// </summary>
		public static void Save(Dictionary<string, List<InverterCharacteristics>> inverterDict,
							Dictionary<string, List<PanelCharacteristics>> moduleDict)
		{
			var strBuilder = new StringBuilder();

			foreach (var manufacturerEntry in inverterDict)
			{ // for each manufacturer
				// The manufacturer header is written lazily on the first model that passes
				// CanDoStringCalculations, so a manufacturer with no qualifying models is left out
				// entirely.
				bool isFirst = true;

				foreach (var equipment in manufacturerEntry.Value)
				{ // for each model
					if (equipment.CanDoStringCalculations)
					{
						if (isFirst)
						{
							strBuilder.AppendLine(equipment.Manufacturer);
							// Ids are written with the invariant culture so the reader's int.Parse
							// sees plain digits.
							strBuilder.AppendLine(equipment.ManufacturerId.ToString(CultureInfo.InvariantCulture));
							isFirst = false;
						}

						strBuilder.AppendLine(equipment.FormatData);
					}
				} //End FOR Model
			} // End FOR inverter Manufacturer

			strBuilder.AppendLine("-"); // delimitor (ignores list separators "," within the iv curve data)

			foreach (var manufacturerEntry in moduleDict)
			{ // for each manufacturer
				bool isFirst = true;

				foreach (PanelCharacteristics module in manufacturerEntry.Value)
				{ // for each model
					if (module.CanDoStringCalculations)
					{
						if (isFirst)
						{
							strBuilder.AppendLine(module.Manufacturer);
							strBuilder.AppendLine(module.ManufacturerId.ToString(CultureInfo.InvariantCulture));
							isFirst = false;
						}

						strBuilder.AppendLine(module.FormatData);
					}
				} //End FOR Model
			} // End FOR Module Manufacturer

			// File.Create overwrites any existing catalog; the text is UTF-8 encoded and then
			// gzip-compressed.
			using (FileStream fileStream = File.Create(EquipmentFullPath))
			{
				var dataBytes = new UTF8Encoding().GetBytes(strBuilder.ToString());

				using (var gzipStream = new GZipStream(fileStream, CompressionMode.Compress))
				{
					gzipStream.Write(dataBytes, 0, dataBytes.Length);
				}

				fileStream.Close();
			}

			// The sidecar hash is taken over the compressed bytes on disk, matching what
			// CheckSPFWebsiteForUpdate computes.
			WriteMD5File();
		}

		private static void WriteMD5File()
		{
			string eqFileFullPath = EquipmentFullPath;
			string md5FileFullPath = EquipmentMD5FullPath;

			// Deleting first ensures no stale hash remains if the catalog file is absent.
			if (File.Exists(md5FileFullPath))
			{
				File.Delete(md5FileFullPath); // delete any previous MD5 file
			}

			if (File.Exists(eqFileFullPath))
			{
				var md5CheckSum = Convert.ToBase64String(MD5Hash(File.ReadAllBytes(eqFileFullPath)));
				File.WriteAllText(md5FileFullPath, md5CheckSum, Encoding.UTF8);
			}
		}

		private static byte[] MD5Hash(byte[] bytes)
		{
			using (MD5 md5 = new MD5CryptoServiceProvider())
			{
				return md5.ComputeHash(bytes);
			}
		}

		/// <summary>
		/// Decompresses the whole stream into memory (initial capacity 3000000 bytes) and returns
		/// it as text.
		/// </summary>
		private static string ExtractGzStream(Stream stream)
		{
			using (var memStream = new MemoryStream(3000000))
			{
				using (GZipStream zipStream = new GZipStream(stream, CompressionMode.Decompress))
				{
					zipStream.CopyTo(memStream);
				}

				using (StreamReader reader = new StreamReader(memStream))
				{
					// The copy leaves the position at the end, so it is rewound before reading.
					memStream.Position = 0;
					var returnStr = reader.ReadToEnd();

					return returnStr;
				}
			}
		}

		/// <summary>
		/// Any network, file or parse failure is caught and logged, leaving the local catalog
		/// unchanged.
		/// </summary>
		public static void CheckSPFWebsiteForUpdate()
		{
			try
			{
				var testEquipmentPath = Path.Combine(EquipmentPath, EquipmentFilename);
				WebRequest wReq = WebRequest.Create(new Uri(BrinoTra.Types.Properties.Settings.Default.EquipmentV2Url + EquipmentMD5Filename));
				WebResponse wResp = wReq.GetResponse();
				Stream respStream = wResp.GetResponseStream();

                if (respStream != null)
                {
					using (var sr = new StreamReader(respStream))
					{
						var hashStr = sr.ReadToEnd();
						sr.Close();
						wResp.Close();

						if (File.Exists(testEquipmentPath))
						{
							byte[] mytestEquipmentPath;

							lock (_equipmentPath)
							{
								mytestEquipmentPath = File.ReadAllBytes(testEquipmentPath);
							}

							// An exact ordinal match of the Base64 strings means the local file is
							// current and nothing is downloaded.
							if (string.Compare(Convert.ToBase64String(MD5Hash(mytestEquipmentPath)), hashStr, StringComparison.Ordinal) != 0)
							{
								GetEqListFromSPFWebsite(hashStr);
							}
						}
						else
							GetEqListFromSPFWebsite(hashStr);
					}
                }
			}
			catch (Exception e)
			{
				Logger.LogException("[EquipmenV2::CheckIfSPFWebsiteHasAnUpdate]", e);
			}
		}

		/// <summary>
		/// The local catalog is replaced only by a download whose bytes match the published hash. If
		/// the download fails, or the hash does not match, the local catalog stays as it was.
		/// </summary>
		private static void GetEqListFromSPFWebsite(string newHashStr)
		{
			try
            {
                var eqFilename = Path.Combine(EquipmentPath, EquipmentFilename);

				// The response is read as raw bytes through the StreamReader's base stream, not as
				// text.
				WebRequest wReq = WebRequest.Create(new Uri(BrinoTra.Types.Properties.Settings.Default.EquipmentV2Url + EquipmentFilename));
				using (WebResponse wResp = wReq.GetResponse())
				{
					Stream respStream = wResp.GetResponseStream();

					if (respStream != null)
					{
						string newMD5Hash;
						byte[] data;

						using (var reader = new StreamReader(respStream))
						{
							using (var binaryReader = new BinaryReader(reader.BaseStream))
							{
								using (var memoryStream = new MemoryStream())
								{
									using (var binaryWriter = new BinaryWriter(memoryStream))
									{
										while (true)
										{
											// Reads in chunks of 1024000 bytes until a read
											// returns nothing, meaning the stream has ended.
											var downloadData = binaryReader.ReadBytes(1024000);
											if (downloadData.GetLength(0) == 0)
												break;

											binaryWriter.Write(downloadData);
										}

										memoryStream.Seek(0, SeekOrigin.Begin); // important to have this here and after the first write
										int bytesInStream = (int)memoryStream.Length;
										data = new byte[bytesInStream];
										// The whole buffer is read back in one call so the hash
										// covers exactly the downloaded bytes.
										memoryStream.Read(data, 0, bytesInStream);
										newMD5Hash = Convert.ToBase64String(MD5Hash(data));
									}
								}
							}
						}

						// Only a download whose hash matches the published one overwrites the
						// local file and triggers a reload.
						if (newMD5Hash.Equals(newHashStr))
						{
							lock (_equipmentPath)
							{
								File.WriteAllBytes(eqFilename, data);
							}

							InitializeAll();
							Logger.LogMessage("[EquipmentV2::GetEqListFromSPFWebsite] Downloaded {0}", eqFilename);
						}
						else
							Logger.LogError("[EquipmentV2::GetEqListFromSPFWebsite] Hash did not match the downloaded equipment file.");
					}
					else
						Logger.LogError("[EquipmentV2::GetEqListFromSPFWebsite] WebResponse returned a NULL instead of the equipment file.");
				}
            }
			catch (Exception e)
			{
				Logger.LogException("[EquipmentV2::GetEqListFromSPFWebsite]", e);
			}
		}

		/// <summary>
		/// Returns the catalog's own list, not a copy; an unknown manufacturer yields a new empty
		/// list.
		/// </summary>
		public static IEnumerable<PanelCharacteristics> GetModules(string manufacturer)
		{
			if (_modulesByManufacturer.ContainsKey(manufacturer))
			{
				return _modulesByManufacturer[manufacturer];
			}

			return new List<PanelCharacteristics>();
		}

		/// <summary>
		/// Matches model names with case-sensitive ordinal equality and returns the first match, or
		/// null if the manufacturer or model is unknown.
		/// </summary>
		public static PanelCharacteristics GetModuleModel(string manufacturer, string model)
		{
			if (_modulesByManufacturer.ContainsKey(manufacturer))
			{
				foreach (PanelCharacteristics module in _modulesByManufacturer[manufacturer])
				{
					if (module.Model.Equals(model))
					{
						return module;
					}
				}
			}

			return null;
		}

		public static IEnumerable<InverterCharacteristics> GetInverters(string manufacturer)
		{
			if (_invertersByManufacturer.ContainsKey(manufacturer))
			{
				return _invertersByManufacturer[manufacturer];
			}

			return new List<InverterCharacteristics>();
		}

		/// <summary>
		/// Same lookup as GetModuleModel, over the inverter catalog.
		/// </summary>
		public static InverterCharacteristics GetInverterModel(string manufacturer, string model)
		{
			if (_invertersByManufacturer.ContainsKey(manufacturer))
			{
				foreach (var inverter in _invertersByManufacturer[manufacturer])
				{
					if (inverter.Model.Equals(model))
					{
						return inverter;
					}
				}
			}

			return null;
		}
	}
}
