/*
 * Holds the current display language and a serializable two-language string type. The language
 * starts as Japanese, and nothing in this class changes it. The string type returns the text for
 * the current language and converts implicitly to string.
 */
using UnityEngine;

/// <summary>ローカライズ</summary>
public class Localize
{
	/// <summary>言語</summary>
	public enum Language
	{
		/// <summary>日本語</summary>
		JAPANESE,
		/// <summary>英語</summary>
		ENGLISH,
	}
	
	/// <summary>言語取得</summary>
	public static Language GetLanguage()
	{
		return sLanguage;
	}
	
	private static Language sLanguage = Language.JAPANESE;
	
	/// <summary>言語切り替え文字列</summary>
	[System.Serializable]
	public class String
	{
		/// <summary>日本語</summary>
		public string	Japanese;
		/// <summary>英語</summary>
		public string	English;
		
		/// <summary>指定言語の文字列を取得する</summary>
		public string Get()
		{
			// Stays null for a language with no case below.
			string aString = null;
			switch( Localize.GetLanguage() )
			{
			case Localize.Language.JAPANESE:
				aString = Japanese;
				break;
			case Localize.Language.ENGLISH:
				aString = English;
				break;
			}
			return aString;
		}
		
		/// <summary>暗黙的にstringへ</summary>
		public static implicit operator string( String iValue )
		{
			// A null Localize.String throws here rather than converting to null.
			return iValue.Get();
		}
	}
}
