using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Engine.Misc {
  /// <summary>
  /// Static helpers for reading text files with #include/#reference expansion, converting between
  /// Unicode text and backslash escape notation, and turning a character offset into a line number
  /// with a caret marker.
  /// </summary>
  public class FileUtils {
    // Careful with streams and 'using' for the return, etc, since
    // that might close the stream or require known behavior.

    /// <summary>
    /// Return a <see cref="StreamReader"/> for the given path.
    /// </summary>
    /// <param name="path">
    /// Path to a file.
    /// </param>
    /// <returns>
    /// Return a <see cref="StreamReader"/> for the given file path.
    /// </returns>
    public static StreamReader StreamToPath(string path) {
      StreamReader stream;
      // The final true lets a byte-order mark in the file override the UTF-8 default. The caller
      // owns the returned reader and must dispose it.
      stream = new StreamReader(path, Encoding.UTF8, true);
      return stream;
    }
    /// <summary>
    /// Read text out of a file with possible &quot;#include&quot;
    /// directives, which causes the referred-to file to be
    /// substituted in <paramref name="_out"/>.
    /// </summary>
    /// <param name="path">
    /// path to file
    /// </param>
    /// <param name="_out">
    /// Recieves file text.
    /// </param>
    public static
    void ReadExpanded(string path, System.IO.TextWriter _out) {
      StreamReader sr;
      // These three stacks move in lock-step, one entry per open file. The top entry is the file
      // currently being read, and popping restores the including file together with its path and
      // reference flag.
      Stack streamStack = new Stack();
      Stack pathStack = new Stack();
      Stack isReferenceStack = new Stack();
      try {
        sr = StreamToPath(path);
        bool isReference = false;
        // This counter is shared across the whole include stack, not kept per file. Because end of
        // file with a nonzero count throws, a comment block must close in the same file that opens
        // it.
        int commentNesting = 0;
        streamStack.Push(sr);
        pathStack.Push(path);
        isReferenceStack.Push(isReference);
        // The loop ends only when the outermost file is exhausted and sr becomes null.
        while (sr != null) {
          string line = sr.ReadLine();
          if (line != null) {
            if (line.IndexOf("/*") >= 0 && line.Trim() == "/*") {
              ++commentNesting;
            } else if (line.IndexOf("*/") >= 0 && line.Trim() == "*/") {
              --commentNesting;
            } else if (commentNesting == 0) {
              bool tempIsReference;
              string includePath = ProcessInclude(line, out tempIsReference);
              if (includePath != null) {
                // path always holds the file currently being read, so nested includes resolve
                // relative to the file that contains the directive, not the top-level file.
                // Path.Combine returns includePath unchanged when it is rooted.
                string dir = Path.GetDirectoryName(path);
                if (dir != null) {
                  string rel = Path.Combine(dir, includePath);
                  if (dir != null) {
                    sr = StreamToPath(rel);
                    path = rel;
                    // The reference flag belongs to the newly opened file. When that file ends,
                    // the including file's flag is restored from isReferenceStack.
                    isReference = tempIsReference;
                    streamStack.Push(sr);
                    pathStack.Push(rel);
                    isReferenceStack.Push(isReference);
                    // A referenced file contributes nothing before its preamble end marker.
                    // SkipPast also consumes the marker line itself. If the marker is missing, the
                    // whole file is skipped and the next ReadLine pops it.
                    if (isReference) {
                      SkipPast(sr, "### END PREAMBLE ###");
                    }
                  }
                }
              } else if (isReference
                         && line.StartsWith("### BEGIN TEST CASE")) {
                SkipPast(sr, "### END TEST CASE");
              } else {
                _out.WriteLine(line);
              }
            }
          } else {
            if (commentNesting > 0) {
              throw new Exception(
                              String.Format("End of file within comment."));
            }
            // The file is popped before it is disposed, so the finally block never disposes the
            // same reader a second time.
            streamStack.Pop();
            pathStack.Pop();
            isReferenceStack.Pop();
            sr.Dispose();
            if (streamStack.Count > 0) {
              sr = (StreamReader)streamStack.Peek();
              path = (string)pathStack.Peek();
              isReference = ((bool)isReferenceStack.Peek());
            } else {
              sr = null;
              path = null;
              isReference = false;
            }
          }
        }
      } finally {
        // This runs on normal completion too, but then every reader has already been popped and
        // disposed, so it only closes readers left open when an exception escaped.
        while (streamStack.Count > 0)
          ((StreamReader)streamStack.Pop()).Dispose();
      }

    }
    /// <summary>
    /// Read text out of a file with possible &quot;#include&quot;
    /// directives, which causes the referred-to file to be
    /// substituted in the returned text.
    /// </summary>
    /// <param name="path">
    /// path to file
    /// </param>
    /// <returns>
    /// The text, expanded.
    /// </returns>
    public static string ReadExpanded(string path) {
      StringWriter sr = new StringWriter();
      ReadExpanded(path, sr);
      // StringWriter.ToString still returns the accumulated text after Close.
      sr.Close();
      return sr.ToString();
    }
    /// <summary>
    /// Internal utility used by <see
    /// cref="ReadExpanded(string)"/> and <see
    /// cref="ReadExpanded(string, TextWriter)"/>
    /// </summary>
    /// <param name="line">
    /// text line to process for &quot;#include&quot;
    /// </param>
    /// <param name="isReference">
    /// Out: true if the directive is &quot;#reference&quot;
    /// rather than &quot;#include&quot;.
    /// </param>
    private
    static string ProcessInclude(string line, out bool isReference) {

      // Trim off any leading spaces or tabs:
      int len = line.Length;
      int pos;

      // Only spaces and tabs are stripped here. Any other leading whitespace means the line is not
      // treated as a directive.
      for (pos = 0; len > pos && (line[pos] == ' ' || line[pos] == '\t');
           pos++)
        ;

      // Rewrite the string, sans leading whitespace:
      string stripped = (pos > 0) ? line.Substring(pos) : line;

      // This is a prefix test with no word boundary, so "#includes" or "#referenced" also counts
      // as a directive.
      if (stripped.StartsWith("#include") ||
          stripped.StartsWith("#reference")) {
        // "#include" is not a prefix of "#reference", so this test alone is enough to tell the two
        // directives apart.
        isReference = stripped.StartsWith("#reference");
        // Then find the quoted text and substitute in the
        // entire file.
        int pos1 = stripped.IndexOf('"');
        // The name runs from the first quote to the last quote. Any quotes in between become part
        // of the path.
        int pos2 = stripped.LastIndexOf('"');
        // This rejects a missing quote, a single quote (pos1 == pos2), and an empty name "" (pos2
        // - pos1 == 1).
        if (pos1 == -1 || pos2 - pos1 < 2) {
          throw new Exception("bad #include directive");
        }
        // Example: "#include \"a/b.txt\"" has quotes at 9 and 17, so this takes Substring(10, 7) =
        // "a/b.txt".
        return stripped.Substring(pos1 + 1, pos2 - pos1 - 1);
      }

      isReference = false;
      return null;
    }
    /// <summary>
    /// Reads <see cref="StreamReader"/>
    /// <paramref name="r"/> until a line statring with <paramref
    /// name="seek"/> is found.
    /// </summary>
    static private void SkipPast(StreamReader r, string seek) {
      string line;
      // The matching line is consumed, not returned. At end of stream this simply stops, and the
      // caller's next ReadLine returns null.
      do {
        line = r.ReadLine();
      } while (line != null && !line.StartsWith(seek));
    }
    /// <summary>
    /// Given <paramref name="str"/>, return a string representation of the
    /// same thing with every non-ASCII character replaced by a symbolic
    /// representation of the character.  It uses <see
    /// cref="UnicodeToAscii"/>, <see cref="UnicodeToGreekShortcutKey"/>,
    /// and <see cref="UnicodeToCharName"/>.
    /// </summary>
    /// <param name="str">
    /// The string to contract.
    /// </param>
    /// <returns>
    /// the contracted string
    /// </returns>
    /// <seealso cref="ExpandUnicode(string)"/>
    public static string ContractUnicode(string str) {
      StringBuilder sb = new StringBuilder();

      for (int i = 0; i < str.Length; i++) {
        char c = str[i];
        uint u = c;
        char ascii = '\0';
        string s = null;

        if (u < 0x80) {
          sb.Append(c);
        } else if (UnicodeToAscii(c, ref ascii)) {
          sb.AppendFormat("\\{0}", ascii);
        } else if (UnicodeToGreekShortcutKey(c, ref ascii)) {
          sb.AppendFormat("\\g{0}", ascii);
        } else if (LongUnicodeToShortcutKey(str, ref i, ref ascii)) {
          sb.AppendFormat("\\{0}", ascii);
        } else if (UnicodeToCharName(c, ref s)) {
          sb.AppendFormat("\\&{0};", s);
        } else {
          // A char is 16 bits, so four hex digits always suffice. ExpandUnicode also reads exactly
          // four.
          sb.AppendFormat("\\u{0:x4}", u);
        }
      }

      return sb.ToString();
    }
    /// <summary>
    /// Expands symbolic values within <paramref name="str"/> to
    /// unicode.  It uses <see cref="AsciiToUnicode"/>, <see
    /// cref="GreekShortcutKeyToUnicode"/>, and <see
    /// cref="CharNameToUnicodeString"/>.
    /// </summary>
    /// <param name="str">
    /// The string to expand.
    /// </param>
    /// <returns>
    /// the expanded string.
    /// </returns>
    public static string ExpandUnicode(string str) {
      StringBuilder sb = new StringBuilder();
      StringBuilder number = new StringBuilder();
      // state
      bool isControl = false;
      bool isGreekLiteral = false;
      bool isUnicode = false;
      bool isCharName = false;
      int i = 0;
      char unicode = '\0';

      while (i < str.Length) {
        char c = str[i++];

        // isControl is set by the previous backslash. Exactly one of the state flags is true while
        // an escape is being parsed.
        if (isControl) {
          isControl = false;

          // The single-character table is checked before the switch. Adding t, f, r, n, g, u, &,
          // space, tab or a bracket to s_CharMappings would take over that escape.
          if (AsciiToUnicode(c, ref unicode)) {
            sb.Append(unicode);
            continue;
          }
          switch (c) {
            case 't':
              sb.Append('\t');
              break;
            case 'f':
              sb.Append('\f');
              break;
            case 'r':
              sb.Append('\r');
              break;
            case 'n':
              sb.Append('\n');
              break;
            // A backslash before an end of line works as a line continuation: both the backslash
            // and the line break are dropped.
            case '\n':
              break;
            case '\r':
              // CR LF.  Skip LF.
              if (i < str.Length && str[i] == '\n')
                i++;
              break;
            case ' ':
            case '\t': {
              // Escaped space, eat all following white and
              // plus first EOL.
              int j = i;

              while (j < str.Length) {
                char c2 = str[j++];

                if (c2 == '\n')
                  break; // UNIX end of lines.
                else if (c2 == '\r') {
                  if (j < str.Length && str[j] == '\n')
                    ++j; // windows
                  break;
                } else if (c2 != ' ' && c2 != '\t') {
                  throw new Exception(
                                  String.Format(
                                          "Bad escape sequence: {0}",
                                          StringUtils.CharNames(
                                                  str.Substring(i - 2,
                                                          j - i + 2))));
                }
              }
              // Consume through the EOL, which is j-1, so
              // the next one is at j.
              i = j;
            }
              break;
            case '[':
              sb.Append(s_Start_Subscript);
              break;
            case ']':
              sb.Append(s_End_Subscript);
              break;
            case '(':
              sb.Append(s_Start_Superscript);
              break;
            case ')':
              sb.Append(s_End_Superscript);
              break;
            case 'g':
              isGreekLiteral = true;
              break;
            case '&':
              isCharName = true;
              break;
            case 'u':
              isUnicode = true;
              break;
            default:
              // An unknown escape is kept literally, backslash included.
              sb.AppendFormat("\\{0}", c);
              break;
          }
        } else if (isGreekLiteral) {
          isGreekLiteral = false;
          // \g does G&s greek
          char unicodeString = '\0';

          if (GreekShortcutKeyToUnicode(c, ref unicodeString)) {
            sb.Append(unicodeString);
          } else {
            // Stepping i back makes the character that was not a Greek key be processed again as
            // ordinary input.
            --i;
            sb.Append("\\g");
          }
        } else if (isUnicode) {
          bool finished = false;

          if (c >= '0' && c <= '9' || c >= 'a' && c <= 'f' ||
              c >= 'A' && c <= 'F') {
            number.Append(c);
            if (number.Length == 4)
              finished = true;
          } else {
            --i;
            sb.AppendFormat("\\u{0}", number);
            number.Length = 0;
            isUnicode = false; // did not finish
          }

          if (finished) {
            sb.Append((char)
                              int.Parse(number.ToString(),
                                      System.Globalization.NumberStyles.
                                              AllowHexSpecifier));
            number.Length = 0;
            isUnicode = false; // finished
          }
        } else if (isCharName) {
          // Names may contain only ASCII letters and '_'. A digit or any other char ends the name.
          if (c >= 'a' && c <= 'z' || c >= 'A' && c <= 'Z' || c == '_') {
            number.Append(c);
          } else {
            string ntemp = number.ToString();

            number.Length = 0;
            isCharName = false;

            // Only a ';' terminator triggers lookup. An unknown name is written back as
            // "\\&name;".
            if (c == ';') {
              string s = null;

              if (CharNameToUnicodeString(ntemp, ref s)) {
                sb.Append(s);
              } else {
                sb.Append("\\&" + ntemp + ";");
              }
            } else {
              // Without ';' the name is written back literally and the terminating char is read
              // again.
              --i;
              sb.Append("\\&" + ntemp);
            }
          }
        } else if (c.Equals('\\')) {
          isControl = true;
        } else {
          sb.Append(c);
        }
      }

      return sb.ToString();
    }
    // end of ExpandUnicode

    static private string s_Char_Alpha = "Α";
    /// <summary>
    /// These fields must stay declared above s_NameMappings. Static initializers run in text order,
    /// so an entry referring to a later field would read null.
    /// </summary>
    static private string s_Char_alpha = "α";
    static private string s_Char_Beta = "Β";
    static private string s_Char_beta = "β";
    static private string s_Char_Gamma = "Γ";
    static private string s_Char_gamma = "γ";
    static private string s_Char_Delta = "Δ";
    static private string s_Char_delta = "δ";
    static private string s_Char_Epsilon = "Ε";
    static private string s_Char_epsilon = "ε";
    static private string s_Char_Zeta = "Ζ";
    static private string s_Char_zeta = "ζ";
    static private string s_Char_Eta = "Η";
    static private string s_Char_eta = "η";
    static private string s_Char_Theta = "Θ";
    static private string s_Char_theta = "θ";
    static private string s_Char_Iota = "Ι";
    static private string s_Char_iota = "ι";
    static private string s_Char_Kappa = "Κ";
    static private string s_Char_kappa = "κ";
    static private string s_Char_Lambda = "Λ";
    static private string s_Char_lambda = "λ";
    static private string s_Char_Mu = "Μ";
    static private string s_Char_mu = "μ";
    static private string s_Char_Nu = "Ν";
    static private string s_Char_nu = "ν";
    static private string s_Char_Xi = "Ξ";
    static private string s_Char_xi = "ξ";
    static private string s_Char_Omicron = "Ο";
    static private string s_Char_omicron = "ο";
    static private string s_Char_Pi = "Π";
    static private string s_Char_pi = "π";
    static private string s_Char_Rho = "Ρ";
    static private string s_Char_rho = "ρ";
    static private string s_Char_Sigma = "Σ";
    static private string s_Char_sigma = "σ";
    static private string s_Char_Tau = "Τ";
    static private string s_Char_tau = "τ";
    static private string s_Char_Upsilon = "Υ";
    static private string s_Char_upsilon = "υ";
    static private string s_Char_Phi = "Φ";
    static private string s_Char_phi = "φ";
    static private string s_Char_Chi = "Χ";
    static private string s_Char_chi = "χ";
    static private string s_Char_Psi = "Ψ";
    static private string s_Char_psi = "ψ";
    static private string s_Char_Omega = "Ω";
    static private string s_Char_omega = "ω";
    static private string s_Char_phi_alt = "ϕ";
    static private string s_Char_pi_alt = "ϖ";
    static private string s_Char_sigma_alt = "ς";
    static private string s_Char_theta_alt = "ϑ";
    static private string s_Char_bottom = "⊥";
    static private string s_Char_ohm = "Ω";
    static private string s_Char_currency = "¤";
    static private string s_Char_yen = "¥";
    static private string s_Char_deg = "°";
    static private string s_Char_hbar = "ℏ";
    static private string s_Char_infinity = "∞";
    static private string s_Char_element_of = "∈";
    static private string s_Char_hooked_f = "ƒ";
    static private string s_Char_right_arrow = "→";
    static private string s_Char_left_arrow = "←";
    static private string s_Char_copyright = "©";
    static private string s_Char_trademark = "™";
    static private string s_Char_registered = "®";
    static private string s_Char_DoubleStruckC = "ℂ";
    static private string s_Char_DoubleStruckQ = "ℚ";
    static private string s_Char_DoubleStruckR = "ℝ";
    static private string s_Char_DoubleStruckZ = "ℤ";

    /// <summary>
    /// Internal value.
    /// </summary>
    static private string s_Start_Subscript = "\x86\x208a";

    /// <summary>
    /// Internal value.
    /// </summary>
    static private string s_End_Subscript = "\x87\x208a";

    /// <summary>
    /// Internal value.
    /// </summary>
    static private string s_Start_Superscript = "\x86\x207a";

    /// <summary>
    /// Internal value.
    /// </summary>
    static private string s_End_Superscript = "\x87\x207a";

    /// <summary>
    /// Internal value used by <see cref="AsciiToUnicode"/> and <see
    /// cref="UnicodeToAscii"/>.
    /// </summary>
    static private char[] s_CharMappings = {
                                                   'e', '∈', // \x2208
                                                   'h', 'ℏ', // \x210f
                                                   'o', '°', // \x00b0
                                                   'p', 'π', // \x03c0
                                                   'w', 'ω', // \x03c9
                                                   'A', '∀', // \x2200
                                                   'C', 'ℂ', // \x2102
                                                   'E', '∃', // \x2203
                                                   'O', 'Ω', // \x2126
                                                   'Q', 'ℚ', // \x211a
                                                   'R', 'ℝ', // \x211d
                                                   'V', '∇', // \x2207
                                                   'Y', '¥', // \x00a5
                                                   'Z', 'ℤ', // \x2124
                                                   '$', '¤', // \x00a4
                                                   '8', '∞', // \x221e
                                                   '#', '≠', // \x2260
                                                   '<', '≤', // \x2264
                                                   '>', '≥', // \x2265
                                                   '^', '∧', // \x2227
                                                   'v', '∨', // \x2228
                                                   '!', '¬', // \x00ac
                                                   '~', '≈', // \x2248
                                                   '=', '≡', // \x2261
                                           };

    /// <summary>
    /// Internal array used by the <see cref="AsciiToUnicode"/> and <see
    /// cref="UnicodeToAscii"/>.
    /// </summary>
    static private Dictionary<char, char> s_AsciiToUnicodeTable =
            new Dictionary<char, char>();
    /// <summary>
    /// Internal array used by the <see cref="AsciiToUnicode"/> and <see
    /// cref="UnicodeToAscii"/>.
    /// </summary>
    static private Dictionary<char, char> s_UnicodeToAsciiTable =
            new Dictionary<char, char>();

    /// <summary>
    /// Initialization routine for <see cref="UnicodeToAscii"/> and <see
    /// cref="AsciiToUnicode"/>.
    /// </summary>
    private static void InitCharMappings() {
      // s_CharMappings holds ASCII, Unicode pairs, so its length must be even. Both tables are
      // filled in one pass. On a duplicate key in either direction, the later pair wins.
      int count = s_CharMappings.Length;

      for (int i = 0; i < s_CharMappings.Length; i += 2) {
        char from = s_CharMappings[i];
        char to = s_CharMappings[i + 1];

        s_UnicodeToAsciiTable[to] = from;
        s_AsciiToUnicodeTable[from] = to;
      }
    }

    /// <summary>
    /// Returns the acsii conversion for the given Unicode representation
    /// if there is one.
    /// </summary>
    /// <param name="unicode">
    /// The character to convert from Unicode.
    /// </param>
    /// <param name="ascii">
    /// Converted result; left unchanged on failure.
    /// </param>
    /// <returns>
    /// True on success.
    /// </returns>
    /// <seealso cref="s_CharMappings"/>
    public static bool UnicodeToAscii(char unicode, ref char ascii) {
      // An empty table means not yet initialized. Both tables are filled together, so checking one
      // is enough.
      if (s_UnicodeToAsciiTable.Count == 0)
        InitCharMappings();

      if (s_UnicodeToAsciiTable.ContainsKey(unicode)) {
        ascii = s_UnicodeToAsciiTable[unicode];
        return true;
      }

      return false;
    }
    /// <summary>
    /// Returns the unicode conversion for the given character if
    /// there is one.
    /// </summary>
    /// <param name="ascii">
    /// The character to convert to Unicode.
    /// </param>
    /// <param name="unicode">
    /// Converted result; left unchanged on failure.
    /// </param>
    /// <returns>
    /// </returns>
    /// <seealso cref="s_CharMappings"/>
    public static bool AsciiToUnicode(char ascii, ref char unicode) {
      // Same lazy initialization as in UnicodeToAscii. Whichever is called first fills both
      // tables.
      if (s_AsciiToUnicodeTable.Count == 0)
        InitCharMappings();
    
      if (s_AsciiToUnicodeTable.ContainsKey(ascii)) {
        unicode = s_AsciiToUnicodeTable[ascii];
        return true;
      }

      return false;
    }

    /// <summary>
    /// Internal static string containing unicode names.
    /// </summary>
    /// <remarks>
    /// There are 4 elements to each entry in the array.
    /// <list type="bullet">
    /// <item>
    /// <term>Greek Shortcut Key</term>
    /// <description>Optional; null if unused.  Used after
    /// &quot;\g&quot;.</description>
    /// </item>
    /// <item>
    /// <term>Shortcut Key</term>
    /// <description>Optional; null if unused.  Used after
    /// &quot;\&quot; for multi-character unicode strings.</description>
    /// </item>
    /// <item>
    /// <term>Unicode String</term>
    /// <description>
    /// The unicode representation of the name.</description>
    /// </item>
    /// <item>
    /// <term>Character Name</term>
    /// <description>Used between &quot;\&amp;&quot; and
    /// &quot;;&quot;.</description>
    /// </item>
    /// </list>
    /// </remarks>
    static private readonly string[] s_NameMappings = {
                                              "a", null, s_Char_alpha,
                                              "alpha",
                                              "A", null, s_Char_Alpha,
                                              "Alpha",
                                              "b", null, s_Char_beta,
                                              "beta",
                                              "B", null, s_Char_Beta,
                                              "Beta",
                                              "c", null, s_Char_chi,
                                              "chi",
                                              "C", null, s_Char_Chi,
                                              "Chi",
                                              "d", null, s_Char_delta,
                                              "delta",
                                              "D", null, s_Char_Delta,
                                              "Delta",
                                              "e", null, s_Char_epsilon,
                                              "epsilon",
                                              "E", null, s_Char_Epsilon,
                                              "Epsilon",
                                              "f", null, s_Char_phi,
                                              "phi",
                                              "F", null, s_Char_Phi, "Phi",
                                              "g", null, s_Char_gamma,
                                              "gamma",
                                              "G", null, s_Char_Gamma,
                                              "Gamma",
                                              "h", null, s_Char_eta, "eta",
                                              "H", null, s_Char_Eta, "Eta",
                                              "i", null, s_Char_iota,
                                              "iota",
                                              "I", null, s_Char_Iota,
                                              "Iota",
                                              "j", null, s_Char_phi_alt,
                                              "phi_alt",
                                              "J", null, s_Char_theta_alt,
                                              "theta_alt",
                                              "k", null, s_Char_kappa,
                                              "kappa",
                                              "K", null, s_Char_Kappa,
                                              "Kappa",
                                              "l", null, s_Char_lambda,
                                              "lambda",
                                              "L", null, s_Char_Lambda,
                                              "Lambda",
                                              "m", null, s_Char_mu, "mu",
                                              "M", null, s_Char_Mu, "Mu",
                                              "n", null, s_Char_nu, "nu",
                                              "N", null, s_Char_Nu, "Nu",
                                              "o", null, s_Char_omicron,
                                              "omicron",
                                              "O", null, s_Char_Omicron,
                                              "Omicron",
                                              "p", null, s_Char_pi, "pi",
                                              "P", null, s_Char_Pi, "Pi",
                                              "q", null, s_Char_theta,
                                              "theta",
                                              "Q", null, s_Char_Theta,
                                              "Theta",
                                              "r", null, s_Char_rho, "rho",
                                              "R", null, s_Char_Rho, "Rho",
                                              "s", null, s_Char_sigma,
                                              "sigma",
                                              "S", null, s_Char_Sigma,
                                              "Sigma",
                                              "t", null, s_Char_tau, "tau",
                                              "T", null, s_Char_Tau, "Tau",
                                              "u", null, s_Char_upsilon,
                                              "upsilon",
                                              "U", null, s_Char_Upsilon,
                                              "Upsilon",
                                              "v", null, s_Char_pi_alt,
                                              "pi_alt",
                                              "V", null, s_Char_sigma_alt,
                                              "sigma_alt",
                                              "w", null, s_Char_omega,
                                              "omega",
                                              "W", null, s_Char_Omega,
                                              "Omega",
                                              "x", null, s_Char_xi, "xi",
                                              "X", null, s_Char_Xi, "Xi",
                                              "y", null, s_Char_psi, "psi",
                                              "Y", null, s_Char_Psi, "Psi",
                                              "z", null, s_Char_zeta,
                                              "zeta",
                                              "Z", null, s_Char_Zeta,
                                              "Zeta",
                                              null, null, s_Char_currency,
                                              "currency",
                                              null, null, s_Char_ohm, "ohm",
                                              null, null, s_Char_yen, "yen",
                                              null, null, s_Char_deg, "deg",
                                              null, null, s_Char_infinity,
                                              "infinity",
                                              null, null, s_Char_hbar,
                                              "hbar",
                                              null, null, s_Char_element_of,
                                              "element_of",
                                              null, null, s_Char_bottom,
                                              "bottom",
                                              null, null, s_Char_right_arrow,
                                              "right_arrow",
                                              null, null, s_Char_left_arrow,
                                              "left_arrow",
                                              null, null, s_Char_copyright,
                                              "copyright",
                                              null, null, s_Char_trademark,
                                              "trademark",
                                              null, null, s_Char_registered,
                                              "registered",
                                              null, null, s_Char_hooked_f,
                                              "hooked_f",
                                              null, null, s_Char_DoubleStruckC,
                                              "DoubleStruckC",
                                              null, null, s_Char_DoubleStruckQ,
                                              "DoubleStruckQ",
                                              null, null, s_Char_DoubleStruckR,
                                              "DoubleStruckR",
                                              null, null, s_Char_DoubleStruckZ,
                                              "DoubleStruckZ",
                                              null, "[", s_Start_Subscript,
                                              "StartSubscript",
                                              null, "]", s_End_Subscript,
                                              "EndSubscript",
                                              null, "(", s_Start_Superscript,
                                              "StartSuperscript",
                                              null, ")", s_End_Superscript,
                                              "EndSuperscript",
                                      };
    /// <summary>
    /// Internal structure.
    /// </summary>
    static private Dictionary<string, string> s_CharNameToUnicodeStringTable =
            new Dictionary<string, string>();
    /// <summary>
    /// Internal structure.
    /// </summary>
    static private Dictionary<char, string> s_UnicodeToCharNameTable =
            new Dictionary<char, string>();
    /// <summary>
    /// Internal structure.
    /// </summary>
    static private List<Pair<string, char>> s_LongUnicodeToShortcutKeyTable =
            new List<Pair<string, char>>();
    /// <summary>
    /// Internal structure.
    /// </summary>
    static private Dictionary<char, char> s_GreekShortcutKeyToUnicodeTable =
            new Dictionary<char, char>();
    /// <summary>
    /// Internal structure.
    /// </summary>
    static private Dictionary<char, char> s_UnicodeToGreekShortcutKeyTable =
            new Dictionary<char, char>();
    /// <summary>
    /// Internal value used for on-demand initialization.
    /// </summary>
    static private bool s_bNamedCharMapInitialized = false;

    /// <summary>
    /// Initialization routine internal to <see cref="UnicodeToCharName"/>
    /// and <seealso cref="s_NameMappings"/>
    /// </summary>
    private static void InitNamedCharMap() {
      int count = s_NameMappings.Length;

      // s_NameMappings is read four entries at a time, so its length must be a multiple of four.
      // The columns are Greek key, multi-character key, Unicode string and name.
      for (int i = 0; i < s_NameMappings.Length; i += 4) {
        string greekShortcutKey = s_NameMappings[i];
        string greekCharacter = s_NameMappings[i + 1];
        string unicodeString = s_NameMappings[i + 2];
        string charName = s_NameMappings[i + 3];
        if (charName != null) {
          s_CharNameToUnicodeStringTable[charName] = unicodeString;
        }
        // Only one-character strings go into the reverse name table. Multi-character strings are
        // reached through s_LongUnicodeToShortcutKeyTable. When two entries share a character, the
        // later one wins.
        if (unicodeString != null)
          if (unicodeString.Length == 1)
            s_UnicodeToCharNameTable[unicodeString[0]] = charName;
        // Entries in the second column are kept in a list in table order. LongUnicodeToShortcutKey
        // takes the first match, so table order decides between overlapping sequences.
        if (greekCharacter != null) {
          if (greekCharacter.Length != 1)
            throw new Exception(
                            String.Format(
                                    "Greek Name Table init failed for char \"{0}\": \"{1}\".Length != 1",
                                    charName, greekCharacter));
          char c1 = greekCharacter[0];

          if (unicodeString != null)
            s_LongUnicodeToShortcutKeyTable.
                    Add(new Pair<string, char>(unicodeString, c1));
          else
            throw new ArgumentNullException("unicode_string",
                                            "Input shouldn't be null.");
        }
        // A Greek key maps one char to one char, so both the key and its Unicode string must be
        // one character long, or initialization throws.
        if (greekShortcutKey != null) {
          if (greekShortcutKey.Length != 1)
            throw new Exception("Greek Name Table init failed(2).");

          char c1 = greekShortcutKey[0];
          if (unicodeString != null && unicodeString.Length != 1)
            throw new Exception(
                            String.Format(
                                    "Greek Name Table init failed for char \"{0}\": \"{1}\".Length != 1",
                                    charName, unicodeString));
          if (unicodeString == null) {
            throw new ArgumentNullException("unicode_string",
                                            "Input shouldn't be null.");
          }
          char c2 = unicodeString[0];

          s_GreekShortcutKeyToUnicodeTable[c1] = c2;
          s_UnicodeToGreekShortcutKeyTable[c2] = c1;
        }
      }

      // The flag is set only after every entry has loaded. An exception above leaves it false.
      s_bNamedCharMapInitialized = true;
    }

    /// <summary>
    /// Changes a logical character name to a unicode string.
    /// </summary>
    /// <param name="name">
    /// String name of character: i.e </param>
    /// <param name="unicode">
    /// Result as unicode character string; left unchanged on failure.
    /// </param>
    /// <returns>
    /// True on success.
    /// </returns>
    public static bool CharNameToUnicodeString(string name, ref string unicode) {
      if (!s_bNamedCharMapInitialized)
        InitNamedCharMap();

      if (s_CharNameToUnicodeStringTable.ContainsKey(name)) {
        unicode = s_CharNameToUnicodeStringTable[name];
        return true;
      }
      return false;
    }
    /// <summary>
    /// Changes a unicode character to a shortcut name.
    /// </summary>
    /// <param name="unicode">
    /// Input character.
    /// </param>
    /// <param name="charName">
    /// Logical name of character; left unchanged on failure.
    /// </param>
    /// <returns>
    /// True on success.
    /// </returns>
    public static bool UnicodeToCharName(char unicode, ref string charName) {
      if (!s_bNamedCharMapInitialized)
        InitNamedCharMap();

      if (s_UnicodeToCharNameTable.ContainsKey(unicode)) {
        charName = s_UnicodeToCharNameTable[unicode];
        return true;
      }
      return false;
    }

    /// <summary>
    /// Changes a Greek shortcut key (delta, alpha, etc) into a unicode
    /// character.
    /// </summary>
    /// <param name="greekShortcut">
    /// </param>
    /// <param name="unicode">
    /// </param>
    /// <returns>
    /// </returns>
    public static bool GreekShortcutKeyToUnicode(char greekShortcut,
                                                 ref char unicode) {
      if (!s_bNamedCharMapInitialized)
        InitNamedCharMap();

      if (s_GreekShortcutKeyToUnicodeTable.ContainsKey(greekShortcut)) {
        unicode = s_GreekShortcutKeyToUnicodeTable[greekShortcut];
        return true;
      }
      return false;
    }
    /// <summary>
    /// Internal method.
    /// </summary>
    /// <param name="str">
    /// </param>
    /// <param name="pos">
    /// </param>
    /// <param name="shortcutKey">
    /// </param>
    /// <returns>
    /// </returns>
    public static bool LongUnicodeToShortcutKey(string str, ref int pos,
                                                ref char shortcutKey) {
      if (!s_bNamedCharMapInitialized)
        InitNamedCharMap();

      bool good = false;

      foreach (Pair<string, char> p in s_LongUnicodeToShortcutKeyTable) {
        string unicodeString = p.First;
        char gsk = p.Second;

        // This length check keeps str[pos + j] inside the string when the sequence would run past
        // the end.
        if (str.Length >= pos + unicodeString.Length) {
          bool no = false;

          for (int j = 0; j < unicodeString.Length; j++) {
            if (str[pos + j] != unicodeString[j]) {
              no = true;
              break;
            }
          }
          if (!no) {
            shortcutKey = gsk;
            // pos ends on the last matched char, not after it. Example: a two-char match at 5
            // leaves pos at 6. On failure pos is left unchanged.
            pos = pos + unicodeString.Length - 1;
            good = true;
            break;
          }
        }
      }

      return good;
    }
    /// <summary>
    /// Changes a unicode character into a Greek shortcut key
    /// that can be expanded into unicode in text files after &quot;\g&quot;.
    /// </summary>
    /// <param name="unicode">
    /// Input character.
    /// </param>
    /// <param name="greekShortcut">
    /// shortcut key for <paramref name="unicode"/>,
    /// e.&nbsp;g.: <c>a</c> for &alpha;; left unchanged on failure.
    /// </param>
    /// <returns>
    /// True on success.
    /// </returns>
    public static bool UnicodeToGreekShortcutKey(char unicode,
                                                 ref char greekShortcut) {
      if (!s_bNamedCharMapInitialized)
        InitNamedCharMap();

      if (s_UnicodeToGreekShortcutKeyTable.ContainsKey(unicode)) {
        greekShortcut = s_UnicodeToGreekShortcutKeyTable[unicode];
        return true;
      }
      return false;
    }

    /// <summary>
    /// Compute the line number of a text string where the
    /// characters in a file are as given, including the fact that
    /// '\n' indicates the next line.
    /// </summary>
    /// <param name="str">
    /// the whole string that has '\n' end-of-lines.
    /// </param>
    /// <param name="pos">
    /// where you want the computed starting position.
    /// </param>
    static public int ComputeLineNumber(string str, int pos) {
      string nearby_text;

      return ComputeLineNumber(str, pos, out nearby_text);
    }
    /// <summary>
    /// Compute the line number of a text string where the
    /// characters in a file are as given, including the fact that
    /// '\n' indicates the next line.
    /// </summary>
    /// <param name="str">
    /// the whole string that has '\n' end-of-lines.
    /// </param>
    /// <param name="pos">
    /// where you want the computed starting position.
    /// </param>
    /// <param name="nearby_text">
    /// [out] text appearing at or near the position.
    /// </param>
    static public
    int ComputeLineNumber(string str, int pos, out string nearby_text) {
      string pointer_text;

      return ComputeLineNumber(str, pos, out nearby_text, out pointer_text);
    }
    /// <summary>
    /// Computes the position that would be shown in this, by computing
    /// the line and column within the line for the given intended
    /// <paramref name="pos"/>.
    /// </summary>
    /// <param name="str">
    /// </param>
    /// <param name="pos">
    /// The position within <paramref name="str"/> whose line is needed.
    /// </param>
    /// <param name="nearby_text">
    /// Out: Text surrounding <paramref name="pos"/>.
    /// </param>
    /// <param name="pointer_text">
    /// Out: Location indicator that can be aligned with <paramref
    /// name="nearby_text"/>.
    /// </param>
    /// <returns>
    /// The line number.
    /// </returns>
    public static int ComputeLineNumber(string str,
                                        int pos,
                                        out string nearby_text,
                                        out string pointer_text) {
      StringBuilder nearby = new StringBuilder();
      StringBuilder pointer = new StringBuilder();
      int line_number;
      int n;
      int n_pos;

      line_number = 1;
      n = 0;
      // pos is clamped to [0, str.Length], so out-of-range positions report the first or last
      // place instead of throwing.
      n_pos = pos;
      if (n_pos < 0)
        n_pos = 0;
      if (n_pos > str.Length)
        n_pos = str.Length;

      {
        // Line numbers are 1-based and count only '\n' before the position. Each newline resets
        // the collected line text and the caret padding.
        while (n < n_pos) {
          char c = str[n];

          if (c == '\n') {
            line_number++;
            nearby.Length = 0;
            pointer.Length = 0;
          } else {
            pointer.Append(' ');
            nearby.Append(c);
          }
          n++;
        }
      }
      pointer.Append("^");
      if (n < str.Length) {
        // The rest of the current line is appended to nearby, stopping at '\n' or '\r'.
        for (; n < str.Length; ++n) {
          char c = str[n];

          if (c == '\n' || c == '\r')
            break;
          nearby.Append(c);
        }
      }

      nearby_text = nearby.ToString();
      pointer_text = pointer.ToString();
      return line_number;
    }
    // END compute_line_number
  }
}
