/*
 * Collects the full paths of the projects open in the development-environment instance hosting the
 * current process. It finds that instance's automation object through the COM Running Object
 * Table. The constructor does all the work: init calls GetMSDEVFromGIT, which enumerates the
 * table's monikers and keeps the object whose display name starts with the given prefix and ends
 * with ":" plus this process id. init then copies each project's "FullPath" property value into
 * FullPathList. If nothing matches, the list stays empty.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Collections;
using EnvDTE;
namespace QuameNix.WebControls
{
	public class DesignTimeHelper
	{
		[DllImport( "ole32.dll" )]
		private static extern int GetRunningObjectTable( int reserved, out UCOMIRunningObjectTable prot );
		[DllImport( "ole32.dll" )]
		private static extern int CreateBindCtx( int reserved, out UCOMIBindCtx ppbc );

		private DTE _oDTE = null;

		public DesignTimeHelper()
		{
			init();
		}

		~DesignTimeHelper()
		{
			_oDTE = null;
		}

		private ArrayList fullPathList = new ArrayList();
		public ArrayList FullPathList
		{
			get
			{
				return fullPathList;
			}
		}


		private void GetMSDEVFromGIT( string left, string right )
		{
			try
			{
				int FetchedCt;
				UCOMIRunningObjectTable oRunningObjectTable;
				GetRunningObjectTable( 0, out oRunningObjectTable );
				UCOMIEnumMoniker oDisplayNames;
				oRunningObjectTable.EnumRunning( out oDisplayNames );
				oDisplayNames.Reset();
				UCOMIBindCtx oBindCtx;
				string strDispName;
				object oObject;
				UCOMIMoniker[] prgelt = new UCOMIMoniker[1];
				// Next returns 0 while it fetched a moniker. If several display names match, the
				// last one assigned to _oDTE wins.
				while( oDisplayNames.Next( 1, prgelt, out FetchedCt ) == 0 )
				{
					CreateBindCtx( 0, out oBindCtx );
					prgelt[0].GetDisplayName( oBindCtx, null, out strDispName );
					// The right part is ":" and the current process id, so only the IDE instance
					// hosting this designer matches, not other open instances.
					if( strDispName.StartsWith( left ) && strDispName.EndsWith( right ) )
					{
						oRunningObjectTable.GetObject( prgelt[0], out oObject );
						_oDTE = (DTE)oObject;
					}
				}
			}
			catch( Exception ex )
			{
				throw ex;
			}
		}
		private void init()
		{
			// Passes ":" and the process id as a decimal string to match the end of the display name.
			GetMSDEVFromGIT( "!VisualStudio.DTE.7", ":" + System.Diagnostics.Process.GetCurrentProcess().Id.ToString() );
			if( this._oDTE != null )
			{
				EnvDTE.Projects projects = _oDTE.Solution.Projects;
				foreach( EnvDTE.Project proj in projects )
				{
					EnvDTE.Properties properties = proj.Properties;
					if( properties != null )
					{
						// The automation Properties collection is indexed from 1, hence the loop
						// bounds.
						for( int i = 1; i <= properties.Count; i++ )
						{
							if( properties.Item( i ).Name == "FullPath" &&
								properties.Item( i ).Value != null )
							{
								fullPathList.Add( properties.Item( i ).Value.ToString() );
							}
						}
					}
				}
			}
		}
	}
}
