/*
 * Keeps product identifiers in insertion order and lets Store list every platform id or map a
 * platform id back to its entry. Both Find methods scan linearly and return the first match or
 * null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Store{
	public class Identifiers
	{
		private List<Identifier> identifiers;
	
		public Identifiers()
		{
			identifiers=new List<Identifier>();
		}
	
		/// <summary>
		/// Duplicates are not checked, so a repeated platform id makes later entries unreachable by
		/// Find.
		/// </summary>
		public void Add(string id,string idios)
		{
			Identifier i=new Identifier(id,idios);
			identifiers.Add(i);
		}
	
		/// <summary>
		/// Gets all of iOS identifiers.
		/// </summary>
		/// <returns>The iOS identifiers.</returns>
		public string[] GetiOSIdentifiers()
		{
			// Order matches insertion, which is the order the inventory query receives.
			List<string> ids=new List<string>();
			foreach(Identifier i in identifiers)
			{
				ids.Add(i.IdiOS);
			}
	
			return ids.ToArray();
		}
	
		/// <summary>
		/// Gets all of Android identifiers.
		/// </summary>
		/// <returns>The android identifiers.</returns>
		public string[] GetAndroidIdentifiers()
		{
			List<string> ids=new List<string>();
			foreach(Identifier i in identifiers)
			{
				ids.Add(i.IdAndroid);
			}
	
			return ids.ToArray();
		}
	
		/// <summary>
		/// Finds the IOS identifiers.
		/// </summary>
		/// <returns>The identifier.</returns>
		/// <param name="idios">Idios.</param>
		public Identifier FindFromiOSId(string idios)
		{
			foreach(Identifier i in identifiers)
			{
				if(i.IdiOS==idios)
				{
					return i;
				}
			}
			return null;
		}
		
		/// <summary>
		/// Finds the android identifiers.
		/// </summary>
		/// <returns>The identifier.</returns>
		/// <param name="idandroid">Idandroid.</param>
		public Identifier FindFromAndroidId(string idandroid)
		{
			foreach(Identifier i in identifiers)
			{
				if(i.IdAndroid==idandroid)
				{
					return i;
				}
			}
			return null;
		}
	}}
