/*
 * Shows a dialog listing ten host applications with the runtime version each one's .exe.config
 * names, and writes the user's choices back into those files. RunHostConfig fills each row through
 * GetConfiguration, which reads the config beside the host's executable. After OK it passes the
 * same rows, ids and file names to SetConfiguration. SetConfiguration edits the startup section of
 * the config in each directory GetInstalledHostDirectories returns. It saves through UpdateConfig,
 * or through CreateNewConfig when there is no usable file. A row's second cell carries the state:
 * "Default", "Not Installed" or a version string.
 */
using System.IO;
using System.Xml;
using System.ComponentModel.Design;
using System.Windows.Forms;
using ObroVik.Projects.Common;

namespace ObroVik.Design
{
	#region HostConfig
	internal class HostConfig
	{
		#region HostConfig.ctors
		public HostConfig()
		{
		}
		#endregion
		
		/// <summary>
		/// Sets the second cell to "Not Installed" when the host check fails, otherwise to
		/// "Default". The scan may then replace that with the first non-empty version attribute on
		/// a SUPPORTEDRUNTIME or REQUIREDRUNTIME element, names as judged by CompareOBDELIXStrings.
		/// The item is returned so the call can wrap Items.Add.
		/// </summary>
		private static ObroVik.Design.OBDELIXListViewItem GetConfiguration(ObroVik.Design.OBDELIXListViewItem item, string id, string configName)
		{
			string exePath = string.Empty;
			if (ObroVik.Projects.Common.Utilities.IsValidHostInstalled(id, ref exePath))
			{
				item.SubItems[1].Text = "Default";
				string configFilePath = Path.Combine(Path.GetDirectoryName(exePath), configName);
				if (File.Exists(configFilePath))
				{
					XmlTextReader reader = null;
					// Parse errors end the scan silently, leaving the cell at "Default".
					try
					{
						reader = new XmlTextReader(configFilePath);
						reader.XmlResolver = null;
						// Steps onto the root element and past its start tag; the loop then walks
						// the later nodes in document order, with MoveToContent skipping
						// whitespace and comments.
						reader.MoveToContent();
						reader.Read();

						while (!reader.EOF)
						{
							reader.Read();
							reader.MoveToContent();
							
							if (reader.NodeType == XmlNodeType.Element)
							{
								if (ObroVik.Projects.Common.Utilities.CompareOBDELIXStrings(reader.Name, "SUPPORTEDRUNTIME") ||
									ObroVik.Projects.Common.Utilities.CompareOBDELIXStrings(reader.Name, "REQUIREDRUNTIME"))
								{
									// The attribute name must match exactly; a missing or empty
									// version keeps the scan going to later matching elements.
									string v = reader["version"];
									if (v != null && v != string.Empty)
									{
										item.SubItems[1].Text = v;
										break;
									}
								}
							}
						}
					} 
					catch
					{
					}
					finally
					{
						if (reader != null)
							reader.Close();
					}
				}
			}
			else
			{
				item.SubItems[1].Text = "Not Installed";
			}

			return item;
		}
		
		/// <summary>
		/// Applies the cell value to each config file found for the id. A value matching "DEFAULT"
		/// strips runtime entries and never creates a file. Any other value becomes the version of
		/// a supportedRuntime element under configuration/startup.
		/// </summary>
		private static void SetConfiguration(ObroVik.Design.OBDELIXListViewItem item, string id, string configName)
		{
			System.Collections.ArrayList installedHostsPaths = ObroVik.Projects.Common.Utilities.GetInstalledHostDirectories(id);
			
			for (int i = 0; i < installedHostsPaths.Count; i++)
			{
				string configVersion = item.SubItems[1].Text;
				string configFilePath = Path.Combine((string)installedHostsPaths[i], configName);
				if (File.Exists(configFilePath))
				{
					try
					{
						XmlDocument doc = new XmlDocument();
						XmlTextReader textReader = null;
						try
						{
							textReader = new XmlTextReader(configFilePath);
							textReader.XmlResolver = null;
							doc.Load(textReader);
						}
						finally
						{
							if (textReader != null)
								textReader.Close();
						}
						
						// Tag lookup is case-sensitive, and only the first configuration element
						// is edited.
						XmlNodeList configurations = doc.GetElementsByTagName("configuration");

						if (configurations.Count > 0)
						{
							XmlNode configurationsNode = configurations[0];
							XmlElement startUpElement = configurationsNode["startup"];

							if (startUpElement != null)
							{
								configurationsNode = startUpElement;

								// Whenever startup exists, its first requiredRuntime child is
								// removed regardless of the chosen value.
								XmlElement reqRuntimeElement = configurationsNode["requiredRuntime"]; //beta versions
								if (reqRuntimeElement != null)
									configurationsNode.RemoveChild(reqRuntimeElement);

								XmlElement suppRuntimeElement = configurationsNode["supportedRuntime"];
								if (suppRuntimeElement != null)
								{
									if (!ObroVik.Projects.Common.Utilities.CompareOBDELIXStrings(configVersion, "DEFAULT"))
									{
										// Only the first supportedRuntime gets the new version;
										// any others are left as they are.
										XmlNode versAttribute = suppRuntimeElement.Attributes.GetNamedItem("version");
										if (versAttribute == null)
										{
											versAttribute = doc.CreateAttribute("version");
											versAttribute.Value = configVersion;
											suppRuntimeElement.Attributes.Append(versAttribute as XmlAttribute);
										}
										else
										{
											versAttribute.Value = configVersion;
										}
									}
									else
									{
										// Default removes every supportedRuntime child, fetching
										// the next first one after each removal.
										while (suppRuntimeElement != null)
										{
											configurationsNode.RemoveChild(suppRuntimeElement);
											suppRuntimeElement = configurationsNode["supportedRuntime"];
										}
									}

									// The file is saved only when something under startup may have
									// changed.
									UpdateConfig(configFilePath, doc);
								}
								else if (!ObroVik.Projects.Common.Utilities.CompareOBDELIXStrings(configVersion, "DEFAULT"))
								{
									XmlNode supportedRuntimeNode = configurationsNode.AppendChild(doc.CreateElement("supportedRuntime"));
									XmlAttribute attribute;
									attribute = doc.CreateAttribute("version");
									attribute.Value = configVersion;
									
									supportedRuntimeNode.Attributes.Append(attribute);

									UpdateConfig(configFilePath, doc);
								}
								else if (reqRuntimeElement != null)
								{
									UpdateConfig(configFilePath, doc);
								}
							}
							else if (!ObroVik.Projects.Common.Utilities.CompareOBDELIXStrings(configVersion, "DEFAULT"))
							{
								// Without a startup element, one holding a single supportedRuntime
								// is added only for a non-default choice.
								XmlNode startUpNode = configurationsNode.AppendChild(doc.CreateElement("startup"));
								startUpNode = startUpNode.AppendChild(doc.CreateElement("supportedRuntime"));
								XmlAttribute attribute;
								attribute = doc.CreateAttribute("version");
								attribute.Value = configVersion;
									
								startUpNode.Attributes.Append(attribute);

								UpdateConfig(configFilePath, doc);
							}
						}
						else if (!ObroVik.Projects.Common.Utilities.CompareOBDELIXStrings(configVersion, "DEFAULT"))
						{
							// create config file
							CreateNewConfig(configFilePath, configVersion);
						}
					}
					catch
					{
						// Any failure while loading or editing is resolved by the chosen value:
						// Default deletes the file, ignoring delete errors, and any version
						// overwrites it with a fresh one.
						if (ObroVik.Projects.Common.Utilities.CompareOBDELIXStrings(configVersion, "DEFAULT"))
						{
							// config file is corrupted 
							// - delete it
							try
							{
								File.Delete(configFilePath);
							}
							catch
							{
							}
						}
						else
						{
							// create config file
							CreateNewConfig(configFilePath, configVersion);
						}
					}
				}
				else if (!ObroVik.Projects.Common.Utilities.CompareOBDELIXStrings(configVersion, "DEFAULT"))
				{
					// A missing file gets one only for a non-default choice; Default with no file
					// needs nothing.
					CreateNewConfig(configFilePath, configVersion);
				}
			}
		}

		/// <summary>
		/// Writes an indented UTF-8 document with configuration/startup/supportedRuntime carrying
		/// the version, replacing any file at the path. Write errors are swallowed, and the finally
		/// closes the writer either way.
		/// </summary>
		private static void CreateNewConfig(string cfgFile, string version)
		{
			XmlTextWriter writer = null;
			try 
			{
				writer = new XmlTextWriter(cfgFile, System.Text.Encoding.UTF8);
				writer.Formatting = Formatting.Indented;

				writer.WriteStartDocument();
				writer.WriteStartElement("configuration");
				writer.WriteStartElement("startup");
				writer.WriteStartElement("supportedRuntime");
				writer.WriteAttributeString("version", version);
				writer.WriteEndElement();
				writer.WriteEndElement();
				writer.WriteEndElement();
				writer.Flush();
			} 
			catch
			{
			}
			finally
			{
				if (writer != null)
					writer.Close();
			}
		}

		/// <summary>
		/// Serializes the whole edited document over the file it came from; errors are swallowed,
		/// so the caller never learns of a failed save.
		/// </summary>
		private static void UpdateConfig(string cfgFile, XmlDocument doc)
		{
			XmlTextWriter writer = null;
			try 
			{
				writer = new XmlTextWriter(cfgFile, System.Text.Encoding.UTF8);
				writer.Formatting = Formatting.Indented;

				doc.WriteTo(writer);
				writer.Flush();
			}
			catch
			{
			}
			finally
			{
				if (writer != null)
					writer.Close();
			}
		}

		public static void RunHostConfig(IDesignerHost host, IWin32Window parent)
		{
			// A null host means nothing is shown or written.
			if (host != null)
			{
				OBDELIXHostConfigForm form = null;
				
				try
				{
					form = new OBDELIXHostConfigForm();

					ObroVik.Design.OBDELIXListViewColumn hostName =
						new ObroVik.Design.OBDELIXListViewColumn("HostName");
					hostName.ActivatedEmbeddedType = ObroVik.Design.OBDELIXListViewActivatedEmbeddedTypes.None;
					hostName.Text = "Host Name";
					hostName.Width = 135;
					form.HostList.Columns.Add(hostName);

					ObroVik.Design.OBDELIXListViewColumn hostConfig =
						new ObroVik.Design.OBDELIXListViewColumn("HostConfig");
					// The combo box embedded in this column is where a row's version is changed;
					// the name column embeds nothing.
					hostConfig.ActivatedEmbeddedType = ObroVik.Design.OBDELIXListViewActivatedEmbeddedTypes.ComboBox;
					hostConfig.Text = "Host Config";
					hostConfig.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
					hostConfig.Width = 135;
					form.HostList.Columns.Add(hostConfig);

					// Each id and file name pair here must match the pair passed to
					// SetConfiguration for the same row below.
					ObroVik.Design.OBDELIXListViewItem excelConfig = GetConfiguration(form.HostList.Items.Add(" Microsoft Excel"), "{00020813-0000-0000-C000-000000000046}", "excel.exe.config");
					ObroVik.Design.OBDELIXListViewItem winwordConfig = GetConfiguration(form.HostList.Items.Add(" Microsoft Word"), "{00020905-0000-0000-C000-000000000046}", "winword.exe.config");
					ObroVik.Design.OBDELIXListViewItem outlookConfig = GetConfiguration(form.HostList.Items.Add(" Microsoft Outlook"), "{00062FFF-0000-0000-C000-000000000046}", "outlook.exe.config");
					ObroVik.Design.OBDELIXListViewItem powerPointConfig = GetConfiguration(form.HostList.Items.Add(" Microsoft PowerPoint"), "{91493440-5A91-11CF-8700-00AA0060263B}", "powerpnt.exe.config");
					ObroVik.Design.OBDELIXListViewItem msaccessConfig = GetConfiguration(form.HostList.Items.Add(" Microsoft Access"), "{4AFFC9A0-5F99-101B-AF4E-00AA003F0F07}", "msaccess.exe.config");
					ObroVik.Design.OBDELIXListViewItem mspjConfig = GetConfiguration(form.HostList.Items.Add(" Microsoft Project"), "{A7107640-94DF-1068-855E-00DD01075445}", "winproj.exe.config");
					ObroVik.Design.OBDELIXListViewItem frontPageConfig = GetConfiguration(form.HostList.Items.Add(" Microsoft FrontPage"), "{3824BCD5-7042-11CE-8E17-0020AF9F9648}", "frontpage.exe.config");
					ObroVik.Design.OBDELIXListViewItem msMapConfig = GetConfiguration(form.HostList.Items.Add(" Microsoft MapPoint"), "{15A40120-24D2-4FDB-8155-5F65FCE7017F}", "mappoint.exe.config");
					ObroVik.Design.OBDELIXListViewItem msvsioConfig = GetConfiguration(form.HostList.Items.Add(" Microsoft Visio"), "{00021A98-0000-0000-C000-000000000046}", "visio.exe.config");
					ObroVik.Design.OBDELIXListViewItem mspubConfig = GetConfiguration(form.HostList.Items.Add(" Microsoft Publisher"), "{0002123C-0000-0000-C000-000000000046}", "mspub.exe.config");

					// Files change only on OK; any other result discards the edits.
					if (form.ShowDialog(parent) == DialogResult.OK)
					{
						SetConfiguration(excelConfig, "{00020813-0000-0000-C000-000000000046}", "excel.exe.config");
						SetConfiguration(winwordConfig, "{00020905-0000-0000-C000-000000000046}", "winword.exe.config");
						SetConfiguration(outlookConfig, "{00062FFF-0000-0000-C000-000000000046}", "outlook.exe.config");
						SetConfiguration(powerPointConfig, "{91493440-5A91-11CF-8700-00AA0060263B}", "powerpnt.exe.config");
						SetConfiguration(msaccessConfig, "{4AFFC9A0-5F99-101B-AF4E-00AA003F0F07}", "msaccess.exe.config");
						SetConfiguration(mspjConfig, "{A7107640-94DF-1068-855E-00DD01075445}", "winproj.exe.config");
						SetConfiguration(frontPageConfig, "{3824BCD5-7042-11CE-8E17-0020AF9F9648}", "frontpage.exe.config");
						SetConfiguration(msMapConfig, "{15A40120-24D2-4FDB-8155-5F65FCE7017F}", "mappoint.exe.config");
						SetConfiguration(msvsioConfig, "{00021A98-0000-0000-C000-000000000046}", "visio.exe.config");
						SetConfiguration(mspubConfig, "{0002123C-0000-0000-C000-000000000046}", "mspub.exe.config");
					}
				}
				finally
				{
					// The form is disposed even if reading or writing throws.
					if (form != null)
						form.Dispose();
				}
			}
		}		
	}
	#endregion
}
