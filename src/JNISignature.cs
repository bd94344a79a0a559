using UnityEngine;

/// <summary>androidjavaメソッドのsignatureを作るクラス</summary>
public class JNISignature
{
	/// <summary>
	/// JNI type codes: a single letter for a primitive, and L...; for a class reference.
	/// </summary>
	public const string VOID	= "V";
	public const string BOOL	= "Z";
	public const string BYTE	= "B";
	public const string CHAR	= "C";
	public const string SHORT	= "S";
	public const string INT		= "I";
	public const string LONG	= "J";
	public const string FLOAT	= "F";
	public const string DOUBLE	= "D";
	public const string STRING	= "Ljava/lang/String;";

	/// <summary>
	/// The class name is given in slash form, for example "java/lang/String", which becomes
	/// "Ljava/lang/String;".
	/// </summary>
	private const string CLASS		= "L{0};";
	private const string ARRAY		= "[{0}";
	private const string FUNCTION	= "({0}){1}";
	
	public static string Class(string iClassName)
	{
		return string.Format(CLASS, iClassName);
	}

	/// <summary>
	/// java側に渡す配列型のsignature作成
	/// javaシグネチャで配列はサイズを指定しないので
	/// 要素の型を一つ指定してあげればいい
	/// 例:java:char[] の場合
	///    Signature.Array( Signature.CHAR ) 単に[]をつけてるだけです
	/// </summary>
	public static string Array(string iSignature)
	{
		return string.Format(ARRAY, iSignature);
	}
	
	/// <summary>
	/// androidのjavaメソッドのSignature作成
	/// 例:
	/// void func1() に対応するシグネチャ → "()V"
	/// void func2( int p1 ) に対応するシグネチャ → "(I)V"
	/// int func3( char[] p1 , boolean p2) に対応するシグネチャ→ "([CZ)I"
	/// String func4( boolean p1 ) に対応するシグネチャ→"(Z)Ljava/lang/String;"
	///■定数
	///int型配列 = JNISignature.Array( JNISignature.INT )
	/// </summary>
	/// <param name="iReturn">戻り値の型シグネチャ</param>
	/// <param name="iArguments">型シグネチャ一覧</param>
	public static string Function(string iReturn, params string[] iArguments)
	{
		// Arguments are joined with no separator, as JNI requires: (INT, BOOL) gives "IZ", and no
		// arguments gives "()".
		string arguments = string.Empty;
		for(int i = 0; i < iArguments.Length; ++i)
		{
			arguments += iArguments[i];
		}
		return string.Format(FUNCTION, arguments, iReturn);
	}
}
