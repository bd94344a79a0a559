using UnityEngine;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;

/// <summary>
/// XMLデータテーブルのシングルトン基底
/// Before Initialize, Load fills the table's public array field from the text asset
/// "XML/&lt;class name&gt;". Shape: root element = class name; one child named after the field,
/// holding one element per row named after the row class, each read with XmlSerializer defaults
/// (every public field of the row a child element, enums by name).
///   &lt;Level&gt;&lt;NormaList&gt;&lt;LevelNorma&gt;&lt;ID&gt;1&lt;/ID&gt;&lt;Level&gt;1&lt;/Level&gt;&lt;Exp&gt;20&lt;/Exp&gt;&lt;/LevelNorma&gt;&lt;/NormaList&gt;&lt;/Level&gt;
/// </summary>
public class EL_XMLImportSingleton<T> : EL_Singleton<T>
	where T : EL_XMLImportSingleton<T>
{
	/// <summary>XMLのリソースパス</summary>
	private const string XML_PATH_FORMAT = "XML/{0}";

	protected override void Awake()
	{
		Load();
		base.Awake();
	}

	/// <summary>XMLから配列フィールドを読み込む</summary>
	private void Load()
	{
		TextAsset aAsset = Resources.Load( string.Format( XML_PATH_FORMAT, typeof( T ).Name ), typeof( TextAsset ) ) as TextAsset;
		XmlDocument aDocument = new XmlDocument();
		aDocument.LoadXml( aAsset.text );

		foreach( FieldInfo aField in typeof( T ).GetFields( BindingFlags.Public | BindingFlags.Instance ) )
		{
			// 行ごとに読む（型だけで作るシリアライザは使い回される）
			System.Type aRowType = aField.FieldType.GetElementType();
			XmlSerializer aSerializer = new XmlSerializer( aRowType );
			XmlNodeList aRows = aDocument.DocumentElement[ aField.Name ].SelectNodes( "*" );
			System.Array aArray = System.Array.CreateInstance( aRowType, aRows.Count );
			for( int i = 0; i < aRows.Count; i++ )
			{
				aArray.SetValue( aSerializer.Deserialize( new XmlNodeReader( aRows[ i ] ) ), i );
			}
			aField.SetValue( this, aArray );
		}
	}
}
