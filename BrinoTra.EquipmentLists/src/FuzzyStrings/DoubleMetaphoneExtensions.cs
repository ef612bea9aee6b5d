/*
 * Computes a phonetic key for a name or word so that spellings which sound alike compare equal.
 * The public extension trims and upper-cases the input and hands it to a private Encoder, which
 * walks the word left to right. EncodeAt looks at the letter at the current position, either codes
 * it or passes it to a helper for C, G, J, S or W, and returns the position of the next letter to
 * code. Every rule writes through Add into two builders, a primary and an alternate key, but only
 * the primary, cut to four characters, is returned. All lookups go through At and StringAt, which
 * treat positions outside the padded word as matching nothing.
 */
using System.Linq;
using System.Text;

namespace BrinoTra.EquipmentLists.FuzzyStrings
{
    /// <summary>
    /// Lawrence Philips' Double Metaphone: a phonetic key for a name, so that names which sound
    /// alike ("Enphase", "Enfase") get the same key. The rules build a primary and an alternate
    /// key side by side; the alternate holds the other pronunciation where the origin of a name is
    /// uncertain.
    /// </summary>
    public static class DoubleMetaphoneExtensions
    {
        // Keys are cut to this many characters, as in the published algorithm.
        private const int KeyLength = 4;

        /// <summary>
        /// Returns the primary Double Metaphone key of the string, at most four characters long.
        /// Blank input gives an empty key. Characters other than letters are skipped.
        /// </summary>
        /// <param name="input">The word or name to encode.</param>
        public static string ToDoubleMetaphone(this string input)
        {
            // Null, empty and whitespace-only input return here, before any Encoder is built.
            if (string.IsNullOrWhiteSpace(input))
            {
                return string.Empty;
            }

            // Trimming lets _last point at the final real letter, so end-of-word rules (R after
            // "IE", S after "AI") see it, while inner spaces stay and fall to the default case.
            // Upper-casing is needed because every rule compares against upper-case literals with
            // an ordinal comparison.
            return new Encoder(input.Trim().ToUpperInvariant()).Encode();
        }

        /// <summary>
        /// A fresh Encoder is made for each call and holds the running state of one word only.
        /// </summary>
        private sealed class Encoder
        {
            private readonly string _word;
            /// <summary>
            /// Index of the last real letter, not of the padded string; current == _last means the
            /// end of the word, and the main loop stops once current passes it.
            /// </summary>
            private readonly int _last;
            /// <summary>
            /// Set once from the unpadded word. When true, several rules change: R after a final
            /// "IE" is coded as usual, GN and GLI lose their variant, J between vowels gets no H
            /// alternative, SIO and SIA give S only, and Z that is not first and not after T gives
            /// S with TS as alternate.
            /// </summary>
            private readonly bool _slavoGermanic;
            /// <summary>
            /// The two keys grow side by side; Add writes to both at once, so a rule with one code
            /// keeps them equal and a rule with two codes makes them differ from there on.
            /// </summary>
            private readonly StringBuilder _primary = new StringBuilder();
            private readonly StringBuilder _alternate = new StringBuilder();

            public Encoder(string word)
            {
                // Trailing spaces let the rules look past the end, and let " " in a rule match the
                // end of the word ("jose", "-gier").
                _word = word + "     ";
                _last = word.Length - 1;
                _slavoGermanic = word.Contains("W") || word.Contains("K") || word.Contains("CZ") || word.Contains("WITZ");
            }

            /// <summary>
            /// Trace of "THOMAS": TH before "OM" gives T and consumes the H, O and A add nothing
            /// because they are not first, M gives M, and the final S gives S, so the key is "TMS".
            /// </summary>
            public string Encode()
            {
                // Position of the next letter to code; every step moves it forward by at least
                // one.
                int current = 0;

                // Silent first letter: "gnome", "knight", "pneumatic", "wright", "psychology".
                if (StringAt(0, "GN", "KN", "PN", "WR", "PS"))
                {
                    // Only the first of the two letters is skipped; the second is then coded
                    // normally, so "KNIGHT" starts with N and "PSYCHOLOGY" with S.
                    current++;
                }

                // Initial X is pronounced Z, as in "Xavier".
                if (At(0) == 'X')
                {
                    // The X at position 0 gives S to both keys and is consumed, so the loop starts
                    // on the second letter.
                    Add("S");
                    current++;
                }

                // The loop keeps going while either key is under four characters, so the alternate
                // can keep it running after the primary is full, and a rule adding two characters
                // can overshoot; the primary can therefore exceed KeyLength. Each EncodeAt call
                // returns a higher position, so the loop always ends by the end of the word.
                while (current <= _last && (_primary.Length < KeyLength || _alternate.Length < KeyLength))
                {
                    current = EncodeAt(current);
                }

                // Only the primary is returned. For "SMITH" the leading S before M gives S or X
                // and TH gives 0 or T, so the primary is "SM0" and the alternate "XMT"; "SM0"
                // comes back.
                return _primary.Length > KeyLength ? _primary.ToString(0, KeyLength) : _primary.ToString();
            }

            /// <summary>
            /// Adds the code for the letter at current and returns the position of the next letter
            /// to encode.
            /// </summary>
            private int EncodeAt(int current)
            {
                // Characters with no case of their own, such as digits, spaces and punctuation,
                // reach the default and add nothing.
                switch (At(current))
                {
                    case 'A':
                    case 'E':
                    case 'I':
                    case 'O':
                    case 'U':
                    case 'Y':
                        // Vowels count only at the start of the word.
                        if (current == 0)
                        {
                            // Every starting vowel gives the same A, so "ENPHASE" and "ENFASE"
                            // both start with A; with PH and F both giving F and S giving S, both
                            // encode to "ANFS".
                            Add("A");
                        }
                        return current + 1;

                    case 'B':
                        Add("P");
                        // A doubled B is coded once by moving two places; F, K, N, Q, V, R and
                        // others below follow the same pattern.
                        return At(current + 1) == 'B' ? current + 2 : current + 1;

                    case 'Ç':
                        Add("S");
                        // Ç needs no look at its neighbours and always gives S.
                        return current + 1;

                    case 'C':
                        return EncodeC(current);

                    case 'D':
                        // DG is tested first so that D and G are coded together rather than as two
                        // separate letters.
                        if (StringAt(current, "DG"))
                        {
                            // "edge" against "edgar"
                            if (StringAt(current + 2, "I", "E", "Y"))
                            {
                                Add("J");
                                // Three letters are consumed so the soft G and its vowel are not
                                // coded again.
                                return current + 3;
                            }
                            // Any other DG is a T followed by a hard K.
                            Add("TK");
                            return current + 2;
                        }
                        Add("T");
                        // DT and DD each give a single T.
                        return StringAt(current, "DT", "DD") ? current + 2 : current + 1;

                    case 'F':
                        Add("F");
                        return At(current + 1) == 'F' ? current + 2 : current + 1;

                    case 'G':
                        return EncodeG(current);

                    case 'H':
                        // Kept only at the start or after a vowel, and before a vowel.
                        if ((current == 0 || IsVowel(current - 1)) && IsVowel(current + 1))
                        {
                            Add("H");
                            // Returning current + 2 also skips the vowel after H, which would add
                            // nothing anyway since it is not first.
                            return current + 2;
                        }
                        return current + 1;

                    case 'J':
                        return EncodeJ(current);

                    case 'K':
                        Add("K");
                        return At(current + 1) == 'K' ? current + 2 : current + 1;

                    case 'L':
                        if (At(current + 1) == 'L')
                        {
                            // Spanish "cabrillo", "gallegos"
                            if ((current == _last - 2 && StringAt(current - 1, "ILLO", "ILLA", "ALLE"))
                                || ((StringAt(_last - 1, "AS", "OS") || StringAt(_last, "A", "O")) && StringAt(current - 1, "ALLE")))
                            {
                                // In "CABRILLO" the first L is at 5, which is _last - 2, and
                                // "ILLO" starts at 4, so the primary gets L and the alternate gets
                                // nothing; both L's are consumed either way.
                                Add("L", string.Empty);
                                return current + 2;
                            }
                            Add("L");
                            return current + 2;
                        }
                        Add("L");
                        return current + 1;

                    case 'M':
                        Add("M");
                        // "dumb", "thumb"
                        if ((StringAt(current - 1, "UMB") && (current + 1 == _last || StringAt(current + 2, "ER")))
                            || At(current + 1) == 'M')
                        {
                            return current + 2;
                        }
                        return current + 1;

                    case 'N':
                        Add("N");
                        return At(current + 1) == 'N' ? current + 2 : current + 1;

                    case 'Ñ':
                        Add("N");
                        return current + 1;

                    case 'P':
                        if (At(current + 1) == 'H')
                        {
                            // PH is one sound, F, and both letters are consumed.
                            Add("F");
                            return current + 2;
                        }
                        // "campbell", "raspberry"
                        Add("P");
                        // P before P or B is coded once and the next letter is consumed.
                        return StringAt(current + 1, "P", "B") ? current + 2 : current + 1;

                    case 'Q':
                        Add("K");
                        return At(current + 1) == 'Q' ? current + 2 : current + 1;

                    case 'R':
                        // French "rogier", but not "hochmeier"
                        if (current == _last && !_slavoGermanic && StringAt(current - 2, "IE") && !StringAt(current - 4, "ME", "MA"))
                        {
                            Add(string.Empty, "R");
                        }
                        else
                        {
                            Add("R");
                        }
                        return At(current + 1) == 'R' ? current + 2 : current + 1;

                    case 'S':
                        return EncodeS(current);

                    case 'T':
                        if (StringAt(current, "TION", "TIA", "TCH"))
                        {
                            // Three letters are consumed, so in "TION" the N that follows is still
                            // coded.
                            Add("X");
                            return current + 3;
                        }
                        if (StringAt(current, "TH", "TTH"))
                        {
                            // "thomas", "thames" or Germanic
                            if (StringAt(current + 2, "OM", "AM") || StringAt(0, "VAN ", "VON ", "SCH"))
                            {
                                Add("T");
                            }
                            else
                            {
                                // The character 0 goes to the primary and T to the alternate.
                                Add("0", "T");
                            }
                            return current + 2;
                        }
                        Add("T");
                        // TT and TD give a single T.
                        return StringAt(current + 1, "T", "D") ? current + 2 : current + 1;

                    case 'V':
                        Add("F");
                        return At(current + 1) == 'V' ? current + 2 : current + 1;

                    case 'W':
                        return EncodeW(current);

                    case 'X':
                        // French "breaux"
                        if (!(current == _last && (StringAt(current - 3, "IAU", "EAU") || StringAt(current - 2, "AU", "OU"))))
                        {
                            Add("KS");
                        }
                        return StringAt(current + 1, "C", "X") ? current + 2 : current + 1;

                    case 'Z':
                        // Chinese pinyin "zhao"
                        if (At(current + 1) == 'H')
                        {
                            Add("J");
                            return current + 2;
                        }
                        // The test starts at the letter after this Z, so it matches ZZO, ZZI and
                        // ZZA; these give S with TS as the alternate.
                        if (StringAt(current + 1, "ZO", "ZI", "ZA") || (_slavoGermanic && current > 0 && At(current - 1) != 'T'))
                        {
                            Add("S", "TS");
                        }
                        else
                        {
                            Add("S");
                        }
                        return At(current + 1) == 'Z' ? current + 2 : current + 1;

                    default:
                        return current + 1;
                }
            }

            /// <summary>
            /// The tests run in a fixed order and each match returns, so a word that fits several,
            /// such as CHIA, which is also a CH, takes the first one; the closing K covers a hard C
            /// before any other letter.
            /// </summary>
            private int EncodeC(int current)
            {
                // Various Germanic: "bacher", "macher", but not "bachelor"
                if (current > 1 && !IsVowel(current - 2) && StringAt(current - 1, "ACH")
                    && At(current + 2) != 'I' && (At(current + 2) != 'E' || StringAt(current - 2, "BACHER", "MACHER")))
                {
                    Add("K");
                    return current + 2;
                }

                if (current == 0 && StringAt(current, "CAESAR"))
                {
                    Add("S");
                    return current + 2;
                }

                // Italian "chianti"
                if (StringAt(current, "CHIA"))
                {
                    Add("K");
                    return current + 2;
                }

                // Every CH branch below consumes both letters.
                if (StringAt(current, "CH"))
                {
                    // "michael"
                    if (current > 0 && StringAt(current, "CHAE"))
                    {
                        Add("K", "X");
                        return current + 2;
                    }

                    // Greek roots: "chemistry", "chorus"
                    if (current == 0 && (StringAt(current + 1, "HARAC", "HARIS") || StringAt(current + 1, "HOR", "HYM", "HIA", "HEM"))
                        && !StringAt(0, "CHORE"))
                    {
                        Add("K");
                        return current + 2;
                    }

                    // Germanic, Greek, or otherwise "ch" for a "kh" sound: "orchestra", "architect"
                    if (StringAt(0, "VAN ", "VON ", "SCH")
                        || StringAt(current - 2, "ORCHES", "ARCHIT", "ORCHID")
                        || StringAt(current + 2, "T", "S")
                        || ((StringAt(current - 1, "A", "O", "U", "E") || current == 0)
                            && StringAt(current + 2, "L", "R", "N", "M", "B", "H", "F", "V", "W", " ")))
                    {
                        Add("K");
                    }
                    else if (current > 0)
                    {
                        // Inside a word CH gives X with K as alternate, except in words starting
                        // MC, where it is K; CH at the very start that met no earlier rule gives
                        // X.
                        if (StringAt(0, "MC"))
                        {
                            Add("K");
                        }
                        else
                        {
                            Add("X", "K");
                        }
                    }
                    else
                    {
                        Add("X");
                    }
                    return current + 2;
                }

                // "czerny"
                if (StringAt(current, "CZ") && !StringAt(current - 2, "WICZ"))
                {
                    Add("S", "X");
                    return current + 2;
                }

                // "focaccia"
                if (StringAt(current + 1, "CIA"))
                {
                    Add("X");
                    return current + 3;
                }

                // Double C, but not "McClellan"
                if (StringAt(current, "CC") && !(current == 1 && At(0) == 'M'))
                {
                    // "bellocchio", but not "bacchus"
                    if (StringAt(current + 2, "I", "E", "H") && !StringAt(current + 2, "HU"))
                    {
                        // "accident", "accede", "succeed"
                        if ((current == 1 && At(current - 1) == 'A') || StringAt(current - 1, "UCCEE", "UCCES"))
                        {
                            Add("KS");
                        }
                        else
                        {
                            Add("X");
                        }
                        // Both C's and the I, E or H after them are consumed.
                        return current + 3;
                    }

                    Add("K");
                    return current + 2;
                }

                if (StringAt(current, "CK", "CG", "CQ"))
                {
                    Add("K");
                    return current + 2;
                }

                // C before I, E or Y is soft.
                if (StringAt(current, "CI", "CE", "CY"))
                {
                    // Italian against English
                    if (StringAt(current, "CIO", "CIE", "CIA"))
                    {
                        Add("S", "X");
                    }
                    else
                    {
                        Add("S");
                    }
                    return current + 2;
                }

                Add("K");
                // "mac caffrey", "mac gregor"
                if (StringAt(current + 1, " C", " Q", " G"))
                {
                    // Skips the space and the C, Q or G after it, so "MAC GREGOR" codes that
                    // letter once.
                    return current + 3;
                }
                // A following C, K or Q is consumed too unless it begins CE or CI.
                if (StringAt(current + 1, "C", "K", "Q") && !StringAt(current + 1, "CE", "CI"))
                {
                    return current + 2;
                }
                return current + 1;
            }

            private int EncodeG(int current)
            {
                if (At(current + 1) == 'H')
                {
                    // GH after a consonant gives K.
                    if (current > 0 && !IsVowel(current - 1))
                    {
                        Add("K");
                        return current + 2;
                    }

                    // "ghislane", "ghiradelli"
                    if (current == 0)
                    {
                        Add(At(current + 2) == 'I' ? "J" : "K");
                        return current + 2;
                    }

                    // Parker's rule: "hugh", "bough", "broughton" are silent
                    if ((current > 1 && StringAt(current - 2, "B", "H", "D"))
                        || (current > 2 && StringAt(current - 3, "B", "H", "D"))
                        || (current > 3 && StringAt(current - 4, "B", "H")))
                    {
                        return current + 2;
                    }

                    // "laugh", "McLaughlin", "cough", "gough", "rough", "tough"
                    if (current > 2 && At(current - 1) == 'U' && StringAt(current - 3, "C", "G", "L", "R", "T"))
                    {
                        // For "LAUGH" the G is at 3, a U is at 2 and L at 0, so GH gives F.
                        Add("F");
                    }
                    else if (current > 0 && At(current - 1) != 'I')
                    {
                        // After I, GH adds nothing: in "NIGHT" it is silent and the key is "NT".
                        Add("K");
                    }
                    return current + 2;
                }

                if (At(current + 1) == 'N')
                {
                    if (current == 1 && IsVowel(0) && !_slavoGermanic)
                    {
                        // A word starting with a vowel then GN gives KN in the primary and N in
                        // the alternate.
                        Add("KN", "N");
                    }
                    // not "cagney"
                    else if (!StringAt(current + 2, "EY") && At(current + 1) != 'Y' && !_slavoGermanic)
                    {
                        Add("N", "KN");
                    }
                    else
                    {
                        Add("KN");
                    }
                    return current + 2;
                }

                // "tagliaro"
                if (StringAt(current + 1, "LI") && !_slavoGermanic)
                {
                    // GLI gives KL with L as alternate.
                    Add("KL", "L");
                    return current + 2;
                }

                // -ges-, -gep-, -gel-, -gie- at the start
                if (current == 0 && (At(current + 1) == 'Y'
                    || StringAt(current + 1, "ES", "EP", "EB", "EL", "EY", "IB", "IL", "IN", "IE", "EI", "ER")))
                {
                    Add("K", "J");
                    return current + 2;
                }

                // -ger-, -gy-
                if ((StringAt(current + 1, "ER") || At(current + 1) == 'Y')
                    && !StringAt(0, "DANGER", "RANGER", "MANGER")
                    && !StringAt(current - 1, "E", "I")
                    && !StringAt(current - 1, "RGY", "OGY"))
                {
                    Add("K", "J");
                    return current + 2;
                }

                // Italian "biaggi"
                if (StringAt(current + 1, "E", "I", "Y") || StringAt(current - 1, "AGGI", "OGGI"))
                {
                    // Germanic
                    if (StringAt(0, "VAN ", "VON ", "SCH") || StringAt(current + 1, "ET"))
                    {
                        Add("K");
                    }
                    // "-gier" ending
                    else if (StringAt(current + 1, "IER "))
                    {
                        Add("J");
                    }
                    else
                    {
                        Add("J", "K");
                    }
                    return current + 2;
                }

                Add("K");
                // GG is coded once.
                return At(current + 1) == 'G' ? current + 2 : current + 1;
            }

            /// <summary>
            /// Trace of "JOSE": J at 0 with a space at 4 from the padding gives H, then O adds
            /// nothing and S gives S, so the key is "HS".
            /// </summary>
            private int EncodeJ(int current)
            {
                // Spanish "jose", "san jacinto"
                if (StringAt(current, "JOSE") || StringAt(0, "SAN "))
                {
                    if ((current == 0 && At(current + 4) == ' ') || StringAt(0, "SAN "))
                    {
                        Add("H");
                    }
                    else
                    {
                        Add("J", "H");
                    }
                    // Only the J is consumed; the letters after it are coded by the usual rules.
                    return current + 1;
                }

                if (current == 0)
                {
                    // "Yankelovich", "Jankelowicz"
                    Add("J", "A");
                }
                // Spanish pronunciation of "bajador"
                else if (IsVowel(current - 1) && !_slavoGermanic && (At(current + 1) == 'A' || At(current + 1) == 'O'))
                {
                    Add("J", "H");
                }
                else if (current == _last)
                {
                    // A final J gives J in the primary and nothing in the alternate.
                    Add("J", string.Empty);
                }
                else if (!StringAt(current + 1, "L", "T", "K", "S", "N", "M", "B", "Z") && !StringAt(current - 1, "S", "K", "L"))
                {
                    Add("J");
                }

                // JJ is coded once.
                return At(current + 1) == 'J' ? current + 2 : current + 1;
            }

            private int EncodeS(int current)
            {
                // "island", "isle", "carlisle", "carlysle"
                if (StringAt(current - 1, "ISL", "YSL"))
                {
                    // S in ISL or YSL is silent and adds nothing.
                    return current + 1;
                }

                // "sugar-"
                if (current == 0 && StringAt(current, "SUGAR"))
                {
                    // Only the S is consumed, so UGAR is then coded by the usual rules.
                    Add("X", "S");
                    return current + 1;
                }

                if (StringAt(current, "SH"))
                {
                    // Germanic
                    Add(StringAt(current + 1, "HEIM", "HOEK", "HOLM", "HOLZ") ? "S" : "X");
                    return current + 2;
                }

                // Italian and Armenian
                if (StringAt(current, "SIO", "SIA", "SIAN"))
                {
                    if (_slavoGermanic)
                    {
                        Add("S");
                    }
                    else
                    {
                        Add("S", "X");
                    }
                    // Three letters are consumed; in SIAN the N is then coded on its own.
                    return current + 3;
                }

                // German and anglicisations: "smith" against "schmidt", "snider" against "schneider"
                if ((current == 0 && StringAt(current + 1, "M", "N", "L", "W")) || StringAt(current + 1, "Z"))
                {
                    Add("S", "X");
                    // SZ is consumed as a pair.
                    return StringAt(current + 1, "Z") ? current + 2 : current + 1;
                }

                if (StringAt(current, "SC"))
                {
                    // Schlesinger's rule
                    if (At(current + 2) == 'H')
                    {
                        // Dutch origin: "school", "schooner"
                        if (StringAt(current + 3, "OO", "ER", "EN", "UY", "ED", "EM"))
                        {
                            // "schermerhorn", "schenker"
                            if (StringAt(current + 3, "ER", "EN"))
                            {
                                Add("X", "SK");
                            }
                            else
                            {
                                Add("SK");
                            }
                            return current + 3;
                        }

                        // Position 3 is the letter after SCH at the start; in "SCHLESINGER" it is
                        // L, a consonant other than W, so the primary gets X and the alternate S.
                        if (current == 0 && !IsVowel(3) && At(3) != 'W')
                        {
                            Add("X", "S");
                        }
                        else
                        {
                            Add("X");
                        }
                        return current + 3;
                    }

                    // Three letters are consumed here in both cases.
                    Add(StringAt(current + 2, "I", "E", "Y") ? "S" : "SK");
                    return current + 3;
                }

                // French "resnais", "artois"
                if (current == _last && StringAt(current - 2, "AI", "OI"))
                {
                    // A final S after AI or OI gives nothing in the primary and S in the
                    // alternate.
                    Add(string.Empty, "S");
                }
                else
                {
                    Add("S");
                }
                // SS and SZ give a single S.
                return StringAt(current + 1, "S", "Z") ? current + 2 : current + 1;
            }

            private int EncodeW(int current)
            {
                // "wright" in the middle of a word
                if (StringAt(current, "WR"))
                {
                    Add("R");
                    return current + 2;
                }

                // This branch does not return, so the checks below still run on the same W.
                if (current == 0 && (IsVowel(current + 1) || StringAt(current, "WH")))
                {
                    // "Wasserman" should match "Vasserman"
                    if (IsVowel(current + 1))
                    {
                        Add("A", "F");
                    }
                    else
                    {
                        // "Uomo" should match "Womo"
                        Add("A");
                    }
                }

                // "Arnow" should match "Arnoff"
                if ((current == _last && IsVowel(current - 1))
                    || StringAt(current - 1, "EWSKI", "EWSKY", "OWSKI", "OWSKY")
                    || StringAt(0, "SCH"))
                {
                    // A W that is final after a vowel, or in these Slavic endings, or in a word
                    // starting SCH, gives nothing in the primary and F in the alternate.
                    Add(string.Empty, "F");
                    return current + 1;
                }

                // Polish "filipowicz"
                if (StringAt(current, "WICZ", "WITZ"))
                {
                    // WICZ and WITZ are consumed as one unit.
                    Add("TS", "FX");
                    return current + 4;
                }

                // Any other W adds nothing beyond the start code.
                return current + 1;
            }

            private char At(int index)
            {
                // Positions before the start or past the padding give '\0', which matches no
                // letter case, so lookbacks such as current - 2 near the start need no guard.
                return index >= 0 && index < _word.Length ? _word[index] : '\0';
            }

            private bool IsVowel(int index)
            {
                // Neither '\0' nor the padding space is in the list, so nothing outside the word
                // counts as a vowel.
                return "AEIOUY".IndexOf(At(index)) >= 0;
            }

            /// <summary>
            /// True when any of the options appears in the word at start.
            /// </summary>
            private bool StringAt(int start, params string[] options)
            {
                // A negative start, or an option running past the padded word, gives false, so
                // StringAt(current - 1, "UMB") at position 0 is simply no match. The comparison is
                // ordinal and case-sensitive.
                return start >= 0 && options.Any(option =>
                    start + option.Length <= _word.Length && string.CompareOrdinal(_word, start, option, 0, option.Length) == 0);
            }

            private void Add(string code)
            {
                // One code for both keys keeps them in step.
                Add(code, code);
            }

            private void Add(string primary, string alternate)
            {
                // An empty string leaves that key as it was, which is how a rule codes a letter in
                // one key only.
                _primary.Append(primary);
                _alternate.Append(alternate);
            }
        }
    }
}
