/*
 * Keeps a process-wide registry that maps XML type names, written as namespace + "#" + type name,
 * to the view classes declared for them, and builds views from it. The AddAssembliesViews
 * overloads fill the registry by scanning assemblies, and optionally their referenced assemblies,
 * for public IView classes that carry XmlType attributes. CreateDefaultView creates the first view
 * registered for an element's type and falls back to NotFoundView. GetViewInfos lists every view
 * registered for a type together with its ViewName. Assemblies must be registered before lookups,
 * because nothing is scanned on demand.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using AlleLio.Base;
using AlleLio.Controls;


namespace AlleLio
{
	public class ViewFactory
	{
		/// <summary>
		/// Maps each type key to an ArrayList of view Types in registration order; the first entry
		/// is the default view. Hashtable.Synchronized serializes single table operations across
		/// threads.
		/// </summary>
		private static Hashtable s_Views;

		static ViewFactory()
		{
			s_Views = Hashtable.Synchronized(new Hashtable()); 
		}

		static public IView CreateDefaultView(XmlElement xmlElement)
		{
			IView view = null;

			if (xmlElement != null)
			{
				view = CreateDefaultView(xmlElement.NamespaceURI + "#" + xmlElement.Name);
			}

			// A null element and a failed lookup both end in NotFoundView, and the element becomes
			// the Viewable in every case.
			if (view == null)
			{
				view = new NotFoundView();
			}

			view.Viewable = xmlElement;
			return view;
		}

		
		static public IView CreateDefaultView(string xmlType)
		{
			try
			{
				if (s_Views.ContainsKey(xmlType))
				{
					// An exception while creating the view is swallowed and gives null, as does a
					// result that is not an IXmlView.
					return UniversalFactory.CreateObject((s_Views[xmlType] as ArrayList)[0] as Type) as IXmlView;
				}
			}
			catch
			{
				return null;
			}

			return null;
		}



		static public ViewInfo[] GetViewInfos(string xmlType)
		{
			if (s_Views.ContainsKey(xmlType))
			{
				ArrayList viewList = s_Views[xmlType] as ArrayList;
				ViewInfo[] viewInfos = new ViewInfo[viewList.Count];
				for (int i = 0; i < viewList.Count; i++)
				{
					ViewNameAttribute[] viewNames = (viewList[i] as Type).GetCustomAttributes(typeof(ViewNameAttribute), false) as ViewNameAttribute[];
					// A view without a ViewName attribute gets an empty name.
					viewInfos[i] = new ViewInfo((viewList[i] as Type), viewNames.Length > 0 ? viewNames[0].ViewName : string.Empty);
				}

				return viewInfos;
			}

			return null;
		}

		static public void AddAssembliesViews(Assembly assembly, bool includeReferencedAssemblies)
		{
			if (assembly == null) return;

			// True starts the recursive scan with an empty exclusion list; false scans this
			// assembly alone.
			if (includeReferencedAssemblies)
			{
				ViewFactory.AddAssembliesViews(assembly, null);
			}
			else
			{
				ViewFactory.AddAssembliesViews(assembly);
			}
		}


		static public void AddAssembliesViews(Assembly assembly, AssemblyName[] doNotInclude)
		{
			ViewFactory.AddAssembliesViews(assembly, true, doNotInclude);
		}

		static public void AddAssembliesViews(AssemblyName assembly, bool includeReferencedAssemblies, AssemblyName[] doNotInclude)
		{
			if (assembly == null) return;
			ViewFactory.AddAssembliesViews(Assembly.Load(assembly.FullName), includeReferencedAssemblies, doNotInclude);
		}

		/// <summary>
		/// Each level scans its own assembly, then its references minus doNotInclude. It passes
		/// down doNotInclude together with those references, so deeper levels skip anything already
		/// queued. Example: A references B and C, and B references C. Scanning A queues B and C
		/// with [B, C] excluded, so B skips C and C is scanned once.
		/// </summary>
		static public void AddAssembliesViews(Assembly assembly, bool includeReferencedAssemblies, AssemblyName[] doNotInclude)
		{
			if (assembly == null) return;

			AddAssembliesViews(assembly);
			if (!includeReferencedAssemblies) return;

			AssemblyName[] assemblies = assembly.GetReferencedAssemblies();
			if (doNotInclude != null)
			{
				ArrayList assemblyList = new ArrayList();
				for (int i = 0; i < assemblies.Length; i++)
				{
					if (!ViewFactory.IsInAssemblyNameArray(assemblies[i].FullName, doNotInclude))
					{
						assemblyList.Add(assemblies[i]);
					}
				}
				assemblies = assemblyList.ToArray(typeof(AssemblyName)) as AssemblyName[];
			}

			AssemblyName[] newDoNotInclude = null;
			if (doNotInclude == null)
			{
				newDoNotInclude = assemblies;
			}
			else
			{
				// Earlier exclusions come first and this level's references follow them; names are
				// matched by full name.
				newDoNotInclude = new AssemblyName[assemblies.Length + doNotInclude.Length];
				Array.Copy(doNotInclude, 0, newDoNotInclude, 0, doNotInclude.Length);
				Array.Copy(assemblies, 0, newDoNotInclude, doNotInclude.Length, assemblies.Length);
			}

			foreach (AssemblyName an in assemblies)
			{
				AddAssembliesViews(an, includeReferencedAssemblies, newDoNotInclude);
			}
		}

		static private bool IsInAssemblyNameArray(string fullName, AssemblyName[] assemblies)
		{
			if (assemblies == null) return false;

			for (int i = 0; i < assemblies.Length; i++)
			{
				if (fullName == assemblies[i].FullName) return true;
			}

			return false;
		}

		/// <summary>
		/// The DLL is looked for in the entry assembly's directory. Any failure, such as a missing
		/// file or a load error, is swallowed, and the call then adds nothing.
		/// </summary>
		static public void AddAssembliesViews(string dllName)
		{
			try
			{
				FileInfo fi = new FileInfo(Assembly.GetEntryAssembly().Location);
				ViewFactory.AddAssembliesViews(Assembly.LoadFile(fi.DirectoryName + "\\" + dllName));
			}
			catch (Exception)
			{
			}
		}

		static public void AddAssembliesViews(AssemblyName assembly)
		{
			if (assembly == null) return;
			ViewFactory.AddAssembliesViews(Assembly.Load(assembly.FullName));
		}

		static public void AddAssembliesViews(Assembly assembly)
		{
			if (assembly == null) return;

			Type[] viewTypes = assembly.GetTypes();
			for (int i = 0; i < viewTypes.Length; i ++)
			{
				// Only public classes that implement the interface with exactly this full name are
				// taken.
				if (viewTypes[i].IsClass && viewTypes[i].IsPublic && viewTypes[i].GetInterface("AlleLio.Base.IView", false) != null)
				{
					XmlTypeAttribute[] xmlTypes = viewTypes[i].GetCustomAttributes(typeof(XmlTypeAttribute), false) as XmlTypeAttribute[];
					foreach (XmlTypeAttribute xmlType in xmlTypes)
					{
						// A class with several XmlType attributes is registered under each of
						// their keys.
						string typeFullName = xmlType.Namespace + "#" + xmlType.TypeName;
						if (!s_Views.ContainsKey(typeFullName))
						{
							s_Views.Add(typeFullName, new ArrayList(new Type[]{viewTypes[i]}));
						}
						else
						{
							// An assembly reached a second time (referenced by two others) adds no
							// second entry for its views.
							ArrayList tempList = s_Views[typeFullName] as ArrayList;
							if (!tempList.Contains(viewTypes[i]))
								tempList.Add(viewTypes[i]);
							s_Views[typeFullName] = tempList;
						}
					}
				}
			}
		}
	}

	public class ViewNameAttribute : Attribute
	{
		private string i_Name;

		public ViewNameAttribute(string name) : base()
		{
			i_Name = name;
		}

		/// <summary>
		/// Never returns null: a name that was never set, or was set to null, reads as an empty
		/// string.
		/// </summary>
		public string ViewName
		{
			get
			{
				if (i_Name != null)
				{
					return i_Name;
				}
				return string.Empty;
			}
			set
			{
				i_Name = value;
			}
		}
	}

	/// <summary>
	/// Pairs a view class with its display name, as returned by GetViewInfos.
	/// </summary>
	public class ViewInfo
	{
		public Type ViewType;
		public string Name;

		public ViewInfo(Type type, string name)
		{
			this.ViewType = type;
			this.Name = name;
		}
	}
}
