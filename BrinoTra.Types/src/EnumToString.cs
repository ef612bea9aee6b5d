using System;
using BrinoTra.Plugin.Types;
using BrinoTra.Types.Resources;
using BrinoTra.Types.Serialization;

namespace BrinoTra.Types {
  public static class EnumToString {
    public static string Convert(TiltMode tiltMode) {
      switch (tiltMode) {
      case TiltMode.Fixed:
        return TextMessages.FixedAngle;
      case TiltMode.OneAxis:
        return TextMessages.OneAxisTracking;
      case TiltMode.TwoAxis:
        return TextMessages.TwoAxisTracking;
      default:
        throw new Exception("Unknown Enum value for TiltMode: " + ((int)tiltMode).ToString());
      }
    }
    /// <summary>
    /// Indexes the array by the enum's integer value, so the array order must match
    /// TemplateIdentity exactly. Any value outside 0 to 9 throws IndexOutOfRangeException.
    /// </summary>
    public static string Convert(TemplateIdentity identity) {
      string[] strings = new string[] { 
        TextMessages.None, 
        TextMessages.Latitude + "18_25", 
        TextMessages.Latitude + "25_31", 
        TextMessages.Latitude + "31_37", 
        TextMessages.Latitude + "37_43", 
        TextMessages.Latitude + "43_49", 
        TextMessages.Latitude + "54_56", 
        TextMessages.Latitude + "57_59", 
        TextMessages.Latitude + "60_62",
        TextMessages.Latitude + "63_65"
      };
      return strings[(int)identity];
    }
    public static string Convert(Purpose purpose) {
      switch (purpose) {
      case Purpose.SolarIndustry: return TextMessages.SolarIndustry;
      case Purpose.EcologicalStudies: return TextMessages.EcologicalStudies;
      default: 
        throw new Exception("Unknown Enum value for Purpose: " + ((int)purpose).ToString());
      }
    }
    public static string Convert(Hemisphere hemisphere) {
      switch (hemisphere) {
      case Hemisphere.Northern: return TextMessages.Northern;
      case Hemisphere.Southern: return TextMessages.Southern;
      default:
        throw new Exception("Unknown Enum value for Hemisphere: " + ((int)hemisphere).ToString());
      }
    }
    /// <summary>
    /// Fixed English text, not localized. Any unlisted value is shown as "Standard" instead of
    /// throwing like the other overloads.
    /// </summary>
    public static object Convert(ModuleType moduleType) {
      switch (moduleType) {
      case ModuleType.Premium:
        return "Premium";
      case ModuleType.Standard:
        return "Standard";
      case ModuleType.ThinFilm:
        return "Thin Film";
      default:
        return "Standard";
      }
    }

  }

}
