/*
 * Adds an import line for a namespace chosen by ManagerComponent to the add-in module of a C# or
 * Visual Basic project through the EnvDTE automation model. The project-level overload finds a
 * file named AddinModule.cs or AddinModule.vb among the project's items. The item-level overload
 * takes the language from the containing project's kind and the namespace from the component. The
 * code-element overload scans the file's top-level code elements and inserts text after the last
 * import. Other project kinds stop the work or insert nothing.
 */
using System;
using System.Globalization;
using System.Diagnostics;
using ObroVik.Projects.Common;
using EnvDTE;

namespace ObroVik.Design
{
	#region ImportManager
	// This class provides capabilities of modifying
	// header source code files to import necessary references
	// prior to adding plugin event wrapping wrapper declarations
    internal class ImportManager
    {
        /// <summary>
        /// Project kind GUIDs, written in upper case to match the upper-cased Project.Kind.
        /// </summary>
        private class NativeMethods
        {
            //Project kinds
            public const string CSharpProjectKind = "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}";
            public const string VBProjectKind = "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}";
            public const string VCProjectKind = "{8BC9CEB8-8B4A-11D0-8D11-00A0C91BC942}";
            public const string JSharpProjectKind = "{E6FDF86B-F3D1-11D4-8576-0002A516ECE8}";
            public const string ChromeProjectKind = "{656346D9-4656-40DA-A068-22D5425D4639}";
        }
		#region ImportManager.OBDELIXProjectLang

		// this enumeration provides kinds of projects
		// it is used by ImportManager in AddImportSection methods
		private enum OBDELIXProjectLang
		{
			Unknown = 0,
			CSharp = 1,
			VB = 2,
			CPP = 3,
			JSharp = 4,
			Chrome = 5
		}
		#endregion
		
		#region ImportManager.ManagerComponent
		internal enum ManagerComponent
		{
			Unknown = 0, 	
			Outlook = 1,
			Excel = 2,
			Word = 3,
			PowerPoint = 4
		}
		#endregion
		
		/// <summary>
		/// Invariant culture keeps the case-insensitive name comparisons independent of the user's
		/// locale.
		/// </summary>
		private static CultureInfo OBDELIXCultureInfo = CultureInfo.InvariantCulture;
		#region ImportManager.Methods

		/// <summary>
		/// Returns at once on a null item. Unknown matches no case and changes nothing; Excel, for
		/// example, adds ObroVik.XL.
		/// </summary>
		public static void AddImportSection(EnvDTE.ProjectItem addinModuleItem, ManagerComponent mngrComponent)
		{
			if (addinModuleItem == null)
				return;
			OBDELIXProjectLang codeLanguage = GetProjectKind(addinModuleItem);

			if (addinModuleItem != null)
			{
                switch (mngrComponent)
                {
                    case ManagerComponent.Outlook:
                        AddImportSection(addinModuleItem.FileCodeModel.CodeElements, codeLanguage,
                          "ObroVik.OL");
                        break;
                    case ManagerComponent.Excel:
                        AddImportSection(addinModuleItem.FileCodeModel.CodeElements, codeLanguage,
                          "ObroVik.XL");
                        break;
                    case ManagerComponent.Word:
                        AddImportSection(addinModuleItem.FileCodeModel.CodeElements, codeLanguage,
                          "ObroVik.WD");
                        break;
                    case ManagerComponent.PowerPoint:
                        AddImportSection(addinModuleItem.FileCodeModel.CodeElements, codeLanguage,
                          "ObroVik.PP");
                        break;
                }
			}
			else
			{
				Trace.WriteLine("The 'AddinModule' item doesn't exist in the project.");
			}
		}

        private static bool CompareOBDELIXStrings(string str1, string str2)
        {
            // Case-insensitive, so "addinmodule.CS" matches "AddinModule.cs".
            if (string.Compare(str1, str2, true, OBDELIXCultureInfo) == 0)
                return true;
            return false;
        }
		private static OBDELIXProjectLang GetProjectKind(EnvDTE.ProjectItem projectItem)
		{
			EnvDTE.Project project = projectItem.ContainingProject;
			return GetProjectKind(project);
		}
		/// <summary>
		/// Gives Unknown for a null project and for any kind other than the C# and VB constants.
		/// </summary>
		private static OBDELIXProjectLang GetProjectKind(EnvDTE.Project project)
		{
			OBDELIXProjectLang ret = OBDELIXProjectLang.Unknown;

			if (project != null)
			{
				switch(project.Kind.ToUpper())
				{
					case NativeMethods.CSharpProjectKind:
						ret = OBDELIXProjectLang.CSharp;
						break;
					case NativeMethods.VBProjectKind:
						ret = OBDELIXProjectLang.VB;
						break;
				}
			}

			return ret;
		}

		/// <summary>
		/// Scans the file's top-level code elements until it finds an import that already names
		/// the namespace. A new one goes after the last import statement, and nothing is added when
		/// the file has no imports.
		/// </summary>
		private static void AddImportSection(EnvDTE.CodeElements collection, 
			OBDELIXProjectLang lang, string Import)
		{
			// EnvDTE collections are 1-based, so the counter is advanced before each Item call and
			// runs from 1 to Count.
			int i = 0;
			EnvDTE.CodeElement lastUsingStatementElement = null;
			EnvDTE.CodeElement foundUsingStatementElement = null;
			bool found = false;

			//collection contains elements that are allowed to
			//be just above the first namespace declaration
			//only using statements
			while (i < collection.Count && foundUsingStatementElement == null)
			{
                i++;

				// Elements that are not imports are skipped, so after a full scan
				// lastUsingStatementElement holds the last import seen.
				if (collection.Item(i).Kind == vsCMElement.vsCMElementImportStmt)
				{
					//surely the last one at this position
					lastUsingStatementElement = collection.Item(i);
					
					if (lastUsingStatementElement.Kind == vsCMElement.vsCMElementImportStmt)
					{
						EnvDTE.TextPoint elementStartPoint = null;
						EnvDTE.TextPoint elementEndPoint = null;
						elementStartPoint = lastUsingStatementElement.StartPoint;
						elementEndPoint = lastUsingStatementElement.EndPoint;
						
						EnvDTE.EditPoint statementBegin = 
							elementStartPoint.CreateEditPoint();
						string statement = 
							statementBegin.GetText(elementEndPoint);
						
						// A name in the statement must equal the namespace exactly, so an
						// import of a longer namespace starting with the same text does not count.
						string[] statementParts = statement.Split(
							new char[] { ' ', '\t', '\r', '\n', '=', ',', ':', ';' }, StringSplitOptions.RemoveEmptyEntries);
						// Example: "using OL = ObroVik.OL;" splits into using, OL and ObroVik.OL,
						// which contains "ObroVik.OL", so the scan stops and nothing is added.
						if (Array.IndexOf(statementParts, Import) >= 0)
						{
							found = true;
							break;
						}
					}
				}
			}
			// Nothing is inserted when the namespace is present or when there is no import to
			// anchor to.
			if (found == false && lastUsingStatementElement != null) 
			{
				EnvDTE.TextPoint elementEndPoint = 
					lastUsingStatementElement.EndPoint;
                
				EnvDTE.EditPoint insertionPoint = 
					elementEndPoint.CreateEditPoint();
				
				switch(lang)
				{
					case OBDELIXProjectLang.CSharp:
						// The leading line break puts the new statement on its own line right
						// after the last import.
						insertionPoint.Insert(String.Format("\r\nusing {0};", Import));
						break;
					case OBDELIXProjectLang.VB:
						insertionPoint.Insert(String.Format("\r\nImports {0}", Import));
						break;
				}
				
				// Lets the editor reformat the range between the edit point and the old last
				// import's end.
				insertionPoint.SmartFormat(elementEndPoint);
			}
		}
		
		private static EnvDTE.ProjectItem GetAddinModuleItem(EnvDTE.Project currentProject)
		{
			OBDELIXProjectLang projectLang = GetProjectKind(currentProject);
			string moduleName = string.Empty;
			switch(projectLang)
			{
				case OBDELIXProjectLang.CSharp:
					moduleName = "AddinModule.cs";
					break;
				case OBDELIXProjectLang.VB:
					moduleName = "AddinModule.vb";
					break;
				default:
					return null;
			}

            EnvDTE.ProjectItem foundAddinModuleItem = null;

            // Searches top-level items and their direct children only; the first name match wins.
            for (int i = 1; i <= currentProject.ProjectItems.Count; i++)
			    {
				    EnvDTE.ProjectItem item = currentProject.ProjectItems.Item(i);
				    if (CompareOBDELIXStrings(item.Name, moduleName) == true)
				    {
					    foundAddinModuleItem = item;
					    break;
				    }
				    else if (item.ProjectItems.Count > 0)
				    {
					    for (int j = 1; j <= item.ProjectItems.Count; j++)
					    {
						    if(CompareOBDELIXStrings(item.ProjectItems.Item(j).Name, moduleName) == true)
						    {
							    foundAddinModuleItem = item.ProjectItems.Item(j);
							    // Pushing i past Count ends the outer loop after the inner break,
							    // so no later item replaces the match.
							    i = currentProject.ProjectItems.Count + 1;
							    break;
						    }
					    }
				    }
			    }

			if (foundAddinModuleItem != null)
			{
				return foundAddinModuleItem;
			}
			else
			{
				Trace.WriteLine("The 'AddinModule' item doesn't exist in the project.");
			}

			return null;
		}
		
		private static void AddImportSection(EnvDTE.Project currentProject, ManagerComponent mngrComponent)
		{
			// Languages other than C# and VB return before any search.
			OBDELIXProjectLang projectLang = GetProjectKind(currentProject);
			string moduleName = string.Empty;
			switch(projectLang)
			{
					case OBDELIXProjectLang.CSharp:
						moduleName = "AddinModule.cs";
						break;
					case OBDELIXProjectLang.VB:
						moduleName = "AddinModule.vb";
						break;
					default:
						return;
			}

            EnvDTE.ProjectItem foundAddinModuleItem = null;

            for (int i = 1; i <= currentProject.ProjectItems.Count; i++)
			    {
				    EnvDTE.ProjectItem item = currentProject.ProjectItems.Item(i);
				    if (CompareOBDELIXStrings(item.Name, moduleName) == true)
				    {
					    foundAddinModuleItem = item;
					    break;
				    }
				    else if (item.ProjectItems.Count > 0)
				    {
					    for (int j = 1; j <= item.ProjectItems.Count; j++)
					    {
						    if(CompareOBDELIXStrings(item.ProjectItems.Item(j).Name, moduleName) == true)
						    {
							    foundAddinModuleItem = item.ProjectItems.Item(j);
							    i = currentProject.ProjectItems.Count + 1;
							    break;
						    }
					    }
				    }
			    }
			
			if (foundAddinModuleItem != null)
			{
				// The found file goes to the item-level overload, which reads the language again
				// from its containing project.
				AddImportSection(foundAddinModuleItem, mngrComponent);
			}
			else
			{
				Trace.WriteLine("The 'AddinModule' item doesn't exist in the project.");
			}
		}

		#endregion
	}
	#endregion
}
