/*
 * Registers the WebComboBox control in a Visual Studio 7.1 toolbox when the package is installed,
 * and removes it on uninstall. Both paths start a new automation instance from the ProgID and find
 * the toolbox window by its GUID. They then scan its tabs by name with 1-based indexes and quit
 * that instance at the end. Install adds the tab if it is missing. Uninstall deletes the item,
 * then deletes the tab once a single item remains.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using EnvDTE;

namespace QuameNix.WebControls.WebComboBox
{
	/// <summary>
	/// RunInstaller(true) lets installer tools find this class and call its overrides.
	/// </summary>
	[RunInstaller(true)]
	public class ToolBoxInstaller : Installer
	{
		public ToolBoxInstaller()
		{
			//No Op...
		}

		protected override void OnAfterInstall(IDictionary savedState)
		{
			base.OnAfterInstall (savedState);
			string assemblyPath = Context.Parameters [ "assemblypath" ];
			// Keeps only the folder part of the installed assembly path, so "C:\App\X.dll" becomes
			// "C:\App". The path must contain a backslash.
			string installPath = assemblyPath.Substring( 0, assemblyPath.LastIndexOf( "\\" ) );
			AddItem( "QuameNix", "WebComboBox", installPath + "\\QuameNix.WebControls.WebComboBox.dll" );
		}

		public override void Uninstall(IDictionary savedState)
		{
			base.Uninstall (savedState);
			RemoveItem( "QuameNix", "WebComboBox" );
		}

		private void AddItem( string tabName, string componentName, string componentPath )
		{
			System.Type t = System.Type.GetTypeFromProgID( "VisualStudio.DTE.7.1" );
			DTE vsMaster           = (DTE)System.Activator.CreateInstance( t, true );						
			try
			{
				EnvDTE.Window toolBox = vsMaster.Windows.Item("{B1E99781-AB81-11D0-B683-00AA00A3EE26}");
				ToolBoxTabs tboxTabs = ((ToolBox)toolBox.Object).ToolBoxTabs; 
				int tboxTabIndex;
				ToolBoxTab tboxTab = null;
				for(tboxTabIndex=1; tboxTabIndex<=tboxTabs.Count; tboxTabIndex++)
				{
					tboxTab = tboxTabs.Item(tboxTabIndex);
					if( tboxTab.Name.Equals( tabName ) ) break;
				}
				// The loop only ends with the index above Count when no tab name matched, so this
				// is the case where the tab is created.
				if( tboxTabIndex > tboxTabs.Count )
					tboxTab = tboxTabs.Add( tabName );
			
				toolBox.Visible = true;
				toolBox.DTE.ExecuteCommand("View.PropertiesWindow","");

				tboxTab.Activate();
				tboxTab.ToolBoxItems.Item(1).Select();

				tboxTab.ToolBoxItems.Add(componentName, componentPath, vsToolBoxItemFormat.vsToolBoxItemFormatDotNETComponent );
			}
			finally
			{
				// Closes the environment instance created above, also when a toolbox call throws.
				vsMaster.Quit();
			}
		}

		private void RemoveItem( string tabName, string componentName )
		{
			System.Type t = System.Type.GetTypeFromProgID( "VisualStudio.DTE.7.1" );
			DTE vsMaster           = (DTE)System.Activator.CreateInstance( t, true );						
			try
			{
				EnvDTE.Window toolBox = vsMaster.Windows.Item("{B1E99781-AB81-11D0-B683-00AA00A3EE26}");

				ToolBoxTabs tboxTabs = ((ToolBox)toolBox.Object).ToolBoxTabs; 

				int tboxTabIndex;
				ToolBoxTab tboxTab = null;
				for(tboxTabIndex=1; tboxTabIndex<=tboxTabs.Count; tboxTabIndex++)
				{
					tboxTab = tboxTabs.Item(tboxTabIndex);
					if( tboxTab.Name.Equals( tabName ) ) break;
				}

				// This is the same test inverted: the rest runs only when the tab exists.
				if( tboxTabIndex <= tboxTabs.Count )
				{
					int tboxItemIndex;
					ToolBoxItem tboxItem = null;
					for( tboxItemIndex=1; tboxItemIndex<=tboxTab.ToolBoxItems.Count; tboxItemIndex++ )
					{
						tboxItem = tboxTab.ToolBoxItems.Item(tboxItemIndex);
						if( tboxItem.Name == componentName ) break;
					}
					// Deletes only when the item search stopped on a matching name.
					if(tboxItemIndex <= tboxTab.ToolBoxItems.Count ) tboxItem.Delete();
					if(tboxTab.ToolBoxItems.Count == 1) tboxTab.Delete();
				}
			}
			finally
			{
				vsMaster.Quit();
			}
		}
		
	}
}
