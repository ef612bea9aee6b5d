using System;
using System.Globalization;
using System.Text.RegularExpressions;
using BrinoTra.Types.Resources;

namespace BrinoTra.Types
{
  /// <summary>
  /// Magnetic declination held as signed decimal degrees. Negative means west.
  /// </summary>
  [Serializable]
  public class DeclinationData
  {
    // not locale dependent
    // example: "21d 14m"
    private const string DeclinationStringPattern = @"-?[0-9]{1,3}d\s*-?[0-9]{1,2}m";
    private readonly double _degrees;

    /// <summary>
    /// NaN is stored as 0 so the degree and minute getters never work on NaN.
    /// </summary>
    public DeclinationData(double degrees)
    {
      if (double.IsNaN(degrees))
      {
        _degrees = 0.0;
        return;
      }
      _degrees = degrees;
    }

    /// <summary>
    /// Minutes are converted as minutes/60, for example 21d 30m gives 21.5. A negative sign on
    /// either part makes the whole value negative, so "-15d 33m" gives -15.55. Positive degrees
    /// with negative minutes is rejected.
    /// </summary>
    static private double DetermineDecimalDegrees(int degrees, int minutes)
    {
      double decimalDegrees = Math.Abs(degrees) + Math.Abs(minutes) * 100 / 6000.0;

      if (minutes < 0 && degrees > 0)
      {
        throw new InvalidOperationException(
            string.Format(CultureInfo.CurrentCulture, 
            "Declination data had invalid format: {0}d {1}m",
            degrees, minutes));
      }

      if (minutes < 0 || degrees < 0)
      {
        decimalDegrees = -decimalDegrees;
      }

      return decimalDegrees;
    }

    /// <summary>
    /// Declination string like "021d 14m" or
    /// "-15d 33m". The new format is not locale dependent.
    /// </summary>
    /// <returns>true on success</returns>
    static public bool TryParse(string declinationString, out DeclinationData declinationData)
    {
      // Null or empty input is parsed as zero declination and returns true.
      if (string.IsNullOrEmpty(declinationString))
      {
        declinationString = "0d 0m";
      }

      declinationData = null;

      // The match is not anchored, so text around a valid pattern is accepted. The substrings
      // below use the first 'd' and the first 'm' of the whole string.
      Match match = Regex.Match(declinationString, DeclinationStringPattern);

      if (!(match.Success))
      {
        return false;
      }
        
      int dIndex = declinationString.IndexOf('d');
      int mIndex = declinationString.IndexOf('m');

      string dString = declinationString.Substring(0, dIndex );
      string mString = declinationString.Substring(dIndex + 1, mIndex - dIndex - 1);

      // Digits matched by the pattern always parse; leading spaces before the number are accepted
      // by int.Parse.
      int degrees = int.Parse(dString, CultureInfo.CurrentCulture);
      int minutes = int.Parse(mString, CultureInfo.CurrentCulture);

      double decimalDegrees = DetermineDecimalDegrees(degrees, minutes);

      declinationData = new DeclinationData(decimalDegrees);
    
      return true;
    }

    public double InRadians() {
      return _degrees * Math.PI / 180.0;
    }

    public double InDegrees() {
      return _degrees;
    }

    /// <summary>
    /// Truncates toward zero, so -15.55 gives -15, and Minutes gives 33.
    /// </summary>
    public int Degrees {
      get { return (int)Math.Truncate(_degrees); }
    }
    public int Minutes {
      get {
        double fractionalPart = Math.Abs(_degrees - Degrees);
        // Rounding can give 60, for example 10.999 gives 10 and 60.
        return (int)Math.Round(60 * fractionalPart);
      }
    }
    public DeclinationDirection Direction
    {
      get
      {
        if (_degrees < 0.0)
        {
          return DeclinationDirection.West;
        }
        return DeclinationDirection.East;
      }
    }

    /// <summary>
    /// Switches the resource culture temporarily so the invariant format text is used. The swap
    /// affects the shared TextMessages.Culture, and the finally block restores it.
    /// </summary>
    public string ToInvariantString() {
      CultureInfo c = TextMessages.Culture;
      TextMessages.Culture = CultureInfo.InvariantCulture;
      try {
        return string.Format(CultureInfo.InvariantCulture,
          TextMessages.DegreesAndMinutes, Degrees, Minutes.ToString("00", CultureInfo.InvariantCulture));
      }
      finally {
        TextMessages.Culture = c;
      }
    }

    public string ToCurrentCultureString()
    {
      return string.Format(CultureInfo.CurrentCulture,
          TextMessages.DegreesAndMinutes, Degrees, Minutes.ToString("00", CultureInfo.CurrentCulture));
    }

    /// <summary>
    /// Throws on purpose so a culture-dependent string is never produced by accident.
    /// </summary>
    public override string ToString()
    {
        throw new Exception("Do not use this function. Use ToInvariantString() or ToCurrentCultureString()");
    }
  }
}
