/*
 * Process-wide static storage for the main window, application data, base info, application path,
 * form name and file name, read and written through static properties. All fields start null
 * except fileName, which starts as an empty string. DialogZoomManager reads MainWindow from here.
 */
using CoreInfo;
using System.Windows;
using System.Windows.Controls;

namespace CoreSharedResources
{
	public class ApplicationRoot
	{
		static Window		mainWindow;
		static AppData		appData;
		static BasInfo		basInfo;
		static string		applicationPath;
		static string		formName;
		static string		fileName = "";

		public static Window MainWindow
		{
			get { return mainWindow; }
			set { mainWindow = value; }
		}

		public static AppData AppData
		{
			get { return appData; }
			set { appData = value; }
		}

		public static BasInfo BasInfo
		{
			get { return basInfo; }
			set { basInfo = value; }
		}

		public static string ApplicationPath
		{
			get { return applicationPath; }
			set { applicationPath = value; }
		}

		public static string FormName
		{
			get { return formName; }
			set { formName = value; }
		}

		public static string FileName
		{
			get { return fileName; }
			set { fileName = value; }
		}
	}
}
