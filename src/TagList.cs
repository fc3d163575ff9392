/*
 * Loads the editor's tag, style-property and script lists from taglist.txt in the application's
 * startup folder once, in the TagList constructor, and then answers lookups by scanning those
 * lists in order, with the first match winning. After a header line, a line beginning with '<' is
 * a tag, one beginning with '#' is a script name, and any other non-empty line is a style
 * property; each of these is followed by one more line. Any error shows a message box and keeps
 * only the entries read so far.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;

namespace xhtmledit
{
	public class TagList
	{
		private ArrayList m_tags, m_styleProps, m_scripts;
		private bool m_try;
		public TagList()
		{
			m_tags = new ArrayList();
			m_styleProps = new ArrayList();
			m_scripts = new ArrayList();
			StreamReader tagListFile = null;
			try
			{
				tagListFile = new StreamReader(Application.StartupPath + @"\taglist.txt");

				string line = tagListFile.ReadLine();
				// Try is false only when the header line is exactly 27 characters long and has "
				// ******" starting at index 19.
				if (line.Length != 27 || line.Substring(19, 7) != " ******")
					m_try = true;
				else
					m_try = false;

				while ((line = tagListFile.ReadLine()) != null)
				{
					if (line.Length > 0 && line[0] == '<')
					{
						// With no "><" the first search returns -1, so the second search finds the
						// first '>'; otherwise it finds the '>' after the "><". For "<b></b>" the
						// tag text becomes "<b></b>", ending at index 6.
						int iend = line.IndexOf("><");
						iend = line.IndexOf(">", iend + 1);
						if (iend >= 0)
						{
							Tag t = new Tag();
							t.tag = line.Substring(0, iend + 1);
							// Attributes are read from after the tag text, each running from the
							// space before an '=' to the next quote beyond the opening one. For
							// `<a></a> href=""` this stores ` href=""`, and a missing quote sets
							// iend to -1, which ends the loop.
							while (iend > 0 && (iend = line.IndexOf("=", iend)) > 0)
							{
								int start = line.LastIndexOf(" ", iend);
								iend = line.IndexOf("\"", iend + 2);
								if (start >= 0 && iend >= 0)
								{
									if (t.attributes == null)
										t.attributes = new ArrayList();
									t.attributes.Add(line.Substring(start, iend - start + 1));
								}
							}

							// A tag line must be followed by its help line; a missing line goes to
							// the catch below.
							if ((line = tagListFile.ReadLine()) == null)
								throw new Exception();
							t.help = line;

							m_tags.Add(t);
						}
					}
					else if (line.Length > 0 && line[0] == '#')
					{
						Script s = new Script();
						s.name = line.Substring(1);
						if ((line = tagListFile.ReadLine()) == null)
							throw new Exception();

						string fullPath = line;
						// A path with no backslash is taken as relative to the startup folder.
						if (fullPath.IndexOf(@"\") < 0)
							fullPath = Application.StartupPath + @"\" + line;

						StreamReader sr = new StreamReader(fullPath);
						s.code = sr.ReadToEnd();
						sr.Close();
						m_scripts.Add(s);
					}
					else if (line.Length > 0)
					{
						Style s = new Style();
						s.style = line;
						if ((line = tagListFile.ReadLine()) == null)
							throw new Exception();
						s.help = line;
						m_styleProps.Add(s);
					}
				}
			}
			catch (Exception)
			{
				MessageBox.Show("Error in opening and processing the tag list configuration file.");
			}
			finally
			{
				if (tagListFile != null)
					tagListFile.Close();
			}
		}

		public bool Try { get {return m_try;} }

		public string[] GetTags()
		{
			string[] tags = new string[m_tags.Count];
			for (int i = 0; i < m_tags.Count; i++)
				tags[i] = ((Tag)m_tags[i]).tag;
			return tags;
		}

		public string[] GetAttributes(string tagStart)
		{
			string[] attributes = null;
			for (int i = 0; i < m_tags.Count; i++)
			{
				string match = " >/";
				// The tag name runs up to the first space, '>' or '/', so "<br />" gives "<br" and
				// tagStart must include the '<'.
				string thisTagStart =  ((Tag)m_tags[i]).tag.Substring(0, ((Tag)m_tags[i]).tag.IndexOfAny(match.ToCharArray()));
				if (thisTagStart == tagStart && ((Tag)m_tags[i]).attributes != null)
				{
					attributes = new string[((Tag)m_tags[i]).attributes.Count];
					for (int ii = 0; ii < ((Tag)m_tags[i]).attributes.Count; ii++)
						attributes[ii] = (string)((Tag)m_tags[i]).attributes[ii];
					break;
				}
			}
			// Stays null when no tag matches or the matching tag has no attributes.
			return attributes;
		}

		public string[] GetStyleProps()
		{
			string[] styles = new string[m_styleProps.Count];
			for (int i = 0; i < m_styleProps.Count; i++)
				styles[i] = ((Style)m_styleProps[i]).style;
			return styles;
		}

		public string[] GetScripts()
		{
			string[] scriptNames = new string[m_scripts.Count];
			for (int i = 0; i < m_scripts.Count; i++)
				scriptNames[i] = ((Script)m_scripts[i]).name;
			return scriptNames;
		}

		public string GetCode(string scriptName)
		{
			string scriptCode = null;
			for (int i = 0; i < m_scripts.Count; i++)
			{
				if (((Script)m_scripts[i]).name == scriptName)
				{
					scriptCode = ((Script)m_scripts[i]).code;
					break;
				}
			}
			return scriptCode;
		}

		public string GetTagHelp(string tag)
		{
			// Matches the whole tag text as GetTags returns it, and gives "" rather than null when
			// nothing matches.
			string help = "";
			for (int i = 0; i < m_tags.Count; i++)
			{
				if (((Tag)m_tags[i]).tag == tag)
				{
					help = ((Tag)m_tags[i]).help;
					break;
				}
			}
			return help;
		}
		public string GetStyleHelp(string style)
		{
			string help = "";
			for (int i = 0; i < m_styleProps.Count; i++)
			{
				if (((Style)m_styleProps[i]).style == style)
				{
					help = ((Style)m_styleProps[i]).help;
					break;
				}
			}
			return help;
		}
	}

	// stored info about tags and properties
	public class Tag
	{
		public string
			tag;
		public ArrayList
			attributes;
		public string
			help;
	}
	public class Style
	{
		public string
			style;
		public string
			help;
	}
	public class Script
	{
		public string
			name,
			code;
	}
}
