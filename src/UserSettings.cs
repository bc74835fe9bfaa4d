using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

/// Simple class for storing and retrieving user settings in Unity.

/// <summary>
/// This attribute determines that the specific field is written to the settings file and read back
/// from that on the next program startup.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class UserSetting : Attribute
{
}

/// <summary>
/// This static class provides simple static properties via which all user settings can be
/// accessed. All fields marked with the UserSetting attribute are written when the settings are
/// saved to disk.
/// </summary>
/// <example>
/// Add new settings by adding the [UserSetting] attribute above the field:
/// <code>
/// [UserSetting]
/// private static int screenHeight = 0;
/// </code>
/// Please note that the value is automatically transferred according to the data type,
/// so you may use only int, bool and float as your types.
/// </example>
public static class UserSettings
{
	/// <summary>
	/// Runs once before first use and collects every private static field tagged UserSetting. Save
	/// and Load only touch fields in this list, so an untagged field is neither written nor read
	/// back. The exact type comparison means a subclass of the attribute would not count.
	/// </summary>
	static UserSettings()
	{
		fields = new List<FieldInfo>();
		foreach( FieldInfo field in typeof( UserSettings ).GetFields( BindingFlags.NonPublic | BindingFlags.Static ) )
		{
			foreach( object attribute in field.GetCustomAttributes( false ) )
			{
				if( attribute.GetType() == typeof( UserSetting ) )
				{
					fields.Add( field );
					break;
				}
			}
		}
	}

	/// @returns The folder used for storing the user settings
	public static string ApplicationDataFolder()
	{
		// Settings live under the per-user local application data folder. Save creates this path
		// first, so the first-run Save in Load works on a fresh machine.
		return System.Environment.GetFolderPath( System.Environment.SpecialFolder.LocalApplicationData ) + "/Minotec/Unstoppable Gorg/data";
	}

	public static string MacAppStoreCompliantApplicationDataFolder()
	{
		return System.Environment.GetEnvironmentVariable( "HOME" ) + "/Library/Application Support/com.minotec.unstoppablegorgmac/data";
	}

	/// @returns The file storing the user settings
	public static string DataFile()
	{
		return ApplicationDataFolder() + "/Settings.txt";
	}

	public static string MacAppStoreCompliantDataFile()
	{
		return MacAppStoreCompliantApplicationDataFolder() + "/Settings.txt";
	}

	/// <summary>
	/// Components are truncated toward zero when stored, e.g. (1280.7, 720.2) becomes 1280 x 720.
	/// </summary>
	public static Vector2 Resolution
	{
		get { return new Vector2( screenWidth, screenHeight ); }
		set { screenWidth = (int)value.x; screenHeight = (int)value.y; }
	}

	public static int VisualQuality
	{
		get { return visualQuality; }
		set { visualQuality = value; }
	}

	public static bool FullScreen
	{
		get { return fullScreen; }
		set { fullScreen = value; }
	}

	public static float SoundVolume
	{
		get { return soundVolume; }
		set { soundVolume = value; }
	}

	public static float MusicVolume
	{
		get { return musicVolume; }
		set { musicVolume = value; }
	}

	public static bool Subtitles
	{
		get { return subtitles; }
		set { subtitles = value; }
	}

	public static int Language
	{
		get { return language; }
		set { language = value; }
	}

	/// Indicates if the user allows submitting high scores
	public static bool SubmitScores
	{
		get { return submitScores; }
		set { submitScores = value; }
	}

	/// Indicates if the user allows saving game progress to Steam cloud
	public static bool UseSteamCloud
	{
		get { return useSteamCloud; }
		set { useSteamCloud = value; }
	}

	[UserSetting]
	private static int screenWidth = 0;
	[UserSetting]
	private static int screenHeight = 0;
	[UserSetting]
	private static int visualQuality = 3; // Default high
	[UserSetting]
	private static bool fullScreen = false;
	[UserSetting]
	private static float soundVolume = 0.5f;
	[UserSetting]
	private static float musicVolume = 0.5f;
	[UserSetting]
	private static bool subtitles = false;
	[UserSetting]
	private static int language = 0;
	[UserSetting]
	private static bool submitScores = true;
	[UserSetting]
	private static bool useSteamCloud = true;

	/// Saves the settings to the settings file.
	public static void Save()
	{
		// Each tagged field becomes one line of the form "Type name = value", e.g. "Int32
		// screenWidth = 1280" or "Boolean fullScreen = True".
		TextWriter writer = new StringWriter();

		foreach( FieldInfo field in fields )
			WriteField( field.Name, field.GetValue( null ), writer );

		// Ensure application data directory exists
		Directory.CreateDirectory( ApplicationDataFolder() );

		string filename = DataFile();

		// Use filestream, because old (.NET 2.0) implementation did not create folders on the fly
		FileStream fileStream = new FileStream( filename, FileMode.Create, FileAccess.Write );
		byte[] buffer = System.Text.Encoding.UTF8.GetBytes( writer.ToString() );
		fileStream.Write( buffer, 0, buffer.Length );
		fileStream.Close();
		writer.Close();
	}

	private static List<FieldInfo> fields;

	public static void Load()
	{
		string filename = DataFile();

		// Check the existence of settings file
		// If it does not exist, create it. Default values will be saved to it.
		if( !File.Exists( filename ) )
			Save();

		if( File.Exists( filename ) )
		{
			Debug.Log( "Loading settings" );

			// Use filestream, because old (.NET 2.0) implementation did not create folders on the fly
			FileStream fileStream = File.OpenRead( filename );
			// Read may return fewer bytes than asked, so this loops until the file length is read.
			// A zero read ends early and leaves the rest of the buffer as zero bytes.
			byte[] buffer = new byte[fileStream.Length];
			int size = (int)fileStream.Length;
			int offset = 0;
			while( size > 0 )
			{
				int read = fileStream.Read( buffer, offset, size );
				if( read == 0 )
					break; // End of file

				offset += read;
				size -= read;
			}
			fileStream.Close();
			string fileData = System.Text.Encoding.UTF8.GetString( buffer );

			ReadDocument( fileData );
		}
	}

	private static void ReadDocument( string text )
	{
		List<SettingsFileParser.Line> lines = SettingsFileParser.ParseLines( text );
		if( lines != null )
			ParseDocument( lines );
	}

	private static void ParseDocument( List<SettingsFileParser.Line> lines )
	{
		foreach( SettingsFileParser.Line line in lines )
		{
			if( line.lineType != SettingsFileParser.Line.LineType.Assignment )
				continue;

			AssignField( line );
		}
	}

	private static void AssignField( SettingsFileParser.Line line )
	{
		foreach( FieldInfo field in fields )
		{
			// A line is applied only when both its name and its type name match a field. A field
			// whose type changed keeps its default, and unknown names are ignored. A malformed
			// value makes Parse throw, which stops the load with earlier lines already applied.
			if( field.Name == line.name && line.type == field.FieldType.Name )
			{
				if( field.FieldType == typeof( int ) )
					field.SetValue( null, int.Parse( line.value ) );
				else
					if( field.FieldType == typeof( float ) )
					field.SetValue( null, float.Parse( line.value ) );
				else
					if( field.FieldType == typeof( bool ) )
					field.SetValue( null, bool.Parse( line.value ) );

				break;
			}
		}
	}

	/// <summary>
	/// GetType().Name gives the runtime name ("Int32", "Single", "Boolean"). It must equal
	/// FieldType.Name for AssignField to accept the line when loading.
	/// </summary>
	private static void WriteField<T>( string key, T value, TextWriter writer )
	{
		writer.Write( value.GetType().Name );
		writer.Write( " " );
		writer.Write( key );
		writer.Write( " = " );
		writer.Write( value.ToString() );
		writer.Write( "\r\n" );
	}
}
