/*
 * Keeps a fixed static table of keyword names and ranks them against a possibly misspelled input
 * to offer completions and spelling suggestions. The static constructor fills s_KeywordData once.
 * ScoreCandidate scores one keyword by comparing characters position by position and by checking
 * whether one string contains the other. ScoreCandidates scores every keyword, and SuggestKeywords
 * drops scores under 0.5 when filtering and sorts the rest best first. The other public methods
 * only format that sorted list as a single name, a comma list, a tab-separated error record or
 * scored descriptions.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace Efi
{ /*
 *  This is an internal API oracle class which resides here as a kind of
 *  convenience.   All it is intended to provide is a list of known keywords
 *  for use with completion hints / spelling suggestions provided by the API.
*/

public class KeywordOracle{
/// <summary>
/// Shared by every lookup and scoring call; its order is the order in which ties reach the sort.
/// </summary>
protected static List<Keyword> s_KeywordData;

static KeywordOracle()
{
// Each keyword carries a "minimum number of arguments" and a "maximum number of arguments";
// presently these two fields are not examined.

s_KeywordData = new List<Keyword>();

s_KeywordData.Add(new Keyword("assume", 0, -1));
s_KeywordData.Add(new Keyword("cauchy", 0, 0));
s_KeywordData.Add(new Keyword("coeffs", 0, 2));
s_KeywordData.Add(new Keyword("collect", 0, -1));
s_KeywordData.Add(new Keyword("combine", 0, -1));
s_KeywordData.Add(new Keyword("complex", 0, 0));
s_KeywordData.Add(new Keyword("confrac", 0, 3));
s_KeywordData.Add(new Keyword("convert", 0, -1));
s_KeywordData.Add(new Keyword("expand", 0, 0));
s_KeywordData.Add(new Keyword("explicit", 0, -1));
s_KeywordData.Add(new Keyword("factor", 0, -1));
s_KeywordData.Add(new Keyword("float", 0, 1));
s_KeywordData.Add(new Keyword("fourier", 0, 2));
s_KeywordData.Add(new Keyword("fully", 0, 0));
s_KeywordData.Add(new Keyword("invfourier", 0, 2));
s_KeywordData.Add(new Keyword("invlaplace", 0, 2));
s_KeywordData.Add(new Keyword("invztrans", 0, 2));
s_KeywordData.Add(new Keyword("laplace", 0, 2));
s_KeywordData.Add(new Keyword("parfrac", 0, -1));
s_KeywordData.Add(new Keyword("polynomial", 0, -1));
s_KeywordData.Add(new Keyword("raw", 0, 0)); 
s_KeywordData.Add(new Keyword("rectangular", 0, 0));
s_KeywordData.Add(new Keyword("rewrite", 1, 1));
s_KeywordData.Add(new Keyword("series", 0, -1));
s_KeywordData.Add(new Keyword("solve", 0, -1)); 
s_KeywordData.Add(new Keyword("substitute", 0, -1));
s_KeywordData.Add(new Keyword("simplify", 0, -1));
s_KeywordData.Add(new Keyword("using", 0, -1));
s_KeywordData.Add(new Keyword("ztrans", 0, 2));


}
    public enum Filtration { Unfiltered=0, Filtered=1 }
    public enum Verbosity { Quiet=0, Verbose=1 }

public class Keyword {

    public string Name;
    public int MinArgs;
    public int MaxArgs;

    public Keyword(string name, int minargs, int maxargs)
    {
    Name=name;
    MinArgs=minargs;
    MaxArgs=maxargs;
    }
 }


public class KeywordSuggestion {

    public string Name;
    public double Score;

    public KeywordSuggestion(string name, double score)
    {
    Name=name;
    Score=score;
    }

    public override string ToString()
    {
    return(Name);
    }

    public string Description {
      get {
          // The score is shown as a floored percentage, so 0.583 gives "factor (58%)".
          return String.Format("{0} ({1}%)", Name, Math.Floor(Score*100));
      }
    }

}


protected static void AddKeyword(string name, int minargs, int maxargs)
{
   s_KeywordData.Add(new Keyword(name, minargs, maxargs)); 
}


 /// <summary>
 /// Marshals the bool as a single byte for unmanaged callers.
 /// </summary>
 [return:MarshalAs( UnmanagedType.U1)]
public static bool  FindKeyword(string user_input)
{
    // Linear, case-sensitive exact match; a near miss such as "Solve" returns false.
    foreach( Keyword o in s_KeywordData)
      if(o.Name==user_input){
        return (true);
      }

    return (false);
}

[return:MarshalAs(UnmanagedType.U1)]
protected static bool  MatchChar(char ch, string str, int i)
{
  // The bounds check lets ScoreCandidate probe one position either side without range errors; any
  // index outside the string simply counts as no match.
  if ((0 <= i && i < str.Length && str[i]==ch)) {
    return (true);
  }
  return (false);
}

protected static double ScoreCandidate(string user_input, string model)
{
  // Worked example, input "fator" against "factor": f and a match in place (+1 each), c matches
  // nowhere, t matches one place back (+0.5), o and r each match one place back (+0.5 each),
  // giving 3.5 of 6 = 0.583. Neither string contains the other, so that is the final score and it
  // passes the 0.5 filter.
  double disjoint_score = 0.0D;
  int i = 1;
  double substring_score = 0.0D;
  int model_pos = 0;
  char ch;

  // check for a disjoint match (characters in same sequence, allowing an offset of one)
  if ((0 < model.Length)) {
    do {
      // i runs from 1 to model.Length, so i-1 is the current model index and i-2 and i are its
      // neighbours in the input.
      ch = model[i-1];
      if (MatchChar(ch, user_input, i - 1)) {
        disjoint_score = (disjoint_score + 1.0D);
      } else {
        if (MatchChar(ch, user_input, i - 2)) {
          disjoint_score = (disjoint_score + 0.5D);
        } else {
          if (MatchChar(ch, user_input, i)) {
            disjoint_score = (disjoint_score + 0.5D);
          }
        }
      }
      i = (i + 1);
    } while (((i-1) < model.Length));
  }
    
  // a substring match that starts at index 0 of the containing string and covers
  // at most 75% of it earns a bonus
  if (user_input.Length>=3) {
    double bonus = 0.0D;
    model_pos = model.IndexOf(user_input);
    if ((model_pos>=0)) {
      if ((model_pos==0)) { // was there a match at index 0 of the model? 
        // Example, "simp" in "simplify": found at 0, and 4 <= floor(0.75*8) = 6, so 4/8 + 0.25 =
        // 0.75. This beats its character score of 4/8 = 0.5.
        if ((user_input.Length <= ((double)(((int)Math.Floor(0.75D*model.Length )))))) {
          bonus = 0.25D;            
        }
      }
      substring_score = ((user_input.Length / (double)model.Length) + bonus);
    } else {
      model_pos = user_input.IndexOf(model);
      if ((model_pos>=0)) {
        if ((model_pos==0)) { // was there a match at index 0 of the user input? 
          if ((model.Length <= ((double)(((int)Math.Floor(0.75D*user_input.Length)))))) {
            bonus = 0.25D;
          }
        }
        substring_score = ((model.Length / (double)user_input.Length) + bonus);
      }
    }
  }

  // The character total is divided by the keyword length, so extra input characters are not
  // penalised there but only in the containment ratio.
  return (Math.Max(substring_score, disjoint_score/model.Length));
}


protected static IList<KeywordSuggestion> ScoreCandidates(string user_input)
{
List<KeywordSuggestion> results = new List<KeywordSuggestion>();
Keyword d;

  foreach( Keyword kw in s_KeywordData) {
  d = kw;
  results.Add(new KeywordSuggestion(d.Name, ScoreCandidate(user_input, d.Name)));
  }

return(results);
}

public static KeywordSuggestion SuggestKeyword(string user_input)
{
IList<KeywordSuggestion> suggestions = SuggestKeywords(user_input,Filtration.Filtered);

  if( suggestions.Count == 0)
     return null; // hopefully handled upstream

return(suggestions[0]);
}

/// <summary>
/// Orders higher scores first; List.Sort is not stable, so keywords with equal scores may come back
/// in any order.
/// </summary>
protected static int KeywordScoreComparison(KeywordSuggestion suggestion1, KeywordSuggestion suggestion2)
{
  double d1 = suggestion1.Score;
  double d2 = suggestion2.Score;
  if ((d1 > d2)) {
    return -1;
  }
  else {
    if ((d1 == d2)) {
      return 0;
    }
    else {
      return 1;
    }
  }
}

public static IList<KeywordSuggestion> SuggestKeywords(string user_input, Filtration filtration)
{
List<KeywordSuggestion> results = new List<KeywordSuggestion>();

IList<KeywordSuggestion> tempSuggestions = ScoreCandidates(user_input);

  foreach( KeywordSuggestion suggestion in tempSuggestions ){

    // A filtered list omits keywords scoring under 0.5, so it can be empty.
    if( filtration==Filtration.Filtered && suggestion.Score < 0.5 ) continue;

    results.Add(suggestion);
  }

  Comparison<KeywordSuggestion> comparison_method = new Comparison<KeywordSuggestion>(KeywordScoreComparison);

  results.Sort(comparison_method);
return(results);
}

public static IList<KeywordSuggestion> SuggestKeywords(string user_input)
{
  return (SuggestKeywords(user_input,Filtration.Filtered));
}

public static string SuggestKeywordString(string user_input)
{
IList<KeywordSuggestion> suggestions= SuggestKeywords(user_input,Filtration.Filtered);

  if( suggestions.Count == 0)
     return null; // hopefully handled upstream

return(suggestions[0].Name);
}

// Get a CSV of all suggestions (now 'filtered') based on scoring.        
public static string SuggestKeywordStringList(string user_input)
{
IList<KeywordSuggestion> suggestions = SuggestKeywords(user_input,Filtration.Filtered);

  if( suggestions.Count == 0)
     return "none";

  StringBuilder builder = new StringBuilder();
  bool first = true;

  foreach( KeywordSuggestion suggestion in suggestions ){

    if( ! first )
      builder.Append(",");

    builder.Append( suggestion.Name);
    first=false;
  }

return(builder.ToString());
}

public static string SuggestKeywordError(string user_input)
{
  // A leading "mc_" is removed before scoring, and the stripped text is what the result reports.
  if( user_input.StartsWith("mc_") )
    user_input = user_input.Substring( 3); 

IList<KeywordSuggestion> suggestions = SuggestKeywords(user_input,Filtration.Filtered);

int cnt = suggestions.Count;

// Up to three suggestions each get their own tab-separated field under a count-specific tag. Each
// is formatted through ToString, which gives just the name.
switch( cnt ){

case 0:
  return ( String.Format("bad_keyword_no_suggestions\t{0}",user_input));


case 1:
  return ( String.Format("bad_keyword_one_suggestion\t{0}\t{1}",user_input,suggestions[0]));

case 2:
  return ( String.Format("bad_keyword_two_suggestions\t{0}\t{1}\t{2}",user_input,suggestions[0],suggestions[1]));

case 3:
  return ( String.Format("bad_keyword_three_suggestions\t{0}\t{1}\t{2}\t{3}",user_input,suggestions[0],suggestions[1],suggestions[2]));

}


  // Four or more suggestions are joined with commas into one field after the input.
  StringBuilder builder = new StringBuilder();
  bool first = true;

  foreach( KeywordSuggestion suggestion in suggestions ){

    if( ! first )
      builder.Append(",");

   builder.Append(suggestion.Name);
   first=false;
  }

return(String.Format("bad_keyword_several_suggestions\t{0}\t{1}",user_input,builder.ToString()));
}

 // Get a CSV of all suggestions based on scoring.        
public static string SuggestKeywordDescriptionList(string user_input, Filtration filtration, Verbosity verbosity)
{
  // With Unfiltered, every keyword is listed, including ones scoring 0, so "none" appears only
  // when filtering removed them all.
  IList<KeywordSuggestion> suggestions = SuggestKeywords(user_input, filtration);

  if (suggestions.Count == 0) {
    return "none";
  }

  StringBuilder builder = new StringBuilder();
  bool first = true;
  string description;
  string result_string;

  foreach (KeywordSuggestion suggestion in suggestions) {
    if (!first) {
      builder.Append(",");
    }
    if (verbosity == Verbosity.Verbose) {
      // Verbose adds the floored percentage from Description to each entry.
      description = suggestion.Description;
    } else {
      description = suggestion.Name;
    }
    result_string = description;
    builder.Append(result_string);
    first = false;
  }
  return (builder.ToString());
}

public static IList<string> SuggestKeywordStrings(string user_input)
{
  List<string> results = new List<string>();


  foreach ( KeywordSuggestion suggestion in SuggestKeywords(user_input, Filtration.Filtered) ) {

  results.Add(suggestion.Name);
  }

return(results);
}

}; // end class


} // ~namespace Efi
