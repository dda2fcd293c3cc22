/*
 * Masks listed words in text with asterisks. The constructor loads the word list from
 * Profanity.json, and each word becomes a case-insensitive whole-word regex in which * stands for
 * any run of letters or digits. Matching runs on a copy where leet characters are swapped for
 * letters, while the masking is written into the original text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

using SLinq;
using UnityEngine;


public class ProfanityFilter 
{
  const string CONFIG_NAME = "Profanity.json";

  private Regex[] badPatterns;

  private static Dictionary<char, char> l33tDictonary = new Dictionary<char, char>()
  {
    { '3', 'e' },
    { '@', 'a' },
		{ '!', 'i' },
		{ '4', 'a' },
		{ '1', 'i' },
		{ '7', 't' },
		{ '0', 'o' },
		{ '5', 's' },      
    { '$', 's' }  
  };

  public ProfanityFilter()
  {
    LoadConfiguration();
  }

  public string FilterInput(string input)
  {
    StringBuilder sb = new StringBuilder(input);
    input = ToNonL33t(input);

    foreach( Regex bad in badPatterns )
    {
      MatchCollection m = bad.Matches( input );

      foreach( Match badMatch in m )
      {
        // Leet swaps replace one character with one, so match positions in the converted text line
        // up with the original; e.g. "h3ll0" matches as "hello" and becomes "*****".
        sb.Remove( badMatch.Index, badMatch.Length );
        sb.Insert( badMatch.Index, new string( '*', badMatch.Length ) );
      }
    }

    return sb.ToString();
  }

  private bool LoadConfiguration() 
  {
    if( badPatterns == null )
    {
      var configDataManager = Sticky.Utils.Services.ServiceLocator.Instance.Get<Sticky.Utils.Config.ConfigDataManager>();
      string jsonText = configDataManager.GetJSONStringForFileName( CONFIG_NAME );
      
      try
      {
        // The file's data field holds the word list as a nested JSON string, which is decoded a
        // second time.
        Hashtable table = (Hashtable)Sticky.Utils.JSON.JsonDecode( jsonText );
        string data = table["data"].ToString();
        ParseFilter( data );
      }
      catch( System.Exception e )
      {
        Debug.LogError( "[NarrativeCutscenePlayer] Could not parse Profanity.json exception: " + e + " json: " + jsonText );
      }
    }
    
    return badPatterns != null;
  }

  private void ParseFilter( string json ) 
  {
    // parse our json
    var parsedMap = Sticky.Utils.JSON.JsonDecode( json ) as Hashtable;
    // Regex special characters in each word are escaped first; * is not in that set, so it
    // survives and is then widened to [\w\d]*.
    string[] words = ( parsedMap["words"] as System.Collections.ArrayList )
      .Cast<string>()
      .Select( s => new Regex( @"[\-\[\]\/\{\}\(\)\+\?\.\\\^\$\|]" ).Replace( s, @"\$&" ).Replace( "*", @"[\w\d]*" ) )
      .ToArray();

    badPatterns = words
      .Select( word => new Regex( string.Format( @"\b{0}\b", word ), RegexOptions.IgnoreCase ) )
      .ToArray();
  }

  private static string ToNonL33t( string input ) 
  {
    foreach( KeyValuePair<char, char> pair in l33tDictonary )
    {
      input = input.Replace( pair.Key, pair.Value );
    }

    return input;
  }
}
