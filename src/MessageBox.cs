/*
 * Shows a native OK/Cancel message box through the MessageBox plugin library and returns the
 * plugin's boolean result for the given text.
 */
using System.Runtime.InteropServices;
using UnityEngine;

public class MessageBox : MonoBehaviour {
	
    class Plugin {
		[DllImport ("MessageBox")]
		public static extern bool MessageBoxOkCancel(string text);
	}

	public static bool ShowOkCancel(string text)
	{
		return Plugin.MessageBoxOkCancel(text);
	}
	public static bool ShowOkCancel(string text, string okText, string cancelText)
	{
		return Plugin.MessageBoxOkCancel(text);
	}
}
